/*
 * Requires the Kontakte and Gespraech answers of KontakteNachrichtendiensteModel to be set. Each
 * failure is reported with FluentValidation's default not-null message, and both checks run while
 * holding the model's Lock object.
 */
using System.ComponentModel.Composition;

using Else.Model.Models;
using Else.ResourceLib.Properties;

using FluentValidation;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(KontakteNachrichtendiensteModel))]
    [ExportMetadata("ValidatorType", typeof(KontakteNachrichtendiensteModelValidator))]
    public class KontakteNachrichtendiensteModelValidator : FluentAbstractValidatorEx<KontakteNachrichtendiensteModel>
    {
        public KontakteNachrichtendiensteModelValidator()
        {
            RuleFor(x => x.Kontakte)
                .NotNull();
            RuleFor(x => x.Gespraech)
                .NotNull();
        }

        /// <summary>
        /// Because the lock is held for the whole run, both answers are read in one consistent
        /// state when other code changes the model under the same lock.
        /// </summary>
        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<KontakteNachrichtendiensteModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<KontakteNachrichtendiensteModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
    }
}
