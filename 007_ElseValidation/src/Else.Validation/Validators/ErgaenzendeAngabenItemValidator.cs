/*
 * Checks a single supplementary-information item: Nummer may be at most seven characters,
 * Bemerkung must hold 1 to 500 characters, and NachbearbeitungErforderlich must be false. It is
 * exported through MEF as an IValidator, with metadata tying it to ErgaenzendeAngabenItem.
 * Validate runs these rules while holding the item's Lock, and ValidateEx runs the same rules
 * without taking that lock.
 */
using Else.ResourceLib.Properties;
using Else.Model.Items;
using FluentValidation;
using FluentValidation.Results;
using System.ComponentModel.Composition;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(ErgaenzendeAngabenItem))]
    [ExportMetadata("ValidatorType", typeof(ErgaenzendeAngabenItemValidator))]
    public class ErgaenzendeAngabenItemValidator : FluentAbstractValidatorEx<ErgaenzendeAngabenItem>
    {
        public const int MaxLengthBemerkung = 500;

        public ErgaenzendeAngabenItemValidator()
        {
            // An empty or null Nummer passes, so only a value longer than seven characters fails.
            RuleFor(x => x.Nummer).Length(0, 7).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.Bemerkung).NotEmpty().Length(1, MaxLengthBemerkung).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.NachbearbeitungErforderlich).Equal(false).WithMessage(Resources.validation_Nachbearbeitung_erforderlich);
        }

        public override ValidationResult Validate(ValidationContext<ErgaenzendeAngabenItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override ValidationResult ValidateEx(ValidationContext<ErgaenzendeAngabenItem> context)
        {
            return base.Validate(context);
        }
    }
}
