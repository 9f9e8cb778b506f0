/*
 * Validates a financial-situation model. Three answers must be set. When Zwangsvollstreckungen is
 * true, a remark of 1 to 200 characters is required and BemerkungenNachbearbeitungErforderlich
 * must be false. The rules are registered once in the constructor, and both validation entry
 * points run them while holding the model's Lock object.
 */
using System.ComponentModel.Composition;

using Else.Model.Models;
using Else.ResourceLib.Properties;

using FluentValidation;

namespace Else.Validation.Validators
{
    /// <summary>
    /// The MEF export and its metadata let a composition container discover this class as an
    /// IValidator and associate it with FinanzielleSituationModel.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(FinanzielleSituationModel))]
    [ExportMetadata("ValidatorType", typeof(FinanzielleSituationModelValidator))]
    public class FinanzielleSituationModelValidator : FluentAbstractValidatorEx<FinanzielleSituationModel>
    {
        public const int MaxLengthBemerkung = 200;

        public FinanzielleSituationModelValidator()
        {
            RuleFor(x => x.Verpflichtungen).NotNull();
            RuleFor(x => x.Gespraech).NotNull();
            RuleFor(x => x.Zwangsvollstreckungen).NotNull();

            // Wenn Zwangsvollstreckungen = true --> dann sind Bemerkungen verpflichtend
            {
                // GetValueOrDefault(false) treats a null Zwangsvollstreckungen as false, so the
                // remark is only required once the answer is explicitly true. The When condition
                // covers both NotEmpty and Length, but the custom message is attached only to the
                // Length check.
                RuleFor(x => x.Bemerkungen)
                    .NotEmpty().Length(1, MaxLengthBemerkung)
                        .WithMessage(Resources.validation_max_Laenge)
                        .When(x => x.Zwangsvollstreckungen.GetValueOrDefault(false));
                RuleFor(x => x.BemerkungenNachbearbeitungErforderlich)
                    .Equal(false)
                        .WithMessage(Resources.validation_Bemerkung_Nachbearbeitung_erforderlich)
                        .When(x => x.Zwangsvollstreckungen.GetValueOrDefault(false));
            }

            RuleFor(x => x.ZwangsvollstreckungenGespraech).NotNull();
        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<FinanzielleSituationModel> context)
        {
            // Taking the instance's own Lock means code that changes the model under the same lock
            // cannot interleave with rule evaluation; the lock is released when base.Validate
            // returns or throws.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<FinanzielleSituationModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
    }
}
