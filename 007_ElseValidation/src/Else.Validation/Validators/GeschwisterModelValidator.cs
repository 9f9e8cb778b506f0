/*
 * Checks that a siblings model is either marked Entfaellt or lists at least one further person,
 * and reports a failure on WeiterePersonen. Validation runs while holding the model's Lock object.
 */
using System.ComponentModel.Composition;

using Else.Model.Models;
using Else.ResourceLib.Properties;

using FluentValidation;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(GeschwisterModel))]
    [ExportMetadata("ValidatorType", typeof(GeschwisterModelValidator))]
    public class GeschwisterModelValidator : FluentAbstractValidatorEx<GeschwisterModel>
    {
        public GeschwisterModelValidator()
        {
            RuleFor(x => x.WeiterePersonen)
                .Must(EntfaelltOderPersonen)
                    .WithMessage(Resources.validation_entfaellt_oder_Daten);
        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<GeschwisterModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<GeschwisterModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// The passed property value is ignored and the whole instance is read. A null Entfaellt
        /// counts as false and a null WeiterePersonen fails the pattern, so Entfaellt null with an
        /// empty list is invalid.
        /// </summary>
        private bool EntfaelltOderPersonen(GeschwisterModel instance, object value)
        {
            return instance.Entfaellt.GetValueOrDefault(false) || (instance.WeiterePersonen is { Count: > 0 });
        }
    }
}
