/*
 * Validates a German residence entry: both dates are required, may not lie after the document's
 * current month, and must be in order; the address fields have required values and length limits.
 * A postcode or city not found in the master data fails with a warning state built from the item's
 * matching confirmation flag. The class is exported through MEF with metadata naming the model
 * type, so a host can find it by type. Both validation entry points take the item's own lock
 * before running the rules.
 */
using System.ComponentModel.Composition;
using FluentValidation;
using Else.Base;
using Else.Base.Validation;
using Else.Model.Items;
using Else.ResourceLib.Properties;
using Else.Base.Logging;
using Else.Base.Types;
using FluentValidation.Results;

namespace Else.Validation.Validators
{
    /// <summary>
    /// Implements the ModelItemValidator for the type WohnsitzDeutschlandItem.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(WohnsitzDeutschlandItem))]
    [ExportMetadata("ValidatorType", typeof(WohnsitzDeutschlandItemValidator))]
    public class WohnsitzDeutschlandItemValidator : FluentAbstractValidatorEx<WohnsitzDeutschlandItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WohnsitzDeutschlandItemValidator"/> class.
        /// </summary>
        public WohnsitzDeutschlandItemValidator()
            : base()
        {


            // NotInFuture measures against the document's notion of today, not the system clock.
            RuleFor(x => x.VonDatum).NotNull().Must(NotInFuture).WithMessage(Resources.validation_nicht_in_der_Zukunft);
            RuleFor(x => x.VonDatum).WSStartNichtKleinerAlsParameter();


            RuleFor(x => x.BisDatum).NotNull().Must(NotInFuture).WithMessage(Resources.validation_nicht_in_der_Zukunft);
            // The When guard skips the ordering check if either date is missing, which NotNull
            // already reports. Start and end in the same month pass, because equality is allowed.
            RuleFor(x => x.BisDatum).GreaterThanOrEqualTo(x => x.VonDatum).When(x => x.VonDatum.HasValue && x.BisDatum.HasValue);
            RuleFor(x => x.BisDatum).WSEndeNichtKleinerAlsParameter();


            RuleFor(x => x.Strasse).NotEmpty();
            // Length(0, 50) accepts an empty string, so the NotEmpty rule above is what rejects a
            // blank street.
            RuleFor(x => x.Strasse).Length(0, 50).WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.Hausnummer).Length(0, 20).WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.Postleitzahl).Length(0, 8).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.Postleitzahl).NotEmpty();
            // A postcode that is not an exact master-data match fails, carrying a warning state
            // from PlzNotFromListConfirmed instead of a plain error.
            RuleFor(x => x.Postleitzahl).Must(plz => Utils.MasterDataUtils.IsExactZip(plz)).WithState((x) => ValidationInfo.Warning(x.PlzNotFromListConfirmed)).WithMessage(Resources.validation_plz_nicht_aus_Liste);

            // WithMessage attaches only to the Length check, so an empty city keeps the default
            // NotEmpty message.
            RuleFor(x => x.Ort).NotEmpty().Length(1, 50).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.Ort).Must(city => Utils.MasterDataUtils.IsExactCity(city)).WithState((x) => ValidationInfo.Warning(x.CityNotFromListConfirmed)).WithMessage(Resources.validation_Ort_nicht_aus_Liste);

            RuleFor(x => x.Bundesland).NotEmpty();
            RuleFor(x => x.Hauptwohnung).NotEmpty();
        }

        /// <summary>
        /// Validates the specified context.
        /// Ensures thread safety
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<WohnsitzDeutschlandItem> context)
        {
            // Locking on the item's Lock object means the rules cannot run while other code
            // holding the same lock is changing the item.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Validates the specified context.
        /// Ensures thread safety
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<WohnsitzDeutschlandItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                // Takes the same lock and runs the base Validate, so both entry points produce the
                // same result.
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Validate "Not in Future" for a YearMonth property.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="value"></param>
        /// <returns>True, if validation OK.</returns>
        private bool NotInFuture(WohnsitzDeutschlandItem instance, YearMonth? value, ValidationContext<WohnsitzDeutschlandItem> context)
        {
            if (value.HasValue)
            {
                Date heute = Else.Model.Models.DocumentModel.GetDocumentHeute(instance.ParentModel);
                // Today is cut down to its month. A value in the document's current month passes,
                // and a value in the following month fails.
                if (value.Value > new YearMonth(heute))
                {
                    return false;
                }
            }

            // A null value passes here, so a missing date is reported only by NotNull.
            return true;
        }
    }
}
