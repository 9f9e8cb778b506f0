/*
 * Validates DienststellenAngabenModel with FluentValidation rules registered once in the
 * constructor, and is exported through MEF for that model type. Most fields are required and
 * capped at a maximum length. DienststellenNummerSiBe and ObjektIdDesStrukturelements form an
 * either-or pair. The mail and phone fields also pass through regular expressions taken from
 * resources, via the two private predicates. Validation runs while holding the model's Lock
 * object, as in the other model validators.
 */
using System;
using FluentValidation;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using FluentValidation.Results;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using Else.Model;


namespace Else.Validation.Validators
{
	[Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(DienststellenAngabenModel))]
    [ExportMetadata("ValidatorType", typeof(DienststellenAngabenModelValidator))]
	public class DienststellenAngabenModelValidator : FluentAbstractValidatorEx<DienststellenAngabenModel>
	{

        public DienststellenAngabenModelValidator()
		{
            #region DienststellenAngabenModel

            // Length(1, 35) reports the max-length message. NotEmpty keeps its default message,
            // because WithMessage only affects the validator directly before it.
            RuleFor(x => x.DienststellenBezeichnung)
                .NotEmpty()
                .Length(1, 35).WithMessage(Resources.validation_max_Laenge);

            // Number and structure ID work as a pair: at least one must be filled, and each filled
            // one must have exactly its fixed length of 6 or 8 characters. With both empty, both
            // NotEmpty rules report an error. With only the number set, to five characters, just
            // this length rule fails.
            RuleFor(x => x.DienststellenNummerSiBe)
                .Length(6).WithMessage(Resources.exact_digit_length_error)
                .When(x => !string.IsNullOrEmpty(x.DienststellenNummerSiBe));
            RuleFor(x => x.DienststellenNummerSiBe)
                .NotEmpty()
                .When(x => string.IsNullOrEmpty(x.ObjektIdDesStrukturelements))
                .WithMessage(Resources.validation_nicht_leer_oder_ObjektstrukturID);

            // Only the length is checked, not the characters. An empty ID is skipped here and left
            // to the either-or rule below.
            RuleFor(x => x.ObjektIdDesStrukturelements)
                .Length(8).WithMessage(Resources.exact_digit_length_error)
                .When(x => !string.IsNullOrEmpty(x.ObjektIdDesStrukturelements));
            RuleFor(x => x.ObjektIdDesStrukturelements)
                .NotEmpty()
                .When(x => string.IsNullOrEmpty(x.DienststellenNummerSiBe))
                .WithMessage(Resources.validation_nicht_leer_oder_Dienststellennummer);

            // Split into three rules so that an empty value produces only the required error:
            // Length(0, 90) allows it, and the format check is skipped when it is empty.
            RuleFor(x => x.DienststelleLotusNotesBW)
                .NotEmpty();
            RuleFor(x => x.DienststelleLotusNotesBW)
                .Length(0, 90)
                .WithMessage(Resources.validation_max_Laenge);
            // The When guard is what lets GueltigeEmailAdresse use value! without a null check.
            RuleFor(x => x.DienststelleLotusNotesBW)
                .Must(GueltigeEmailAdresse)
                .When(x => !string.IsNullOrEmpty(x.DienststelleLotusNotesBW))
                .WithMessage(Resources.validation_Ungueltige_EmailAdresse);

            // The value is required, at most 25 characters long, and must either match the phone
            // pattern or equal one of the listed special texts. DienststelleKennzahl below gets
            // the identical chain.
            RuleFor(x => x.DienststelleTelefon)
                .NotEmpty()
                .Length(1, 25)
                .WithMessage(Resources.validation_max_Laenge)
                .Must(GueltigeTelefonnummer)
                .WithMessage(Resources.validation_Ungueltige_Telefonnummer);
            RuleFor(x => x.DienststelleKennzahl)
                .NotEmpty()
                .Length(1, 25)
                .WithMessage(Resources.validation_max_Laenge)
                .Must(GueltigeTelefonnummer)
                .WithMessage(Resources.validation_Ungueltige_Telefonnummer);

            RuleFor(x => x.DienststelleStrasse)
                .NotEmpty()
                .Length(1, 45)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.DienststelleOrt)
                .NotEmpty()
                .Length(1, 25)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.DienststellePLZ)
                .NotEmpty()
                .Length(1, 9)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.DienststelleSiBe)
                .NotEmpty()
                .Length(1, 25)
                .WithMessage(Resources.validation_max_Laenge);

            // Only presence is checked for these two values.
            RuleFor(x => x.MADStelle).NotNull();

            RuleFor(x => x.Datum).NotNull();

            #endregion
        }

        /// <inheritdoc />
        public override ValidationResult Validate(ValidationContext<DienststellenAngabenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <inheritdoc />
        public override ValidationResult ValidateEx(ValidationContext<DienststellenAngabenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// A new Regex is built from the resource pattern on each call, and a null value is matched
        /// as an empty string.
        /// </summary>
        private bool GueltigeTelefonnummer(DienststellenAngabenModel instance, string? value, ValidationContext<DienststellenAngabenModel> context)
        {
            var regexTelephone = new Regex(Resources.validation_RegEx_PhoneNumberValidation);

            if (regexTelephone.IsMatch(value ?? ""))
            {
                return true;
            }
            else
            {
                // As a fallback, the special-text resource is split on '|'. The value is accepted
                // when it equals one entry, ignoring case under the invariant culture, so a
                // non-numeric text listed there still passes.
                var telephoneSpecialText = (Resources.validation_RegEx_PhoneNumberSpecialTexts ?? "").Split('|');

                foreach (var text in telephoneSpecialText)
                    if (text.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Accepts the value when it matches either the general pattern or the second resource
        /// pattern validation_RegEx_em_LoNo. The first match returns at once.
        /// </summary>
        private bool GueltigeEmailAdresse(DienststellenAngabenModel instance, string? value, ValidationContext<DienststellenAngabenModel> context)
        {
            var regexEmail = new Regex(Resources.validation_RegEx_em);
            if (regexEmail.IsMatch(value!))
                return true;

            var regexLotusNotes = new Regex(Resources.validation_RegEx_em_LoNo);
            if (regexLotusNotes.IsMatch(value!))
                return true;

            return false;
        }
    }
}
