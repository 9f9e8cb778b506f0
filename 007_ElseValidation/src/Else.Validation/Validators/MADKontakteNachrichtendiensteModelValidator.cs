/*
 * Validates MADKontakteNachrichtendiensteModel: either Kontakte is answered false or
 * NachrichtendienstKontakte holds at least one entry, and Gespraech must be set. The first rule is
 * a cross-field check reported on the list property, and validation runs under the model's Lock
 * object.
 */
using System.ComponentModel.Composition;

using Else.Model.Models;
using Else.ResourceLib.Properties;

using FluentValidation;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(MADKontakteNachrichtendiensteModel))]
    [ExportMetadata("ValidatorType", typeof(MADKontakteNachrichtendiensteModelValidator))]
    public class MADKontakteNachrichtendiensteModelValidator : FluentAbstractValidatorEx<MADKontakteNachrichtendiensteModel>
    {
        public MADKontakteNachrichtendiensteModelValidator()
        {
            // The rule is attached to the list so the message appears next to it, although the
            // decision also depends on Kontakte.
            RuleFor(x => x.NachrichtendienstKontakte)
                .Must(NeinOderNachrichtendienstKontakte)
                    .WithMessage(Resources.validation_nein_oder_Daten);
            RuleFor(x => x.Gespraech)
                .NotNull();
        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<MADKontakteNachrichtendiensteModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<MADKontakteNachrichtendiensteModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Reads the instance rather than the passed value. Kontakte false passes whatever the list
        /// holds, while any other Kontakte value needs a non-empty list. For example, Kontakte true
        /// with an empty or null list fails.
        /// </summary>
        private bool NeinOderNachrichtendienstKontakte(MADKontakteNachrichtendiensteModel instance, object value)
        {
            return instance.Kontakte.Equals(false) || (instance.NachrichtendienstKontakte is { Count: > 0 });
        }
    }
}
