/*
 * Validates KinderModel by requiring either the Entfaellt flag or at least one entry in Kinder. A
 * failure is reported on the Kinder property with a single combined message, and validation holds
 * the model's Lock.
 */
using Else.Base;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using FluentValidation;
using System.ComponentModel.Composition;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(KinderModel))]
    [ExportMetadata("ValidatorType", typeof(KinderModelValidator))]
    public class KinderModelValidator : FluentAbstractValidatorEx<KinderModel>
    {
        public KinderModelValidator()
        {
            // required
            RuleFor(x => x.Kinder).
                Must(EntfaelltOderKinder)
                .WithMessage(Resources.validation_entfaellt_oder_Daten);
        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<KinderModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<KinderModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Ignores the passed value and reads the instance instead. A null Entfaellt counts as
        /// false, so a null flag with a null or empty Kinder fails, while Entfaellt true passes
        /// even with no entries.
        /// </summary>
        private bool EntfaelltOderKinder(KinderModel instance, object value)
        {
            return (instance.Entfaellt ?? false) || (instance.Kinder != null && instance.Kinder.Count > 0);
        }

    }
}
