/*
 * Validates the container for information persons: unless Entfaellt is true, at least one of the
 * two persons must hold data; a note is required when the model asks for one and is capped at
 * MaxLengthBemerkung characters; and when Entfaellt is true the post-processing flag must be
 * false. Entfaellt is also what the per-person validator's IsActive reads, so setting it to true
 * switches those person rules off.
 */
using Else.Base;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using FluentValidation;
using System.ComponentModel.Composition;
using Else.Model.Interfaces;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(AuskunftspersonenModel))]
    [ExportMetadata("ValidatorType", typeof(AuskunftspersonenModelValidator))]
    public class AuskunftspersonenModelValidator : FluentAbstractValidatorEx<AuskunftspersonenModel>
    {
        /// <summary>
        /// Upper bound for EntfaelltBemerkung; lengths from 0 to 200 characters are accepted.
        /// </summary>
        public const int MaxLengthBemerkung = 200;

        public AuskunftspersonenModelValidator()
        {
            // The rule hangs on Entfaellt so the error is reported on that field, though the check
            // also reads both persons.
            DefaultValidatorOptions.WithMessage(RuleFor(x => x.Entfaellt)
                .Must(EntfaelltOderPersonenDaten), Resources.validation_entfaellt_oder_Daten);

            DefaultValidatorOptions.When(RuleFor(x => x.EntfaelltBemerkung)
                .NotEmpty(), x => x.EntfaelltBermerkungErforderlich);
            DefaultValidatorOptions.WithMessage(RuleFor(x => x.EntfaelltBemerkung)
                .Length(0, MaxLengthBemerkung), Resources.validation_max_Laenge);

            DefaultValidatorOptions.When(DefaultValidatorOptions.WithMessage(RuleFor(x => x.EntfaelltBemerkungNachbearbeitungErforderlich)
                .Equal(false), Resources.validation_Bemerkung_Nachbearbeitung_erforderlich), x => x.Entfaellt == true);
        }

        public override FluentValidation.Results.ValidationResult Validate(FluentValidation.ValidationContext<AuskunftspersonenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(FluentValidation.ValidationContext<AuskunftspersonenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);                
            }
        }

        /// <summary>
        /// Example: Entfaellt null, first person null and second person non-empty gives true; both
        /// persons null or empty gives false. The value argument holds the same Entfaellt value
        /// that is read from the instance.
        /// </summary>
        private bool EntfaelltOderPersonenDaten(AuskunftspersonenModel instance, bool? value)
        {
            return (instance.Entfaellt == true) || !IsNullOrEmpty(instance.ErsteAuskunftsPerson) || !IsNullOrEmpty(instance.ZweiteAuskunftsPerson);
        }

        private static bool IsNullOrEmpty(IAuskunftspersonModel person)
        {
            return (person == null) || person.IsEmpty;
        }
    }
}
