/*
 * Caps ZusaetzlicheAngaben of MADErgaenzendeAngabenModel at 2500 characters. Null and empty text
 * pass, because the minimum is 0 and FluentValidation's length check skips null values. Both entry
 * points validate while holding the model's Lock object.
 */
using System.ComponentModel.Composition;

using Else.Model.Models;
using Else.ResourceLib.Properties;

using FluentValidation;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(MADErgaenzendeAngabenModel))]
    [ExportMetadata("ValidatorType", typeof(MADErgaenzendeAngabenModelValidator))]
    public class MADErgaenzendeAngabenModelValidator : FluentAbstractValidatorEx<MADErgaenzendeAngabenModel>
    {
        public MADErgaenzendeAngabenModelValidator()
        {
            RuleFor(x => x.ZusaetzlicheAngaben).Length(0, 2500)
                .WithMessage(Resources.validation_max_Laenge);
        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<MADErgaenzendeAngabenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Holds the model's Lock for the run and delegates to base.Validate, the same path
        /// Validate takes.
        /// </summary>
        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<MADErgaenzendeAngabenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
    }
}
