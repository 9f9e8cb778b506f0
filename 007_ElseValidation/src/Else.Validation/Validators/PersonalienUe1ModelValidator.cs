/*
 * Validation rules for the personal-data model PersonalienUe1Model, built on FluentValidation and
 * exported through MEF metadata that pairs the model type with this validator. The constructor
 * registers one or more rules per field, and the private predicates below back the Must checks by
 * reading sibling properties, such as birth date against the parsed person ID, the "none" flags
 * against their lists, and nationalities against the birth state. Rules given
 * ValidationInfo.Warning state carry a confirmation flag from the model. FamilienstandValid also
 * writes its result back into FamilienstandGueltig. Validate and ValidateEx both run base.Validate
 * while holding the instance's Lock object.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.Validation.Utils;
using FluentValidation;
using FluentValidation.Results;

#endregion

namespace Else.Validation.Validators;

/// <summary>
///     Validator class for the Personalien tab
/// </summary>
[Export(typeof(IValidator))]
[ExportMetadata("ModelType", typeof(PersonalienUe1Model))]
[ExportMetadata("ValidatorType", typeof(PersonalienUe1ModelValidator))]
public class PersonalienUe1ModelValidator : FluentAbstractValidatorEx<PersonalienUe1Model>
{
    #region Constructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="PersonalienUe1ModelValidator" /> class.
    /// </summary>
    public PersonalienUe1ModelValidator()
    {
        //Personalien Lichtbild = (2)
        RuleFor(x => x.JahrDesFotos)
            .Must(NachGeburtstag).WithMessage(Resources.validation_Jahreszahl_vor_Geburtsdatum);
        // The future check uses the model's own Today, not the system clock, so it can be tested
        // against a fixed day.
        RuleFor(x => x.JahrDesFotos)
            .Must(NichtInZukunft).WithMessage(Resources.validation_nicht_in_der_Zukunft);
        // A missing photo year is only a warning when no picture data exists, and the
        // PictureRequiredConfirmed flag lets the user acknowledge it.
        RuleFor(x => x.JahrDesFotos)
            .NotNull().WithMessage(Resources.validation_Hinweis_auf_Foto)
            .WithState(x => ValidationInfo.Warning(x.PictureRequiredConfirmed))
            .When(x => x.LichtbildDaten == null);
        // Once picture data is present, the year becomes a plain required error with no warning
        // state.
        RuleFor(x => x.JahrDesFotos).NotNull()
            .When(x => x.LichtbildDaten != null);

        //Personalien Familienstand = (12)
        // Irgendetwas aus dem Familienstand muss ausgewählt sein
        RuleFor(x => x.FamilienstandLedig).NotNull();
        // Each marital-status flag is a nullable bool, so NotNull demands an explicit answer per
        // flag; whether any is true is checked separately below.
        RuleFor(x => x.FamilienstandVerheiratet).NotNull();
        RuleFor(x => x.FamilienstandGetrennt).NotNull();
        RuleFor(x => x.FamilienstandGeschieden).NotNull();
        RuleFor(x => x.FamilienstandVerwitwet).NotNull();
        RuleFor(x => x.FamilienstandLebenspartnerschaft).NotNull();
        RuleFor(x => x.FamilienstandGemeinschaft).NotNull();
        RuleFor(x => x.FamilienstandLebenspartnerVerstorben).NotNull();
        // The bound value of FamilienstandGueltig is ignored; FamilienstandValid recomputes it
        // from the individual flags and stores the outcome.
        RuleFor(x => x.FamilienstandGueltig).Must(FamilienstandValid).WithMessage(Resources.validation_Familienstand_fehlt);

        //Personalien Name = (13)
        RuleFor(x => x.Name).NotEmpty().Length(1, 50).WithMessage(Resources.validation_max_Laenge);
        // Passes when the "no earlier names" flag is set or the list has at least one entry.
        RuleFor(x => x.FruehereNamen).Must(KeineOderFruehereNamen)
            .WithMessage(Resources.validation_keine_oder_Daten);
        // NameKind - Es darf max. 1 Geburtsname vorhanden sein.
        RuleFor(x => x.FruehereNamen).Must(MaxOneNameKindIsBorn).WithMessage(Resources.validation_ein_Geburtsname);
        // Length and NotEmpty are separate rules, so an empty Rufname reports only the NotEmpty
        // error.
        RuleFor(x => x.Rufname).Length(0, 50).WithMessage(Resources.validation_max_Laenge);
        RuleFor(x => x.Rufname).NotEmpty();

        //Personalien Vorname = (14)
        RuleFor(x => x.WeitereVornamen).Must(KeineOderWeitereVornamen)
            .WithMessage(Resources.validation_keine_oder_Daten);
        RuleFor(x => x.FruehereVornamen).Must(KeineOderFruehereVornamen)
            .WithMessage(Resources.validation_keine_oder_Daten);

        // The chain reports both-empty, mismatch with the birthday decoded from the person ID, and
        // an age outside 15 to 100 years measured from the model's Today.
        RuleFor(x => x.GeburtsDatum)
            .Must(OneOfBirthdayOrPersonIdNotEmpty).WithMessage(Resources.validation_Geburtsdatum_und_PK_leer)
            .Must(SameAsPkz).WithMessage(Resources.validation_Geburtsdatum_ungleich_PK)
            .MinAge(x => x.Today, 15)
            .MaxAge(x => x.Today, 100);

        // Required only for births before 1970-01-01 and after today minus 100 years; a birth date
        // in the 1960s needs it, one in the 1980s does not. This bound uses DateTime.Today rather
        // than the model's Today.
        RuleFor(x => x.WohnhaftInDDR).NotNull()
            .When(x => x.GeburtsDatum.HasValue
                       && x.GeburtsDatum.Value < new Date(1970, 1, 1)
                       && x.GeburtsDatum.Value > new Date(DateTime.Today.AddYears(-100)));

        // Person ID text is at most 14 characters; the other checks rely on the parsed
        // GeburtsdatumOderPersonenKennfiffer rather than the raw text.
        RuleFor(x => x.GeburtsDatumPKText)
            .Length(0, 14).WithMessage(Resources.validation_max_Laenge)
            .Must(OneOfPersonIdOrBirthdayNotEmpty).WithMessage(Resources.validation_PK_und_Geburtsdatum_leer)
            .Must(ValidPersonId).WithMessage(Resources.validation_ungueltige_Personenkennziffer)
            .Must(AtLeast15).WithMessage(Resources.validation_mindestens_15);

        // Kept as its own rule so this error appears even when an earlier rule in the chain above
        // fails.
        RuleFor(x => x.GeburtsDatumPKText).Must(NotSamePersonIdAsMbP)
            .WithMessage(Resources.validation_BpPK_gleich_MbP_PK);

        // Length(8) means exactly eight characters, applied only when a value was entered.
        RuleFor(x => x.PersonalNummer).Length(8)
            .WithMessage(Resources.exact_digit_length_error)
            .When(x => !string.IsNullOrEmpty(x.PersonalNummer));

        //Personalien Gebursort = (17)
        RuleFor(x => x.Geburtsort).NotEmpty().Length(1, 50).WithMessage(Resources.validation_max_Laenge);
        // The master-data city lookup runs only for a German or DDR birth state, and a city
        // outside the list can be confirmed away as a warning.
        RuleFor(x => x.Geburtsort)
            .Must(city => MasterDataUtils.IsExactCity(city))
            .When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat))
            .WithState(x => ValidationInfo.Warning(x.CityNotFromListConfirmed))
            .WithMessage(Resources.validation_Ort_nicht_aus_Liste);

        //Personalien Geburtskreis = (18)
        When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat), () =>
        {
            // District is required only for a German or DDR birth state; the length limit below
            // applies regardless.
            RuleFor(x => x.Geburtskreis).NotEmpty();
        });
        RuleFor(x => x.Geburtskreis).Length(0, 50).WithMessage(Resources.validation_max_Laenge);

        //Personalien Geburtsbundesland = (19)
        When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat), () =>
        {
            // Federal state is likewise required only for a German or DDR birth state.
            RuleFor(x => x.Geburtsbundesland).NotEmpty();
        });

        //Personalien    Geburtsstaat = (20)
        RuleFor(x => x.Geburtsstaat)
            .Must((x, value, context) => StateIsNotEmpty(x, value, context))
            .WithMessage(
                Resources.notempty_error);
        // Free-text birth state, used by StateIsNotEmpty when no master-data state is chosen.
        RuleFor(x => x.GeburtsstaatText).Length(0, 50).WithMessage(Resources.validation_max_Laenge);
        // A null list fails AtLeastOneState but passes AtLeastOneNationality, while an empty list
        // fails both.
        RuleFor(x => x.Staatsangehoerigkeiten)
            .Must(items => AtLeastOneState(items)).WithMessage(Resources.validation_mindestens_eine_Staatsanghoerigkeit)
            .Must(items => AtLeastOneNationality(items)).WithMessage(Resources.notempty_error);

        // Uses a warning with a null confirmation flag, so no model property records its
        // acknowledgement.
        RuleFor(x => x.Staatsangehoerigkeiten)
            .Must((x, items, context) => NoOtherThanBirthState(x, items, context)).WithMessage(Resources.validation_Anmerkung_abweichende_Nationalitaet)
            .WithState(x => ValidationInfo.Warning(null, Resources.validation_Anmerkung_abweichende_Nationalitaet));
        RuleFor(x => x.FruehereStaatsangehoerigkeiten).Must(KeineOderFruehereStaatsangehoerigkeiten)
            .WithMessage(Resources.validation_keine_oder_Daten);

        // The checked value is ignored; the result comes from the model's
        // NoNationalityEqualsBirthState, confirmable through
        // NationalityDiffersFromBirthStateConfirmed.
        RuleFor(x => x.StaatsangehoerigkeitenGueltig)
            .Must((x, value, context) => NotDifferFromBirthState(x, value, context))
            .WithMessage(Resources.validation_abweichende_Nationalitaet)
            .WithState(x => ValidationInfo.Warning(x.NationalityDiffersFromBirthStateConfirmed));

        //Personalien Geschlecht = (21)
        //missing value dec states this was never selected
        RuleFor(x => x.Geschlecht).NotEqual(Sex.Undefined).WithMessage(Resources.validation_EnumWert_fehlt);

        //Personalien Kinder unter 18 Jahren = (22)
        RuleFor(x => x.AnzahlKinder).NotEmpty().LessThanOrEqualTo(x => 99).GreaterThanOrEqualTo(x => 0);

        //Personalien Beruf = (23)
        RuleFor(x => x.Beruf).NotEmpty().Length(0, 64).WithMessage(Resources.validation_max_Laenge);

        //Personalien Dienstgrad = (24)
        RuleFor(x => x.Dienstgrad).NotEmpty()
            .When(x => x.IstSoldatOderBeamter);
        // Length applies whether or not the person is a soldier or official.
        RuleFor(x => x.Dienstgrad).Length(0, 100).WithMessage(Resources.validation_max_Laenge);

        // Personalien Arbeitgeber = (25)
        RuleFor(x => x.Arbeitgeber).NotEmpty()
            .When(x => !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase));
        // Employer length is checked even when the occupation is "keiner".
        RuleFor(x => x.Arbeitgeber)
            .Length(0, 114).WithMessage(Resources.validation_max_Laenge);

        // Employer country is skipped when the occupation equals "keiner", compared
        // case-insensitively under the current culture.
        When(x => !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase), () =>
        {
            RuleFor(x => x.ArbeitgeberLand)
                .Must((x, value, context) => JobCountryIsNotEmpty(x, value, context)).WithMessage(Resources.notempty_error);
        });

        // Free-text country, the fallback checked by JobCountryIsNotEmpty.
        RuleFor(x => x.ArbeitgeberLandText).Length(0, 50).WithMessage(Resources.validation_max_Laenge);

        // Phone and email each become required only when the other is empty, so supplying either
        // one satisfies both rules.
        RuleFor(x => x.ArbeitgeberTelefon).NotEmpty()
            .When(x => !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase) &&
                       string.IsNullOrEmpty(x.ArbeitgeberEmail));
        // Length limits on phone and email apply even when the occupation is "keiner".
        RuleFor(x => x.ArbeitgeberTelefon).Length(0, 90).WithMessage(Resources.validation_max_Laenge);

        RuleFor(x => x.ArbeitgeberEmail).NotEmpty()
            .When(x => !string.Equals(x.Beruf, "keiner", StringComparison.CurrentCultureIgnoreCase) &&
                       string.IsNullOrEmpty(x.ArbeitgeberTelefon));
        RuleFor(x => x.ArbeitgeberEmail).Length(0, 90).WithMessage(Resources.validation_max_Laenge);
    }
    #endregion

    #region Public methods
    /// <summary>Validates using all rules in the specified validator for the <paramref name="context"/> specified</summary>
    /// <param name="context">The validation context.</param>
    public override ValidationResult Validate(ValidationContext<PersonalienUe1Model> context)
    {
        // Rules read many properties of the instance, and some predicates write back to it, so
        // validation holds the instance's Lock for the whole run.
        lock (context.InstanceToValidate.Lock)
        {
            return base.Validate(context);
        }
    }

    /// <summary>Validates using all rules in the specified validator for the <paramref name="context"/> specified</summary>
    /// <param name="context">The validation context.</param>
    public override ValidationResult ValidateEx(ValidationContext<PersonalienUe1Model> context)
    {
        // Takes the same lock and also delegates to base.Validate.
        lock (context.InstanceToValidate.Lock)
        {
            return base.Validate(context);
        }
    }
    #endregion
    #region Private methods

    /// <summary>
    /// Uses GetValueOrDefault so an unanswered flag counts as unchecked; with every counted flag
    /// false or null the result is false.
    /// </summary>
    private bool FamilienstandValid(PersonalienUe1Model instance, bool? value)
    {
        Boolean anyFamilienstandChecked = instance.FamilienstandGetrennt.GetValueOrDefault(false) ||
                                          instance.FamilienstandLedig.GetValueOrDefault(false) ||
                                          instance.FamilienstandVerheiratet.GetValueOrDefault(false) ||
                                          instance.FamilienstandVerwitwet.GetValueOrDefault(false) ||
                                          instance.FamilienstandGeschieden.GetValueOrDefault(false) ||
                                          instance.FamilienstandLebenspartnerschaft.GetValueOrDefault(false) ||
                                          instance.FamilienstandLebenspartnerVerstorben.GetValueOrDefault(false);

        if (!anyFamilienstandChecked)
        {
            instance.FamilienstandGueltig = false;
            return false;
        }

        instance.FamilienstandGueltig = true;
        return true;
    }

    private bool SameAsPkz(PersonalienUe1Model instance, Date? value)
    {
        // Compares only when the person ID parsed and a date was entered; otherwise it passes and
        // leaves emptiness to OneOfBirthdayOrPersonIdNotEmpty.
        if (instance.GeburtsdatumOderPersonenKennfiffer.IsValid && value.HasValue)
            return value.Value.Equals(instance.GeburtsdatumOderPersonenKennfiffer.BirthDay);
        return true;
    }

    private bool OneOfBirthdayOrPersonIdNotEmpty(PersonalienUe1Model instance, Date? value)
    {
        // Mirrors OneOfPersonIdOrBirthdayNotEmpty, so when both fields are empty each field shows
        // its own error.
        return !string.IsNullOrEmpty(instance.GeburtsDatumPKText) || value.HasValue;
    }

    private bool OneOfPersonIdOrBirthdayNotEmpty(PersonalienUe1Model instance, string value)
    {
        return !string.IsNullOrEmpty(value) || instance.GeburtsDatum.HasValue;
    }

    private bool NotSamePersonIdAsMbP(PersonalienUe1Model instance, string value)
    {
            // An empty ID passes; the partner lookup happens only when there is something to
            // compare.
            if (string.IsNullOrEmpty(value) == false)
        {
            // Fetches the partner's personal data from the enclosing document through its security
            // declaration, yielding null when that path is absent.
            IPersonalienbPmbPCommonModel p = DocumentModel.GetDocumentProperty<IPersonalienLebenspartnerModel>(instance,
                d => d.Ue1Sicherheitserklaerung?.LebensPartnerPersonalien, null);
            if (p != null)
            {
                // A partner without an ID cannot collide, so the comparison is skipped.
                if (string.IsNullOrEmpty(p.GeburtsDatumPKText) == false)
                {
                    // Equal IDs, ignoring case, fail; for example "AB" and "ab" count as the same.
                    if (value.Equals(p.GeburtsDatumPKText, StringComparison.OrdinalIgnoreCase))
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Lists of zero or one entry pass without counting; a list holding two Born entries yields a
    /// count of 2 and fails.
    /// </summary>
    private bool MaxOneNameKindIsBorn(List<FruehererNameItem> items)
    {
        var ok = true;
        if (items != null && items.Count > 1)
        {
            var countIsBorn = 0;
            foreach (var item in items)
                if (item.Namensart == NameKind.Born)
                    countIsBorn++;

            if (countIsBorn > 1)
                ok = false;
        }

        return ok;
    }

    private bool KeineOderWeitereVornamen(PersonalienUe1Model instance, object value)
    {
        // Passes if the "none" flag is set or the list holds an entry; a null list with an unset
        // flag fails.
        return instance.KeineWeiterenVornamen.GetValueOrDefault(false) || (instance.WeitereVornamen != null &&
                                                                           instance.WeitereVornamen.Count > 0);
    }

    private bool KeineOderFruehereNamen(PersonalienUe1Model instance, object value)
    {
        return instance.KeineFruehereNamen.GetValueOrDefault(false) || (instance.FruehereNamen != null &&
                                                                        instance.FruehereNamen.Count > 0);
    }

    private bool KeineOderFruehereVornamen(PersonalienUe1Model instance, object value)
    {
        return instance.KeineFruehereVornamen.GetValueOrDefault(false) || (instance.FruehereVornamen != null &&
                                                                           instance.FruehereVornamen.Count > 0);
    }

    private bool ValidPersonId(PersonalienUe1Model instance, string value, ValidationContext<PersonalienUe1Model> context)
    {
        // Empty text passes, since emptiness is checked elsewhere; otherwise validity comes from
        // the parsed person ID, not from the text itself.
        return string.IsNullOrEmpty(value) || instance.GeburtsdatumOderPersonenKennfiffer.IsValid;
    }

    private bool AtLeast15(PersonalienUe1Model instance, string value, ValidationContext<PersonalienUe1Model> context)
    {
        // Runs only when text exists and parsed, so an invalid ID reports through ValidPersonId
        // alone.
        if (string.IsNullOrEmpty(value) == false && instance.GeburtsdatumOderPersonenKennfiffer.IsValid)
        {
            var t = instance.GeburtsdatumOderPersonenKennfiffer.BirthDay;

            if (t.HasValue)
            {
                // If Today is 10 June of year Y, the limit is 10 June of Y-15; a decoded birthday
                // after that fails.
                var limitDate = instance.Today.AddYears(-15);

                if (t.Value > limitDate)
                    return false;
            }
        }

        return true;
    }

    private bool AtLeastOneState(List<NationalityItem> items)
    {
        var result = false;

        // Stops at the first item with status Currently; null or no current entry gives false.
        if (items != null)
            foreach (var item in items)
                if (item.Status == NationalityStatus.Currently)
                {
                    result = true;
                    break;
                }

        return result;
    }
    private bool StateIsNotEmpty(PersonalienUe1Model instance, MDState value, ValidationContext<PersonalienUe1Model> context)
    {
        // Either a master-data state or free text satisfies the rule.
        return value != null || string.IsNullOrEmpty(instance.GeburtsstaatText) == false;
    }
    private bool JobCountryIsNotEmpty(PersonalienUe1Model instance, MDState value, ValidationContext<PersonalienUe1Model> context)
    {
        // Same either-or check for the employer's country.
        return value != null || string.IsNullOrEmpty(instance.ArbeitgeberLandText) == false;
    }

    private bool AtLeastOneNationality(List<NationalityItem> items)
    {
        // Only an existing empty list fails; null passes here because AtLeastOneState already
        // reports it.
        var result = true;

        if (items != null)
            if (items.Count == 0)
                result = false;

        return result;
    }

    private bool NotDifferFromBirthState(PersonalienUe1Model instance, bool? value, ValidationContext<PersonalienUe1Model> context)
    {
        // Reads a flag derived by the model; the passed value is unused.
        return instance.NoNationalityEqualsBirthState == false;
    }

    private bool NoOtherThanBirthState(PersonalienUe1Model instance, List<NationalityItem> value, ValidationContext<PersonalienUe1Model> context)
    {
        // Also relies on a derived model flag, backing the warning rule on Staatsangehoerigkeiten.
        return instance.AtLeastOneNationalityIsNotBirthState == false;
    }

    private bool KeineOderFruehereStaatsangehoerigkeiten(PersonalienUe1Model instance, object value)
    {
        // Same flag-or-list pattern as the name checks, for earlier nationalities.
        return instance.KeineFrueherenStaatsangehoerigkeiten.GetValueOrDefault(false) || (instance.FruehereStaatsangehoerigkeiten != null &&
                                                                                          instance.FruehereStaatsangehoerigkeiten.Count > 0);
    }

    private bool NachGeburtstag(PersonalienUe1Model instance, int? value)
	{
        // Only the year of birth matters: a photo year equal to the birth year passes, an earlier
        // one fails, and a missing value on either side passes.
        if (value != null && instance.GeburtsDatum != null && value < instance.GeburtsDatum.Value.Year)
        {
            return false;
        }

        return true;
    }

    private bool NichtInZukunft(PersonalienUe1Model instance, int? value)
    {
        if (value != null)
        {
            // The current year comes from the model's Today; a later year fails, and the same year
            // passes.
            var currentYear = instance.Today.Year;

            if (value > currentYear) // Zukunft?
            {
                return false;
            }
        }

        return true;
    }

    #endregion
}
