/*
 * Declares validator contracts that add a ValidateEx entry point, untyped and typed, on top of
 * FluentValidation's IValidator interfaces.
 */
using FluentValidation;
using FluentValidation.Results;

namespace Else.Validation;

public interface IFluentValidator : IValidator
{
    ValidationResult ValidateEx(IValidationContext context);
}

public interface IFluentValidator<T> : IValidator<T>, IFluentValidator
{
    ValidationResult ValidateEx(ValidationContext<T> context);
}
