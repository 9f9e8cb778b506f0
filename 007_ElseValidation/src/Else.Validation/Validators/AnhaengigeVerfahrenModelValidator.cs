using System.ComponentModel.Composition;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using FluentValidation;

namespace Else.Validation.Validators
{
    /// <summary>
    /// Validierung für das Abhängige Verfahren Modell
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(AnhaengigeVerfahrenModel))]
    [ExportMetadata("ValidatorType", typeof(AnhaengigeVerfahrenModelValidator))]
    public class AnhaengigeVerfahrenModelValidator : FluentAbstractValidatorEx<AnhaengigeVerfahrenModel>
    {
        /// <summary>
        /// Anzahl der erlaubten Zeichen für Bemerkungen
        /// </summary>
        public const int MaxLengthBemerkung = 200;

        /// <summary>
        /// Der Konstruktor
        /// </summary>
        public AnhaengigeVerfahrenModelValidator()
        {
            // Pflichtfeld
            this.RuleFor(x => x.Verfahren).NotNull();
          
            // Falls Verfahren = true, dann muss Bemerkungen befüllt sein
            this.When(x => x.Verfahren.GetValueOrDefault(false), () =>
                {
                    // Checked only when Verfahren is true; a null Verfahren counts as false here,
                    // so it fails only the NotNull rule above. WithMessage binds to Length alone,
                    // so an empty value gets NotEmpty's default message.
                    this.RuleFor(x => x.Bemerkungen)
                        .NotEmpty()
                        .Length(1, MaxLengthBemerkung)
                        .WithMessage(Resources.validation_max_Laenge);
                    
                    // While Verfahren is true, the remark must not still be flagged for rework.
                    this.RuleFor(x => x.BemerkungenNachbearbeitungErforderlich)
                        .Equal(false)
                        .WithMessage(Resources.validation_Bemerkung_Nachbearbeitung_erforderlich);
                });

            // Pflichtfeld
            this.RuleFor(x => x.AuslandsVerurteilungen).NotNull();
            
            // Falls AuslandsVerurteilungen = true, dann muss BemerkungenZuAuslandsVerurteilungen befüllt sein
            this.When(x => x.AuslandsVerurteilungen.GetValueOrDefault(false), () =>
                {
                    // Same pattern as Bemerkungen: required and at most MaxLengthBemerkung
                    // characters, but only when AuslandsVerurteilungen is true.
                    this.RuleFor(x => x.BemerkungenZuAuslandsVerurteilungen)
                        .NotEmpty()
                        .Length(1, MaxLengthBemerkung)
                        .WithMessage(Resources.validation_max_Laenge);
                    
                    this.RuleFor(x => x.BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich)
                        .Equal(false)
                        .WithMessage(Resources.validation_Bemerkung_Nachbearbeitung_erforderlich);
                });
        }

        /// <summary>
        /// Validate that the given object complies with the defined rules.
        /// </summary>
        /// <param name="context">The context holding the object against which the rules should be validated.</param>
        /// <returns>
        /// A result containing any errors which occurred during the validation.
        /// </returns>
        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<AnhaengigeVerfahrenModel> context)
        {
            // Holds the model's own lock for the whole run so no other holder of it can change
            // fields between rules. InstanceToValidate and its Lock must be non-null.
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
        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<AnhaengigeVerfahrenModel> context)
        {
            // Monitor locks are reentrant, so a nested validation of the same instance on this
            // thread does not deadlock.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
    }
}
