using System.ComponentModel.Composition;
using System.Linq;
using Else.Model.Items;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using FluentValidation;
using FluentValidation.Validators;

namespace Else.Validation.Validators
{
    /// <summary>
    /// Validierung für Modell Internet-Präsenzen / Soziale Netze
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(MADInternetSozialeNetzeModel))]
    [ExportMetadata("ValidatorType", typeof(MADInternetSozialeNetzeModelValidator))]
    public class MADInternetSozialeNetzeModelValidator : FluentAbstractValidatorEx<MADInternetSozialeNetzeModel>
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MADInternetSozialeNetzeModelValidator()
        {
            // Nothing is checked for an inactive model.
            this.When(x => x.IstAktiv,
                            () =>
                            {
                                // The predicate ignores the property value and looks at both Bp
                                // and Mbp lists, so one failure can be reported on both
                                // properties.
                                this.RuleFor(x => x.InternetpraesenzenBp)
                                    .Must(NeinOderInternetpraesenzen)
                                        .WithMessage(Resources.validation_nein_oder_Daten);
                            });
            // Mbp rules additionally need IstMbpAktiv(); otherwise only the Bp properties carry
            // the error.
            this.When(x => x.IstAktiv && x.IstMbpAktiv(),
                            () =>
                            {
                                this.RuleFor(x => x.InternetpraesenzenMbp)
                                    .Must(NeinOderInternetpraesenzen)
                                        .WithMessage(Resources.validation_nein_oder_Daten);
                            });
            this.When(x => x.IstAktiv,
                            () =>
                            {
                                this.RuleFor(x => x.SozialeNetzeBp)
                                    .Must(NeinOderSozialeNetze)
                                        .WithMessage(Resources.validation_nein_oder_Daten);
                            });
            this.When(x => x.IstAktiv && x.IstMbpAktiv(),
                            () =>
                            {
                                this.RuleFor(x => x.SozialeNetzeMbp)
                                    .Must(NeinOderSozialeNetze)
                                        .WithMessage(Resources.validation_nein_oder_Daten);
                            });
        }

        /// <summary>
        /// Validate that the given object complies with the defined rules.
        /// </summary>
        /// <param name="context">The context holding the object against which the rules should be validated.</param>
        /// <returns>
        /// A result containing any errors which occurred during the validation.
        /// </returns>
        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<MADInternetSozialeNetzeModel> context)
        {
            // The lock covers the entire rule run, including the cross-list predicates below.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
        
         /// <summary>
        /// Validate that the given object complies with the defined rules.
        /// </summary>
        /// <param name="context">The context holding the object against which the rules should be validated.</param>
        /// <returns>
        /// A result containing any errors which occurred during the validation.
        /// </returns>
        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<MADInternetSozialeNetzeModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Prüft auf Nein oder Liste gefüllt
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool NeinOderInternetpraesenzen(MADInternetSozialeNetzeModel instance, object value)
        {
            // Only an explicit false exempts the lists. Otherwise at least one entry in either
            // list is enough: Bp empty and Mbp with one item passes.
            if ((!instance.EigeneInternetSeiten.Equals(false))
                && ((instance.InternetpraesenzenBp == null || instance.InternetpraesenzenBp.Count <= 0)
                    && (instance.InternetpraesenzenMbp == null || instance.InternetpraesenzenMbp.Count <= 0)))
            {
                // Reached when the answer is not "no" and both lists are null or empty.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prüft auf Nein oder Liste gefüllt
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool NeinOderSozialeNetze(MADInternetSozialeNetzeModel instance, object value)
        {
            // Same rule as NeinOderInternetpraesenzen, for MitgliedschaftSozialeNetze and the
            // social network lists.
            if ((!instance.MitgliedschaftSozialeNetze.Equals(false))
                && ((instance.SozialeNetzeBp == null || instance.SozialeNetzeBp.Count <= 0)
                    && (instance.SozialeNetzeMbp == null || instance.SozialeNetzeMbp.Count <= 0)))
            {
                return false;
            }
            return true;
        }
    }
}
