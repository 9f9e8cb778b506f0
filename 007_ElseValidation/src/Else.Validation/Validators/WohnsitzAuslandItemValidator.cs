/*
 * Validates one foreign-residence entry with FluentValidation and is exported through MEF under
 * the metadata key ModelType, so it can be looked up for WohnsitzAuslandItem. The constructor
 * registers rules for the from and to months, the address fields, the state and the reason for the
 * stay. Both validation entry points take the item's own Lock object before running those rules,
 * so other code that locks the same object waits until validation ends. NotInFuture and
 * StateIsNotEmpty are the custom predicates the rules call.
 */
using System.ComponentModel.Composition;
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.WohnsitzRechner;
using Else.ResourceLib.Properties;
using FluentValidation;
using FluentValidation.Results;
using Else.Model.MasterData;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(WohnsitzAuslandItem))]
    [ExportMetadata("ValidatorType", typeof(WohnsitzAuslandItemValidator))]
    public class
        WohnsitzAuslandItemValidator : FluentAbstractValidatorEx<WohnsitzAuslandItem>
    {
        #region Members

        #endregion

        #region Constructors

        public WohnsitzAuslandItemValidator()
        {
            // NotInFuture lets null pass, so a missing VonDatum is reported only by NotNull and
            // does not also get the future-date message.
            RuleFor(x => x.VonDatum).NotNull().Must(NotInFuture)
                .WithMessage(Resources.validation_nicht_in_der_Zukunft);
            RuleFor(x => x.VonDatum).WSStartNichtKleinerAlsParameter();

            RuleFor(x => x.BisDatum).NotNull().Must(NotInFuture)
                .WithMessage(Resources.validation_nicht_in_der_Zukunft);
            // The rule runs only when both months are set, so a missing date gives only its
            // NotNull error; when both are set, an end month before the start month fails.
            RuleFor(x => x.BisDatum).GreaterThanOrEqualTo(x => x.VonDatum)
                .When(x => x.VonDatum.HasValue && x.BisDatum.HasValue);
            RuleFor(x => x.BisDatum).WSEndeNichtKleinerAlsParameter();

            RuleFor(x => x.Strasse).NotEmpty();
            // Length(0, 50) accepts an empty string, so emptiness is reported only by the NotEmpty
            // rule above; for example, a 51-character street fails here.
            RuleFor(x => x.Strasse).Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.Hausnummer).Length(0, 20)
                .WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.Postleitzahl).Length(0, 8)
                .WithMessage(Resources.validation_max_Laenge);
            // WithMessage attaches to the last validator in the chain, so only the Length check
            // uses the max-length text and NotEmpty keeps its default message.
            RuleFor(x => x.Ort).NotEmpty().Length(1, 50)
                .WithMessage(Resources.validation_max_Laenge);

            // A null Staat is accepted when free-text StaatText is filled in, so either the
            // master-data state or the typed name satisfies the rule.
            RuleFor(x => x.Staat).Must(StateIsNotEmpty)
                .WithMessage(Resources.notempty_error);

            RuleFor(x => x.StaatText).Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.AnlassDesAufenthalts).NotEmpty();
            RuleFor(x => x.AnlassDesAufenthalts).Length(0, 200)
                .WithMessage(Resources.validation_max_Laenge);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Holding the item's Lock keeps code that locks the same object from changing fields while
        /// the rules read them.
        /// </summary>
        public override ValidationResult Validate(ValidationContext<WohnsitzAuslandItem> context)
        {
            lock (context.InstanceToValidate.Lock)
                return base.Validate(context);
        }

        /// <summary>
        /// ValidateEx runs the same locked rule set as Validate and adds nothing more.
        /// </summary>
        public override ValidationResult ValidateEx(ValidationContext<WohnsitzAuslandItem> context)
        {
            lock (context.InstanceToValidate.Lock)
                return base.Validate(context);
        }


        /// <summary>
        /// Passes when the state is chosen or StaatText is non-empty, and fails only when both are
        /// missing.
        /// </summary>
        private bool StateIsNotEmpty(WohnsitzAuslandItem instance, MDState value, ValidationContext<WohnsitzAuslandItem> context)
        {
            return value != null || !string.IsNullOrEmpty(instance.StaatText);
        }

        /// <summary>
        /// Compares months only, against the document's current day turned into a YearMonth. A
        /// value in the same month as that day passes, and a value one month later returns false. A
        /// null value passes.
        /// </summary>
        private bool NotInFuture(WohnsitzAuslandItem instance, YearMonth? value,
            ValidationContext<WohnsitzAuslandItem> context)
        {
            if (value != null)
            {
                var documentHeute = DocumentModel.GetDocumentHeute(instance.ParentModel);
                if (value.Value > new YearMonth(documentHeute))
                    return false;
            }
            return true;
        }

        private bool HasValidAdresse(WohnsitzAuslandItem instance, string value,
            ValidationContext<WohnsitzAuslandItem> context)
        {
            if (!WohnsitzLueckenPruefer.WohnsitzInNormalenWohnsitzen(instance))
            {
                if (this.Validate(instance, v => v.IncludeProperties(x => x.Ort)).IsValid) // *Ort isn't empty*
                    return this.Validate(instance, v => v.IncludeProperties(x => x.StaatText)).IsValid; // *Staat* must be also not empty

                return false; // Ort ist nicht ausgefüllt!
            }

            if (this.Validate(instance, v => v.IncludeProperties(x => x.Strasse)).IsValid)
            {
                if (this.Validate(instance, v => v.IncludeProperties(x => x.Hausnummer)).IsValid)
                {
                    if (this.Validate(instance, v => v.IncludeProperties(x => x.Postleitzahl)).IsValid)
                        if (this.Validate(instance, v => v.IncludeProperties(x => x.Ort)).IsValid)
                            return this.Validate(instance, v => v.IncludeProperties(x => x.StaatText)).IsValid;
                }
                    
            }

            return false; // the combination wasn't valid
        }

        #endregion
    }





}
