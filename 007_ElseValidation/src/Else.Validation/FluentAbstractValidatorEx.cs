/*
 * Routes any untyped validation context to a typed, overridable entry point. ValidateEx accepts
 * any context, turns it into a ValidationContext<T>, and hands it to a virtual overload.
 * Subclasses replace that overload, for example to wrap validation in a lock.
 */
using System;
using FluentValidation;
using FluentValidation.Results;

namespace Else.Validation
{
    public abstract class FluentAbstractValidatorEx<T> : AbstractValidator<T>, IFluentValidator, IFluentValidator<T>
    {
        public ValidationResult ValidateEx(IValidationContext context)
        {
            if (context is ValidationContext<T>)
                return ValidateEx((ValidationContext<T>)context);

            // A context of a different type is still accepted when its instance is a T. The
            // rebuilt context keeps the original property chain and selector, so nested paths and
            // property selection still apply.
            if (context.InstanceToValidate is T)
                return ValidateEx(new ValidationContext<T>((T)context.InstanceToValidate, context.PropertyChain, context.Selector));

            throw new InvalidOperationException("Object '" + context.InstanceToValidate.GetType().ToString() + "' is not of expected type '" + typeof(T).ToString() + "'!");
        }

        public virtual ValidationResult ValidateEx(ValidationContext<T> context)
        {
            return Validate(context);
        }
    }
}
