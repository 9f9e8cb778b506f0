/*
 * Declares the FluentValidation rules for the personal-data section of a UE23 form and exports
 * them through MEF, so a composition container can look up this validator by its model type. The
 * constructor registers one rule chain per field, covering lengths, required fields, date
 * plausibility, marital status, names, birth data, nationalities and employer contact. Most checks
 * are private predicates that read several model properties, and some also read the surrounding
 * document through DocumentModel. Some rules attach a ValidationInfo.Warning state. Validation
 * runs under the model's own lock, because one predicate writes back to the model while the rules
 * read it.
 */
using FluentValidation;
using FluentValidation.Results;
using System;
using System.ComponentModel.Composition;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.Validation.Utils;
using Else.ResourceLib.Properties;

namespace Else.Validation.Validators
{
    /// <summary>
    /// The metadata pairs PersonalienUe23Model with this validator type, so an importer can choose
    /// the validator by the model's type.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(PersonalienUe23Model))]
    [ExportMetadata("ValidatorType", typeof(PersonalienUe23ModelValidator))]
    public class PersonalienUe23ModelValidator : FluentAbstractValidatorEx<PersonalienUe23Model>
    {
        public PersonalienUe23ModelValidator()
        {
            // A missing year passes NachGeburtstag and NichtInZukunft; presence is enforced by the
            // two NotNull rules further down.
            RuleFor(x => x.JahrDesFotos)
                .Must(NachGeburtstag)
                .WithMessage(Resources.validation_Jahreszahl_vor_Geburtsdatum);
            
            RuleFor(x => x.JahrDesFotos)
                .Must(NichtInZukunft)
                .WithMessage(Resources.validation_nicht_in_der_Zukunft);

            // With no photo data, a missing photo year is reported with a warning state built from
            // PictureRequiredConfirmed. The next rule reports the same gap without that state when
            // photo data exists.
            RuleFor(x => x.JahrDesFotos)
                .NotNull()
                .WithMessage(Resources.validation_Hinweis_auf_Foto)
                .WithState(x => ValidationInfo.Warning(x.PictureRequiredConfirmed))
                .When(x => x.LichtbildDaten == null);

            RuleFor(x => x.JahrDesFotos)
                .NotNull()
                .When(x => x.LichtbildDaten != null);

            // WithMessage only replaces the message of the validator just before it, so NotEmpty
            // keeps the library default and only Length(1, 20) shows the max-length text.
            RuleFor(x => x.AusweisNummerText)
                .NotEmpty()
                .Length(1, 20)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.AusstellendeBehoerde)
                .NotEmpty()
                .Length(0, 70)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.Ausstellungsdatum)
                .NotNull()
                .Must(NotInFuture)
                .WithMessage(Resources.validation_nicht_in_der_Zukunft);

            // FluentValidation's NotEmpty fails on the type's default value, so 0 counts as empty
            // here; the two comparisons keep the count between 0 and 99 inclusive.
            RuleFor(x => x.AnzahlKinder)
                .NotEmpty()
                .LessThanOrEqualTo(x => 99)
                .GreaterThanOrEqualTo(x => 0);

            RuleFor(x => x.FamilienstandLedig)
                .NotNull();

            RuleFor(x => x.FamilienstandVerheiratet)
                .NotNull();

            RuleFor(x => x.FamilienstandGetrennt)
                .NotNull();

            RuleFor(x => x.FamilienstandGeschieden)
                .NotNull();

            RuleFor(x => x.FamilienstandVerwitwet)
                .NotNull();

            RuleFor(x => x.FamilienstandLebenspartnerschaft)
                .NotNull();

            RuleFor(x => x.FamilienstandGemeinschaft)
                .NotNull();

            RuleFor(x => x.FamilienstandLebenspartnerVerstorben)
                .NotNull();

            // The value of FamilienstandGueltig is not read as input: FamilienstandValid
            // recomputes it from the individual status flags and stores the result.
            RuleFor(x => x.FamilienstandGueltig)
                .Must(FamilienstandValid)
                .WithMessage(Resources.validation_Familienstand_fehlt);

            RuleFor(x => x.Name)
                .NotEmpty()
                .Length(1, 50)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.FruehereNamen)
                .Must(KeineOderFruehereNamen)
                .WithMessage(Resources.validation_keine_oder_Daten);

            // Only lists with two or more entries can fail this rule, and only when more than one
            // entry has Namensart Born.
            RuleFor(x => x.FruehereNamen)
                .Must(MaxOneNameKindIsBorn)
                .WithMessage(Resources.validation_ein_Geburtsname);

            RuleFor(x => x.Rufname)
                .Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.Rufname)
                .NotEmpty();

            RuleFor(x => x.WeitereVornamen)
                .Must(KeineOderWeitereVornamen)
                .WithMessage(Resources.validation_keine_oder_Daten);

            RuleFor(x => x.FruehereVornamen)
                .Must(KeineOderFruehereVornamen)
                .WithMessage(Resources.validation_keine_oder_Daten);

            // The birth date and the person-id text back each other up. Either one may be empty,
            // and when the id parses, its birth day must match this date. The age bounds of 15 and
            // 100 are measured from the model's Today.
            RuleFor(x => x.GeburtsDatum)
                .Must(OneOfBirthdayOrPersonIdNotEmpty)
                .WithMessage(Resources.validation_Geburtsdatum_und_PK_leer)
                .Must(SameAsPkz)
                .WithMessage(Resources.validation_Geburtsdatum_ungleich_PK)
                .MinAge(x => x.Today, 15)
                .MaxAge(x => x.Today, 100);

            // Required only for birth dates before 1 Jan 1970 and later than the machine's today
            // minus 100 years. A 1965 date needs the field; a 1972 date or a missing date does
            // not.
            RuleFor(x => x.WohnhaftInDDR)
                .NotNull()
                .When(x =>
                {
                    if (x.GeburtsDatum.HasValue)
                        return x.GeburtsDatum.Value < new Date(1970, 1, 1) && x.GeburtsDatum.Value > new Date(DateTime.Today.AddYears(-100));
                    return false;
                });

            // The three-argument lambdas use the context-aware Must overload. An empty text passes
            // ValidPersonId and AtLeast15, so when both fields are empty only the "both empty"
            // message fires.
            RuleFor(x => x.GeburtsDatumPKText)
                .Length(0, 14)
                .WithMessage(Resources.validation_max_Laenge)
                .Must(OneOfPersonIdOrBirthdayNotEmpty)
                .WithMessage(Resources.validation_PK_und_Geburtsdatum_leer)
                .Must((models, s, arg3) => ValidPersonId(models, s, arg3))
                .WithMessage(Resources.validation_ungueltige_Personenkennziffer)
                .Must((models, s, arg3) => AtLeast15(models, s, arg3))
                .WithMessage(Resources.validation_mindestens_15);

            // Compares the id against the one stored for the life partner elsewhere in the same
            // document.
            RuleFor(x => x.GeburtsDatumPKText)
                .Must(NotSamePersonIdAsMbP)
                .WithMessage(Resources.validation_BpPK_gleich_MbP_PK);

            // An empty personnel number is allowed; any other value must have exactly 8
            // characters.
            RuleFor(x => x.PersonalNummer)
                .Length(8)
                .WithMessage(Resources.exact_digit_length_error)
                .When(x => !string.IsNullOrEmpty(x.PersonalNummer));

            RuleFor(x => x.Geburtsort)
                .NotEmpty()
                .Length(1, 50)
                .WithMessage(Resources.validation_max_Laenge);

            // The city-list check only applies when the birth state is Germany or DDR according to
            // MDState, and a miss is reported with a warning state carrying
            // CityNotFromListConfirmed.
            RuleFor(x => x.Geburtsort)
                .Must((city) => MasterDataUtils.IsExactCity(city))
                .WithState(x=>ValidationInfo.Warning(x.CityNotFromListConfirmed))
                .When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat))
                .WithMessage(Resources.validation_Ort_nicht_aus_Liste);

            RuleFor(x => x.Geburtskreis)
                .NotEmpty()
                .When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat));

            RuleFor(x => x.Geburtskreis)
                .Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.Geburtsbundesland)
                .NotEmpty()
                .When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat));

            // The birth state may come either from the master-data picker or from the free-text
            // GeburtsstaatText.
            RuleFor(x => x.Geburtsstaat)
                .Must(StateIsNotEmpty)
                .WithMessage(Resources.notempty_error);

            RuleFor(x => x.GeburtsstaatText)
                .Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge);

            // A null list fails AtLeastOneState but passes AtLeastOneNationality, while an empty
            // list fails both, so it shows two messages.
            RuleFor(x => x.Staatsangehoerigkeiten)
                .Must(AtLeastOneState)
                .WithMessage(Resources.validation_mindestens_eine_Staatsanghoerigkeit)
                .Must(AtLeastOneNationality)
                .WithMessage(Resources.notempty_error);

            // This warning state carries no confirmation flag, only the message text.
            RuleFor(x => x.Staatsangehoerigkeiten)
                .Must(NoOtherThanBirthState)
                .WithMessage(Resources.validation_Anmerkung_abweichende_Nationalitaet)
                .WithState(x => ValidationInfo.Warning(null, Resources.validation_Anmerkung_abweichende_Nationalitaet));

            RuleFor(x => x.FruehereStaatsangehoerigkeiten)
                .Must(KeineOderFruehereStaatsangehoerigkeiten)
                .WithMessage(Resources.validation_keine_oder_Daten);

            RuleFor(x => x.StaatsangehoerigkeitenGueltig)
                .Must(NotDifferFromBirthState)
                .WithMessage(Resources.validation_abweichende_Nationalitaet)
                .WithState(x => ValidationInfo.Warning(x.NationalityDiffersFromBirthStateConfirmed));

            RuleFor(x => x.Geschlecht)
                .NotEqual(Sex.Undefined)
                .WithMessage(Resources.validation_EnumWert_fehlt);


            RuleFor(x => x.Beruf)
                .NotEmpty()
                .Length(0, 64)
                .WithMessage(Resources.validation_max_Laenge);

            // The rank is required only for soldiers or civil servants, but its 100-character
            // limit always applies.
            RuleFor(x => x.Dienstgrad)
                .NotEmpty()
                .When(x => x.IstSoldatOderBeamter);
            RuleFor(x => x.Dienstgrad)
                .Length(0, 100)
                .WithMessage(Resources.validation_max_Laenge);
            // The employer fields are skipped when the occupation equals "keiner", compared with
            // the current culture and ignoring case.
            RuleFor(x => x.Arbeitgeber)
                    .NotEmpty()
                    .When(x => !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase));
            RuleFor(x => x.Arbeitgeber)
                    .Length(0, 114)
                    .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.ArbeitgeberLand)
                .Must(JobCountryIsNotEmpty)
                .WithMessage(Resources.notempty_error)
                .When(x => !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase));

            RuleFor(x => x.ArbeitgeberLandText)
            .Length(0, 50)
            .WithMessage(Resources.validation_max_Laenge);

            // The phone and email rules mirror each other: at least one contact is required. If
            // both are empty, both rules fail.
            RuleFor(x => x.ArbeitgeberTelefon)
                .NotEmpty()
                .When(x => !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase) && string.IsNullOrEmpty(x.ArbeitgeberEmail));
            RuleFor(x => x.ArbeitgeberTelefon)
                .Length(0, 90)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.ArbeitgeberEmail)
                .NotEmpty()
                .When(x => !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase) && string.IsNullOrEmpty(x.ArbeitgeberTelefon));
            RuleFor(x => x.ArbeitgeberEmail)
                .Length(0, 90)
                .WithMessage(Resources.validation_max_Laenge);
        }

        /// <summary>
        /// Validation holds the model's Lock for the whole run, so FamilienstandValid's write and
        /// the other rules' reads cannot interleave with other code that takes the same lock.
        /// </summary>
        public override ValidationResult Validate(ValidationContext<PersonalienUe23Model> context)
        {
            lock (context.InstanceToValidate.Lock) return base.Validate(context);
        }

        public override ValidationResult ValidateEx(ValidationContext<PersonalienUe23Model> context)
        {
            lock (context.InstanceToValidate.Lock) return base.Validate(context);
        }

        /// <summary>
        /// Compares only the calendar year. With a birth date in June 1980, a photo year of 1979
        /// fails and 1980 passes. A missing birth date lets any year pass.
        /// </summary>
        private bool NachGeburtstag(PersonalienUe23Model instance, int? value)
        {
            if (value.HasValue)
            {
                var geburtsdatum = instance.GeburtsDatum;
                if (geburtsdatum.HasValue && value.Value < geburtsdatum.Value.Year)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the model's Today, whereas NotInFuture asks the document for its date through
        /// DocumentModel.GetDocumentHeute.
        /// </summary>
        private bool NichtInZukunft(PersonalienUe23Model instance, int? value)
        {
            if (value.HasValue)
            {
                var x = instance.Today.Year;
                if (value.Value > x)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Null flags count as false. The combined result is written to FamilienstandGueltig as a
        /// side effect, so the model keeps that value after validation.
        /// </summary>
        private bool FamilienstandValid(PersonalienUe23Model instance, bool? value)
        {
            var valid = instance.FamilienstandGetrennt.GetValueOrDefault() || instance.FamilienstandLedig.GetValueOrDefault() ||
                        instance.FamilienstandVerheiratet.GetValueOrDefault() || instance.FamilienstandGeschieden.GetValueOrDefault() ||
                        instance.FamilienstandVerwitwet.GetValueOrDefault() ||
                        instance.FamilienstandLebenspartnerschaft.GetValueOrDefault() || instance.FamilienstandLebenspartnerVerstorben.GetValueOrDefault();

            instance.FamilienstandGueltig = valid;
            if (!valid) return false;

            return true;
        }

        /// <summary>
        /// Only compares when the person-id text parsed as valid and a date is present; otherwise
        /// it passes and leaves the other rules to report.
        /// </summary>
        private bool SameAsPkz(PersonalienUe23Model instance, Date? value)
        {
            if (instance.GeburtsdatumOderPersonenKennfiffer.IsValid && value.HasValue)
                return value.Value.Equals(instance.GeburtsdatumOderPersonenKennfiffer.BirthDay);
            return true;
        }

        /// <summary>
        /// Each of the two fields carries one half of this check, so the message can be shown on
        /// whichever field the user is editing.
        /// </summary>
        private bool OneOfBirthdayOrPersonIdNotEmpty(PersonalienUe23Model instance, Date? value)
        {
            return !string.IsNullOrEmpty(instance.GeburtsDatumPKText) || value != null;
        }

        private bool OneOfPersonIdOrBirthdayNotEmpty(PersonalienUe23Model instance, string value)
        {
            if (string.IsNullOrEmpty(value))
                return instance.GeburtsDatum != null;

            return true;
        }

        /// <summary>
        /// The partner's data is fetched through the document, with null as the fallback when there
        /// is no security declaration or partner record. An empty partner id never matches.
        /// </summary>
        private bool NotSamePersonIdAsMbP(PersonalienUe23Model instance, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var mbP = DocumentModel.GetDocumentProperty(instance, d => d.Ue23Sicherheitserklaerung?.LebensPartnerPersonalien, null);
                if (mbP != null && !string.IsNullOrEmpty(mbP.GeburtsDatumPKText) &&
                    value.Equals(mbP.GeburtsDatumPKText, StringComparison.OrdinalIgnoreCase))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Two or more entries with Born fail; lists that are null or have a single entry always
        /// pass.
        /// </summary>
        private bool MaxOneNameKindIsBorn(System.Collections.Generic.List<FruehererNameItem> items)
        {
            bool value = true;
            if (items != null && items.Count > 1)
            {
                int num = 0;
                foreach (FruehererNameItem item in items)
                {
                    if (item.Namensart == NameKind.Born)
                        num++;
                }
                if (num > 1)
                    value = false;
            }
            return value;
        }

        /// <summary>
        /// The "none" flag or a non-empty list satisfies the rule. The value argument is ignored
        /// because both come from the instance.
        /// </summary>
        private bool KeineOderWeitereVornamen(PersonalienUe23Model instance, object value)
        {
            return instance.KeineWeiterenVornamen.GetValueOrDefault() ||
                   instance.WeitereVornamen != null && instance.WeitereVornamen.Count > 0;
        }

        private bool KeineOderFruehereNamen(PersonalienUe23Model instance, object value)
        {
            return instance.KeineFruehereNamen.GetValueOrDefault() || instance.FruehereNamen != null && instance.FruehereNamen.Count > 0;
        }

        private bool KeineOderFruehereVornamen(PersonalienUe23Model instance, object value)
        {
            return instance.KeineFruehereVornamen.GetValueOrDefault() ||
                   instance.FruehereVornamen != null && instance.FruehereVornamen.Count > 0;
        }

        /// <summary>
        /// Validity comes from the parsed GeburtsdatumOderPersonenKennfiffer, not from the text
        /// passed in; the text only decides whether the check applies.
        /// </summary>
        private bool ValidPersonId(PersonalienUe23Model instance, string value, ValidationContext<PersonalienUe23Model> context)
        {
            return string.IsNullOrEmpty(value) || instance.GeburtsdatumOderPersonenKennfiffer.IsValid;
        }

        /// <summary>
        /// Fails when the id's birth day is later than Today minus 15 years. A person born exactly
        /// 15 years before Today passes, while one born a day later fails. Invalid or date-less ids
        /// pass and are left to ValidPersonId.
        /// </summary>
        private bool AtLeast15(PersonalienUe23Model instance, string value, ValidationContext<PersonalienUe23Model> context)
        {
            if (!string.IsNullOrEmpty(value) && instance.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                if (instance.GeburtsdatumOderPersonenKennfiffer.BirthDay != null)
                {
                    Date value2 = instance.Today.AddYears(-15);
                    if (instance.GeburtsdatumOderPersonenKennfiffer.BirthDay.Value > value2)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only entries whose Status is Currently count, so a list holding just former
        /// nationalities fails.
        /// </summary>
        private bool AtLeastOneState(System.Collections.Generic.List<NationalityItem> items)
        {
            bool value = false;
            if (items != null)
            {
                foreach (NationalityItem item in items)
                {
                    if (item.Status == NationalityStatus.Currently)
                    {
                        value = true;
                        break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Mirrors JobCountryIsNotEmpty: a master-data entry or a free-text country name is enough.
        /// </summary>
        private bool StateIsNotEmpty(PersonalienUe23Model instance, MDState value, ValidationContext<PersonalienUe23Model> context)
        {
            return value != null || !string.IsNullOrEmpty(instance.GeburtsstaatText);
        }

        private bool JobCountryIsNotEmpty(PersonalienUe23Model instance, MDState value, ValidationContext<PersonalienUe23Model> context)
        {
            return value != null || !string.IsNullOrEmpty(instance.ArbeitgeberLandText);
        }

        private bool AtLeastOneNationality(System.Collections.Generic.List<NationalityItem> items)
        {
            bool value = true;
            if (items != null && items.Count == 0)
                value = false;
            return value;
        }

        /// <summary>
        /// Delegates entirely to the model's NoNationalityEqualsBirthState flag, ignoring the value
        /// passed in.
        /// </summary>
        private bool NotDifferFromBirthState(PersonalienUe23Model instance, bool? value, ValidationContext<PersonalienUe23Model> context)
        {
            return !instance.NoNationalityEqualsBirthState;
        }

        private bool NoOtherThanBirthState(PersonalienUe23Model instance, System.Collections.Generic.List<NationalityItem> value, ValidationContext<PersonalienUe23Model> context)
        {
            return !instance.AtLeastOneNationalityIsNotBirthState;
        }

        /// <summary>
        /// The reference day is the document's own date, so the result depends on the document
        /// containing this model.
        /// </summary>
        private bool NotInFuture(PersonalienUe23Model instance, Date? value, ValidationContext<PersonalienUe23Model> context)
        {
            if (value.HasValue)
            {
                var today = DocumentModel.GetDocumentHeute(instance);
                if (value.Value > today)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern as the other "none or entries" checks, applied to former nationalities.
        /// </summary>
        private bool KeineOderFruehereStaatsangehoerigkeiten(PersonalienUe23Model instance, object value)
        {
            return instance.KeineFrueherenStaatsangehoerigkeiten.GetValueOrDefault() ||
                   instance.FruehereStaatsangehoerigkeiten != null && instance.FruehereStaatsangehoerigkeiten.Count > 0;
        }
    }
}
