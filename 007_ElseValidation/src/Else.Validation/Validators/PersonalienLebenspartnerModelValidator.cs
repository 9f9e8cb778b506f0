/*
 * Validates a partner's personal-data model with FluentValidation. The class is exported through
 * MEF as an IValidator, with metadata naming the model type and validator type. The constructor
 * registers every rule. Most rules apply only while IsActive holds, and a second group applies
 * only when the parent model is an IUe23SicherheitserklaerungModel. Several predicates read the
 * parent or document model (ParentModel, DocumentModel) instead of just the validated property,
 * and FamilienstandValid writes its result back into the model. Both validation entry points hold
 * the model's Lock while the rules run. Soft findings are marked with ValidationInfo.Warning
 * state, usually tied to a confirmation flag on the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.Validation.Utils;
using FluentValidation;
using FluentValidation.Results;
using Else.ResourceLib.Properties;
using Else.Base.Types;

namespace Else.Validation.Validators
{
    /// <summary>
    /// The metadata pairs the model type with this validator's type, so MEF imports of IValidator
    /// can be filtered by the model they handle.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(PersonalienLebenspartnerModel))]
    [ExportMetadata("ValidatorType", typeof(PersonalienLebenspartnerModelValidator))]
    public class PersonalienLebenspartnerModelValidator : FluentAbstractValidatorEx<PersonalienLebenspartnerModel>
    {
        public PersonalienLebenspartnerModelValidator()
        {
            // Entfaellt must be set. The second rule flags a contradiction when the partner is
            // marked as not applicable while the main person's marital status implies a partner.
            // It is a warning whose state carries PartnerOhneDatenConfirmed.
            RuleFor(x => x.Entfaellt).NotNull();
            RuleFor(x => x.Entfaellt).Must(ConsistentWithFamilyState)
                .WithMessage(Resources.validation_Widerspruch_zum_Familienstand)
                .WithState(x => ValidationInfo.Warning(x.PartnerOhneDatenConfirmed));

            // Each marital-status flag gets its own active-only NotNull rule, and the same pattern
            // runs through the next seven blocks. A null flag is an error, while false is
            // accepted.
            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FamilienstandLedig).NotNull();
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FamilienstandVerheiratet).NotNull();
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FamilienstandGetrennt).NotNull();
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FamilienstandGeschieden).NotNull();
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FamilienstandVerwitwet).NotNull();
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FamilienstandLebenspartnerschaft).NotNull();
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FamilienstandGemeinschaft).NotNull();
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FamilienstandLebenspartnerVerstorben).NotNull();
            });


            When(x => IsActive(x), () =>
            {
                // FamilienstandValid ignores the incoming value and recomputes it from the
                // individual flags. As a side effect it stores the recomputed result in
                // FamilienstandGueltig.
                RuleFor(x => x.FamilienstandGueltig).Must(FamilienstandValid)
                    .WithMessage(Resources.validation_Familienstand_fehlt);
            });

            When(x => IsActive(x), () =>
            {
                // In a chain, WithMessage binds only to the validator just before it, so here only
                // Length uses the max-length text and NotEmpty keeps its default message. The same
                // applies to the other NotEmpty().Length(...) chains below.
                RuleFor(x => x.Name).NotEmpty().Length(1, 50)
                    .WithMessage(Resources.validation_max_Laenge);
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FruehereNamen).Must(KeineOderFruehereNamen)
                    .WithMessage(Resources.validation_keine_oder_Daten);
            });

            When(x => IsActive(x), () =>
            {
                // Previous names may contain at most one entry of kind Born. See
                // MaxOneNameKindIsBorn.
                RuleFor(x => x.FruehereNamen).Must(MaxOneNameKindIsBorn)
                    .WithMessage(Resources.validation_ein_Geburtsname);
            });

            When(x => IsActive(x), () =>
            {
                // The length cap and the required check are separate rules, so an empty Rufname
                // reports only the NotEmpty failure, since a length of 0 is allowed.
                RuleFor(x => x.Rufname).Length(0, 50)
                    .WithMessage(Resources.validation_max_Laenge);
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.Rufname).NotEmpty();
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.WeitereVornamen).Must(KeineOderWeitereVornamen)
                    .WithMessage(Resources.validation_keine_oder_Daten);
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FruehereVornamen).Must(KeineOderFruehereVornamen)
                    .WithMessage(Resources.validation_keine_oder_Daten);
            });

            When(x => IsActive(x), () =>
            {
                // Birth date and personal-ID text may stand in for each other, but if both are
                // present the date must equal the one decoded from the ID. The age bounds are
                // measured against the model's Today, not the system clock.
                RuleFor(x => x.GeburtsDatum)
                    .Must(OneOfBirthdayOrPersonIdNotEmpty).WithMessage(Resources.validation_Geburtsdatum_und_PK_leer)
                    .Must(SameAsPkz).WithMessage(Resources.validation_Geburtsdatum_ungleich_PK)
                    .MinAge(x => x.Today, 18)
                    .MaxAge(x => x.Today, 100);
            });

            // WohnhaftInDDR is asked only for the Ue23 form and only for birth dates before the
            // 1970 cutoff in the code. The 100-year bound here uses DateTime.Today rather than
            // x.Today, so it follows the machine clock.
            When(x => IsActiveUe23(x)
                        && x.GeburtsDatum.HasValue
                        && x.GeburtsDatum.Value < new Date(1970, 1, 1)
                        && x.GeburtsDatum.Value > new Date(DateTime.Today.AddYears(-100)), () =>
            {
                RuleFor(x => x.WohnhaftInDDR).NotNull();
            });

            When(x => IsActive(x), () =>
            {
                // Each Must is paired with the WithMessage that follows it. ValidPersonId and
                // AtLeast18 use the model's parsed GeburtsdatumOderPersonenKennfiffer, not the raw
                // text.
                RuleFor(x => x.GeburtsDatumPKText).Length(0, 14)
                    .WithMessage(Resources.validation_max_Laenge)
                    .Must(OneOfPersonIdOrBirthdayNotEmpty)
                    .WithMessage(Resources.validation_PK_und_Geburtsdatum_leer)
                    .Must(ValidPersonId)
                    .WithMessage(Resources.validation_ungueltige_Personenkennziffer)
                    .Must(AtLeast18)
                    .WithMessage(Resources.validation_mbP_mindestens_18);
            });

            When(x => IsActive(x), () =>
            {
                // The partner's ID must not equal the main person's ID. The comparison ignores
                // case, and an empty ID on either side passes.
                RuleFor(x => x.GeburtsDatumPKText).Must(NotSamePersonIdAsMbP)
                    .WithMessage(Resources.validation_BpPK_gleich_MbP_PK);
            });

            When(x => IsActive(x), () =>
            {
                // The inner When restricts the exact-8-length check to a non-empty PersonalNummer,
                // so leaving it blank is allowed.
                RuleFor(x => x.PersonalNummer).Length(8).When(x => IsActive(x) && !string.IsNullOrEmpty(x.PersonalNummer))
                    .WithMessage(Resources.exact_digit_length_error);
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.Geburtsort).NotEmpty().Length(1, 50)
                    .WithMessage(Resources.validation_max_Laenge);
            });

            When(x => IsActive(x), () =>
            {
                // City-list membership is checked only when MDState.IstDeutschlandOderDDR returns
                // true for Geburtsstaat. A miss is a warning that CityNotFromListConfirmed can
                // acknowledge.
                RuleFor(x => x.Geburtsort).Must(city => MasterDataUtils.IsExactCity(city))
                    .When(x => IsActive(x) && MDState.IstDeutschlandOderDDR(x.Geburtsstaat))
                    .WithMessage(Resources.validation_Ort_nicht_aus_Liste)
                    .WithState(x => ValidationInfo.Warning(x.CityNotFromListConfirmed));
            });

            When(x => IsActive(x), () =>
            {
                // District and federal state become mandatory under the same birth-state condition
                // as the city-list check.
                RuleFor(x => x.Geburtskreis).NotEmpty()
                    .When(x => IsActive(x) && MDState.IstDeutschlandOderDDR(x.Geburtsstaat));
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.Geburtskreis).Length(0, 50)
                    .WithMessage(Resources.validation_max_Laenge);
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.Geburtsbundesland).NotEmpty()
                    .When(x => IsActive(x) && MDState.IstDeutschlandOderDDR(x.Geburtsstaat));
            });

            When(x => IsActive(x), () =>
            {
                // A birth state passes when either a master-data entry is selected or free text is
                // entered in GeburtsstaatText.
                RuleFor(x => x.Geburtsstaat).Must(StateIsNotEmpty)
                    .WithMessage(Resources.notempty_error);
            });

            // This length cap has no IsActive guard, so it also runs when the partner is marked as
            // not applicable. The same holds for the other unguarded Length rules and the
            // JahrDesFotos rules further down.
            RuleFor(x => x.GeburtsstaatText).Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge);

            When(x => IsActive(x), () =>
            {
                // AtLeastOneState needs an entry with status Currently, so a null list fails.
                // AtLeastOneNationality lets null pass but fails an empty list.
                RuleFor(x => x.Staatsangehoerigkeiten).Must(AtLeastOneState).WithMessage(Resources.validation_mindestens_eine_Staatsanghoerigkeit)
                    .Must(AtLeastOneNationality).WithMessage(Resources.notempty_error);
            });

            When(x => IsActive(x), () =>
            {
                // This is a warning without a confirmation flag. Its state carries the same note
                // text as the message.
                RuleFor(x => x.Staatsangehoerigkeiten).Must(NoOtherThanBirthState)
                    .WithMessage(Resources.validation_Anmerkung_abweichende_Nationalitaet_mbP)
                    .WithState(x => ValidationInfo.Warning(null, Resources.validation_Anmerkung_abweichende_Nationalitaet_mbP));
            });

            When(x => IsActive(x), () =>
            {
                RuleFor(x => x.FruehereStaatsangehoerigkeiten).Must(KeineOderFruehereStaatsangehoerigkeiten)
                    .WithMessage(Resources.validation_keine_oder_Daten);
            });

            When(x => IsActive(x), () =>
            {
                // The rule reads the model's precomputed NoNationalityEqualsBirthState flag. The
                // bool? property value itself is not inspected.
                RuleFor(x => x.StaatsangehoerigkeitenGueltig)
                    .Must(NotDifferFromBirthState).WithMessage(Resources.validation_abweichende_Nationalitaet_mbP)
                    .WithState(x => ValidationInfo.Warning(x.NationalityDiffersFromBirthStateConfirmed));
            });

            RuleFor(x => x.Geschlecht).NotEqual(Sex.Undefined)
                .When(x => IsActive(x))
                .WithMessage(Resources.validation_EnumWert_fehlt);

            ////ue23
            When(x => IsActiveUe23(x), () =>
            {
                // The ID-document fields below are required only on the Ue23 form, and only while
                // the partner is active.
                RuleFor(x => x.AusweisNummerText).NotEmpty().Length(1, 20)
                    .WithMessage(Resources.validation_max_Laenge);
            });

            When(x => IsActiveUe23(x), () =>
            {
                RuleFor(x => x.AusstellendeBehoerde).NotEmpty().Length(0, 70)
                    .WithMessage(Resources.validation_max_Laenge);
            });

            When(x => IsActiveUe23(x), () =>
            {
                // NotInFuture compares against the document's date from
                // DocumentModel.GetDocumentHeute. A null date fails only NotNull.
                RuleFor(x => x.Ausstellungsdatum).NotNull().Must(NotInFuture)
                    .WithMessage(Resources.validation_nicht_in_der_Zukunft);
            });

            // The photo year must not lie before the birth year or after the model's Today year. A
            // null year or unknown birth date passes both checks.
            RuleFor(x => x.JahrDesFotos)
                .Must(NachGeburtstag).WithMessage(Resources.validation_Jahreszahl_vor_Geburtsdatum);

            RuleFor(x => x.JahrDesFotos)
                .Must(NichtInZukunft).WithMessage(Resources.validation_nicht_in_der_Zukunft);

            When(x => IsActiveUe23(x) && x.LichtbildDaten == null, () =>
            {
                // Without picture data, a missing photo year is only a confirmable warning
                // (PictureRequiredConfirmed). With picture data, as in the next block, it is a
                // hard error.
                RuleFor(x => x.JahrDesFotos).NotNull().WithMessage(Resources.validation_Hinweis_auf_Foto)
                    .WithState(x => ValidationInfo.Warning(x.PictureRequiredConfirmed));
            });

            When(x => IsActiveUe23(x) && x.LichtbildDaten != null, () =>
            {
                RuleFor(x => x.JahrDesFotos).NotNull();
            });

            When(x => IsActiveUe23(x), () =>
            {
                RuleFor(x => x.Beruf).NotEmpty().Length(0, 50)
                    .WithMessage(Resources.validation_max_Laenge);
            });

            When(x => IsActiveUe23(x) && x.IstSoldatOderBeamter, () =>
            {
                // A service rank is required only for soldiers or officials. Its 100-character cap
                // applies regardless.
                RuleFor(x => x.Dienstgrad).NotEmpty();
            });

            RuleFor(x => x.Dienstgrad).Length(0, 100).WithMessage(Resources.validation_max_Laenge);

            // Employer details are required unless Beruf equals "keiner" under current-culture,
            // case-insensitive comparison. A null Beruf does not equal it, so the details are then
            // required.
            When(x => IsActiveUe23(x) && !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase), () =>
            {
                RuleFor(x => x.Arbeitgeber).NotEmpty();
            });

            RuleFor(x => x.Arbeitgeber).Length(0, 114).WithMessage(Resources.validation_max_Laenge);

            When(x => IsActiveUe23(x) && !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase), () =>
            {
                RuleFor(x => x.ArbeitgeberLand).Must(JobCountryIsNotEmpty).WithMessage(Resources.notempty_error);
            });

            RuleFor(x => x.ArbeitgeberLandText).Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge);

            When(x => IsActiveUe23(x) && !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase), () =>
            {
                // The phone and email rules are mirror images. Each is required only when the
                // other is empty, so at least one contact is needed. If both are empty, both are
                // flagged. If only email is filled, neither is flagged.
                RuleFor(x => x.ArbeitgeberTelefon).NotEmpty().When(x => string.IsNullOrEmpty(x.ArbeitgeberEmail));
            });

            RuleFor(x => x.ArbeitgeberTelefon).Length(0, 90)
                .WithMessage(Resources.validation_max_Laenge);

            When(x => IsActiveUe23(x) && !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase), () =>
            {
                RuleFor(x => x.ArbeitgeberEmail).NotEmpty()
                    .When(x => string.IsNullOrEmpty(x.ArbeitgeberTelefon));
            });

            RuleFor(x => x.ArbeitgeberEmail).Length(0, 90)
                .WithMessage(Resources.validation_max_Laenge);
        }

        /// <summary>
        /// Rules run while holding the model's Lock, so other code that locks the same object
        /// cannot run alongside validation. This matters because FamilienstandValid writes into the
        /// model.
        /// </summary>
        public override ValidationResult Validate(ValidationContext<PersonalienLebenspartnerModel> context)
        {
            lock (context.InstanceToValidate.Lock)
                return base.Validate(context);
        }

        /// <summary>
        /// This extended entry point also delegates to base.Validate under the same lock, so both
        /// paths evaluate the same rule set.
        /// </summary>
        public override ValidationResult ValidateEx(ValidationContext<PersonalienLebenspartnerModel> context)
        {
            lock (context.InstanceToValidate.Lock)
                return base.Validate(context);
        }

        #region Validator methods

        private bool FamilienstandValid(PersonalienLebenspartnerModel instance, bool? value)
        {
            // GetValueOrDefault treats null flags as false, so the result is true only if at least
            // one of the seven listed flags is explicitly true.
            var result = instance.FamilienstandGetrennt.GetValueOrDefault()
                                || instance.FamilienstandLedig.GetValueOrDefault()
                                || instance.FamilienstandVerheiratet.GetValueOrDefault()
                                || instance.FamilienstandVerwitwet.GetValueOrDefault()
                                || instance.FamilienstandGeschieden.GetValueOrDefault()
                                || instance.FamilienstandLebenspartnerschaft.GetValueOrDefault()
                                || instance.FamilienstandLebenspartnerVerstorben.GetValueOrDefault();

            // The result is written back so that FamilienstandGueltig reflects the current flags
            // after validation.
            instance.FamilienstandGueltig = result;
            return result ? true : false;
        }

        /// <summary>
        /// This runs only when Entfaellt is true. It checks the main person's data on the parent
        /// form, trying Ue1 first and then Ue23. If that person is married, in a community, or in a
        /// registered partnership, it fails. Example: Entfaellt = true and the main person has
        /// FamilienstandVerheiratet = true gives false. A parent without Personalien gives true.
        /// </summary>
        private bool ConsistentWithFamilyState(PersonalienLebenspartnerModel instance, bool? value, ValidationContext<PersonalienLebenspartnerModel> context)
        {
            if (instance != null && value.GetValueOrDefault())
            {
                if (instance.ParentModel is IUe1SicherheitserklaerungModel ue1 && ue1.Personalien != null)
                {
                    if (ue1.Personalien.FamilienstandVerheiratet.GetValueOrDefault()
                            || ue1.Personalien.FamilienstandGemeinschaft.GetValueOrDefault()
                            || ue1.Personalien.FamilienstandLebenspartnerschaft.GetValueOrDefault())
                    {
                        // This supplies the {Familienstand} placeholder for the contradiction
                        // message with the main person's status.
                        context.MessageFormatter.AppendArgument("Familienstand", ue1.Personalien.Familienstand);
                        return false;
                    }
                }
                else if (instance.ParentModel is IUe23SicherheitserklaerungModel ue23 && ue23.Personalien != null)
                {
                    if (ue23.Personalien.FamilienstandVerheiratet.GetValueOrDefault()
                            || ue23.Personalien.FamilienstandGemeinschaft.GetValueOrDefault()
                            || ue23.Personalien.FamilienstandLebenspartnerschaft.GetValueOrDefault())
                    {
                        context.MessageFormatter.AppendArgument("Familienstand", ue23.Personalien.Familienstand);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// If the parsed ID is invalid or no date was entered, this defers to the other rules and
        /// passes. Otherwise the entered date must equal the birthday taken from the ID.
        /// </summary>
        private bool SameAsPkz(PersonalienLebenspartnerModel instance, Date? value)
        {
            if (!instance.GeburtsdatumOderPersonenKennfiffer.IsValid)
                return true;

            if (value != null)
                return (value.Value).Equals(instance.GeburtsdatumOderPersonenKennfiffer.BirthDay);
            return true;
        }

        /// <summary>
        /// The date-side half of the either-or rule: it passes when the ID text is non-empty or a
        /// date exists.
        /// </summary>
        private bool OneOfBirthdayOrPersonIdNotEmpty(PersonalienLebenspartnerModel instance, Date? value)
        {
            return !string.IsNullOrEmpty(instance.GeburtsDatumPKText)
                            || value != null;
        }

        /// <summary>
        /// The ID-side half of the same either-or rule, seen from GeburtsDatumPKText. An empty ID
        /// passes only when a birth date is present.
        /// </summary>
        private bool OneOfPersonIdOrBirthdayNotEmpty(PersonalienLebenspartnerModel instance, string value)
        {
            if (string.IsNullOrEmpty(value))
                return instance.GeburtsDatum != null;

            return true;
        }

        private bool NotSamePersonIdAsMbP(PersonalienLebenspartnerModel instance, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // The main person is read from the Ue23 declaration when one exists, otherwise
                // from Ue1. The fallback argument null makes mbP null when neither exists, and the
                // check then passes.
                var mbP = DocumentModel.GetDocumentProperty(instance,
                                                            d => d.Ue23Sicherheitserklaerung == null
                                                                    ? d.Ue1Sicherheitserklaerung?.Personalien
                                                                    : d.Ue23Sicherheitserklaerung.Personalien, null);

                if (mbP != null && !string.IsNullOrEmpty(mbP.GeburtsDatumPKText) && value.Equals(mbP.GeburtsDatumPKText, StringComparison.OrdinalIgnoreCase))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Lists with zero or one entry pass at once. Otherwise Born entries are counted. Example:
        /// [Born, Born, other] gives a count of 2 and fails, while [Born, other] passes.
        /// </summary>
        private bool MaxOneNameKindIsBorn(List<FruehererNameItem> items)
        {
            var result = true;

            if (items != null && items.Count > 1)
            {
                int count = 0;

                foreach (var item in items)
                {
                    if (item.Namensart == NameKind.Born)
                        count++;
                }

                if (count > 1)
                    result = false;
            }

            return result;
        }

        /// <summary>
        /// Passes when the "none" box is explicitly checked or at least one further first name is
        /// listed. The same pattern is used for the previous-name and previous-nationality checks.
        /// </summary>
        private bool KeineOderWeitereVornamen(PersonalienLebenspartnerModel instance, Object value)
        {
            return instance.KeineWeiterenVornamen.GetValueOrDefault()
                        || (instance.WeitereVornamen != null && instance.WeitereVornamen.Count > 0);
        }

        private bool KeineOderFruehereNamen(PersonalienLebenspartnerModel instance, Object value)
        {
            return instance.KeineFruehereNamen.GetValueOrDefault()
                        || (instance.FruehereNamen != null && instance.FruehereNamen.Count > 0);
        }

        private bool KeineOderFruehereVornamen(PersonalienLebenspartnerModel instance, Object value)
        {
            return instance.KeineFruehereVornamen.GetValueOrDefault()
                        || (instance.FruehereVornamen != null && instance.FruehereVornamen.Count > 0);
        }

        /// <summary>
        /// Validity comes from the model's parsed GeburtsdatumOderPersonenKennfiffer, not from
        /// parsing value here. Only an empty value bypasses it.
        /// </summary>
        private bool ValidPersonId(PersonalienLebenspartnerModel instance, string value, ValidationContext<PersonalienLebenspartnerModel> context)
        {
            return string.IsNullOrEmpty(value) || instance.GeburtsdatumOderPersonenKennfiffer.IsValid;
        }

        /// <summary>
        /// Applies only to a non-empty, valid ID with a decoded birthday. Example: if Today is 10
        /// June of year Y, minDate is 10 June of Y−18. A birthday of 11 June Y−18 is later and
        /// fails, while 10 June passes.
        /// </summary>
        private bool AtLeast18(PersonalienLebenspartnerModel instance, string value, ValidationContext<PersonalienLebenspartnerModel> context)
        {
            if (!string.IsNullOrEmpty(value) && instance.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                if (instance.GeburtsdatumOderPersonenKennfiffer.BirthDay != null)
                {
                    var minDate = instance.Today.AddYears(-18);
                    if (instance.GeburtsdatumOderPersonenKennfiffer.BirthDay.Value > minDate)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Stops at the first nationality with status Currently. A null or empty list, or one with
        /// only other statuses, returns false.
        /// </summary>
        private bool AtLeastOneState(List<NationalityItem> items)
        {
            bool result = false;
            if (items != null)
            {
                foreach (var nationality in items)
                {
                    if (nationality.Status == NationalityStatus.Currently)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A birth state counts as given when selected from master data or typed as free text.
        /// </summary>
        private bool StateIsNotEmpty(PersonalienLebenspartnerModel instance, MDState value, ValidationContext<PersonalienLebenspartnerModel> context)
        {
            return value != null || !string.IsNullOrEmpty(instance.GeburtsstaatText);
        }

        /// <summary>
        /// Same either-or rule as the birth state, applied to the employer's country and
        /// ArbeitgeberLandText.
        /// </summary>
        private bool JobCountryIsNotEmpty(PersonalienLebenspartnerModel instance, MDState value, ValidationContext<PersonalienLebenspartnerModel> context)
        {
            return value != null || !string.IsNullOrEmpty(instance.ArbeitgeberLandText);
        }

        /// <summary>
        /// Only an empty, non-null list fails. Null is left to AtLeastOneState, which rejects it.
        /// </summary>
        private bool AtLeastOneNationality(List<NationalityItem> items)
        {
            var result = true;

            if (items != null)
            {
                if (items.Count == 0)
                    result = false;
            }

            return result;
        }

        /// <summary>
        /// Reads a flag the model computes itself. This validator does not compare the
        /// nationalities with the birth state.
        /// </summary>
        private bool NotDifferFromBirthState(PersonalienLebenspartnerModel instance, bool? value, ValidationContext<PersonalienLebenspartnerModel> context)
        {
            return !instance.NoNationalityEqualsBirthState;
        }

        /// <summary>
        /// Like the previous check, this relies on the model's precomputed
        /// AtLeastOneNationalityIsNotBirthState.
        /// </summary>
        private bool NoOtherThanBirthState(PersonalienLebenspartnerModel instance, List<NationalityItem> value, ValidationContext<PersonalienLebenspartnerModel> context)
        {
            return !instance.AtLeastOneNationalityIsNotBirthState;
        }

        private bool NoOtherThanGerman(PersonalienLebenspartnerModel instance, List<NationalityItem> value, ValidationContext<PersonalienLebenspartnerModel> context)
        {
            return !instance.AtLeastOneNationalityIsNotGerman;
        }

        /// <summary>
        /// Only an explicit true disables the partner's rules. Null or false counts as active, so
        /// validation runs before Entfaellt is answered.
        /// </summary>
        private static bool IsActive(PersonalienLebenspartnerModel x)
        {
            return x.Entfaellt != true;
        }

        /// <summary>
        /// Requires an active partner and an Ue23 parent. An Ue1 parent, or no parent, yields
        /// false.
        /// </summary>
        private static bool IsActiveUe23(PersonalienLebenspartnerModel x)
        {
            if (!IsActive(x))
                return false;
            if (x.ParentModel is IUe23SicherheitserklaerungModel)
                return true;
            return false;
        }

        private bool KeineOderFruehereStaatsangehoerigkeiten(PersonalienLebenspartnerModel instance, object value)
        {
            return (instance.KeineFrueherenStaatsangehoerigkeiten.GetValueOrDefault())
                        || (instance.FruehereStaatsangehoerigkeiten != null && instance.FruehereStaatsangehoerigkeiten.Count > 0);
        }

        /// <summary>
        /// The limit is the document's date from DocumentModel.GetDocumentHeute, not
        /// instance.Today. A null date passes here.
        /// </summary>
        private bool NotInFuture(PersonalienLebenspartnerModel instance, Date? value, ValidationContext<PersonalienLebenspartnerModel> context)
        {
            if (value != null)
            {
                var now = DocumentModel.GetDocumentHeute(instance);
                if (value > now)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares only years. A photo year equal to the birth year passes, as does any year when
        /// no birth date is known.
        /// </summary>
        private bool NachGeburtstag(PersonalienLebenspartnerModel instance, int? value)
        {
            if (value != null)
            {
                var geburtsDatum = instance.GeburtsDatum;
                if (geburtsDatum != null)
                    if (value < geburtsDatum.Value.Year)
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Years after the model's Today year fail. The current year itself passes.
        /// </summary>
        private bool NichtInZukunft(PersonalienLebenspartnerModel instance, int? value)
        {
            if (value != null)
            {
                var today = instance.Today.Year;
                if (value > today)
                    return false;
            }
            return true;
        }

        #endregion
    }
}
