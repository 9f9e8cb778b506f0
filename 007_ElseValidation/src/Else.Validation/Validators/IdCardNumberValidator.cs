/*
 * Reusable FluentValidation property check that accepts a string only if IdCardId.TryParse
 * succeeds on it. The parsed value is discarded, and a failure uses a fixed message with the
 * property name filled in.
 */
using Else.Model.Types;

using FluentValidation;
using FluentValidation.Validators;

namespace Else.Validation.Validators
{
    public class IdCardNumberValidator<T> : PropertyValidator<T, string>
    {
        public IdCardNumberValidator() 
        {
        }
        public override bool IsValid(ValidationContext<T> context, string value)
        {
            return IdCardId.TryParse(value, out IdCardId result);
        }
        public override string Name => "IdCardNumberValidator";
        protected override string GetDefaultMessageTemplate(string errorCode) =>
          "Property {PropertyName} contains an invalid number!";
    }
}
