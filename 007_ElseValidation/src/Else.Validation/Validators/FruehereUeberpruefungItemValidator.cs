/*
 * Validates an earlier-review entry. At least one of Datum, UeberpruefendeStelle and
 * Ueberpruefungsart must be filled, and the two text fields are capped at 60 and 20 characters.
 * Each required-field rule is skipped as soon as either of the other two fields holds a value. An
 * entry with all three empty therefore yields the same message three times, once per field.
 */
using System.ComponentModel.Composition;

using Else.Model.Items;
using Else.ResourceLib.Properties;

using FluentValidation;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(FruehereUeberpruefungItem))]
    [ExportMetadata("ValidatorType", typeof(FruehereUeberpruefungItemValidator))]
    public class FruehereUeberpruefungItemValidator : FluentAbstractValidatorEx<FruehereUeberpruefungItem>
    {
        public FruehereUeberpruefungItemValidator()
        {
            // Example: Datum empty, UeberpruefendeStelle "   " and Ueberpruefungsart null.
            // Whitespace does not count as a value in Unless, so this rule fires, and so do the
            // two below.
            RuleFor(x => x.Datum)
                .NotEmpty()
                .Unless(x => !string.IsNullOrWhiteSpace(x.UeberpruefendeStelle) || !string.IsNullOrWhiteSpace(x.Ueberpruefungsart))
                .WithMessage(Resources.validation_mindestens_ein_Feld_fruehere_Ueberpruefung);
            RuleFor(x => x.UeberpruefendeStelle)
                .NotEmpty()
                .Unless(x => x.Datum.HasValue || !string.IsNullOrWhiteSpace(x.Ueberpruefungsart))
                .WithMessage(Resources.validation_mindestens_ein_Feld_fruehere_Ueberpruefung);
            // Length(0, 60) accepts null and empty text, so this cap is checked separately from
            // the required-field rule above and only limits filled values.
            RuleFor(x => x.UeberpruefendeStelle)
                .Length(0, 60)
                .WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.Ueberpruefungsart)
                .NotEmpty()
                .Unless(x => x.Datum.HasValue || !string.IsNullOrWhiteSpace(x.UeberpruefendeStelle))
                .WithMessage(Resources.validation_mindestens_ein_Feld_fruehere_Ueberpruefung);
            RuleFor(x => x.Ueberpruefungsart)
                .Length(0, 20)
                .WithMessage(Resources.validation_max_Laenge);
        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<FruehereUeberpruefungItem> context)
        {
            // The lock on the item's Lock object keeps the checks of all three fields consistent
            // against concurrent edits done under the same lock.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<FruehereUeberpruefungItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
    }
}
