/*
 * Validates a WeiterePersonModel with FluentValidation rules and is exported through MEF with
 * metadata naming the model and validator types. The constructor registers all rules once. Most
 * rules are skipped when Unbekannt is true, and a null Unbekannt counts as false. Some limits
 * depend on IstGeschwister or on whether the parent model implements IGeschwisterModel. Several
 * rules call the private predicates below through Must, and the Validate override runs the rules
 * while holding the instance's Lock object.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.Validation.Utils;
using FluentValidation;
using FluentValidation.Validators;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Else.Validation.Validators
{
    using Properties = Else.ResourceLib.Properties;

    /// <summary>
    /// The ModelType and ValidatorType metadata let a MEF container pick this validator for
    /// WeiterePersonModel instances from all exported IValidator parts.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(WeiterePersonModel))]
    [ExportMetadata("ValidatorType", typeof(WeiterePersonModelValidator))]
    public class WeiterePersonModelValidator : FluentAbstractValidatorEx<WeiterePersonModel>
    {
        /// <summary>
        /// Rules on the same property accumulate, so two Length rules with complementary When
        /// conditions behave like one limit that changes with the context.
        /// </summary>
        public WeiterePersonModelValidator() : base()
        {
            #region Beziehung

            // Beziehung is required unless the person is marked unknown; the length rules below
            // still apply when Unbekannt is true.
            this.RuleFor(_ => _.Beziehung)
                .NotEmpty()
                .When(x => !x.Unbekannt.GetValueOrDefault());
            // Exactly one of this rule and the next fires for any instance, because their When
            // conditions negate each other. For example, a 40-character Beziehung fails here when
            // the parent is not an IGeschwisterModel, but passes the 50 limit below when it is.
            this.RuleFor(_ => _.Beziehung)
                .Length(0, 30)
                .When(x => !IstMADGeschister(x))
                .WithMessage(Properties.Resources.validation_max_Laenge);
            this.RuleFor(_ => _.Beziehung)
                .Length(0, 50)
                .When(x => IstMADGeschister(x))
                .WithMessage(Properties.Resources.validation_max_Laenge);

            #endregion

            #region Wohnsitz

            // Wohnsitz is only length-checked in the sibling-parent context; otherwise it has no
            // rule at all.
            this.RuleFor(_ => _.Wohnsitz)
                .Length(0, 180)
                .WithMessage(Properties.Resources.validation_max_Laenge)
                .When(x => IstMADGeschister(x));

            #endregion

            #region Nachname

            // The length limit applies even when Unbekannt is true. FluentValidation's Length
            // validator lets null through, so a missing name only fails the NotEmpty rule below.
            this.RuleFor(_ => _.Name)
                .Length(0, 50)
                .WithMessage(Properties.Resources.validation_max_Laenge);

            this.RuleFor(_ => _.Name)
                .NotEmpty()
                .When(x => !x.Unbekannt.GetValueOrDefault());

            #endregion

            #region FruehereNamen

            // KeineOderFruehereNamen ignores the property value and reads the flag and list from
            // the instance itself.
            this.RuleFor(_ => _.FruehereNamen)
              .Must(KeineOderFruehereNamen)
              .WithMessage(Properties.Resources.validation_keine_oder_Daten)
              .When(x => !x.Unbekannt.GetValueOrDefault());


            // MaxOneNameKindIsBorn allows at most one earlier name whose kind is Born.
            this.RuleFor(_ => _.FruehereNamen)
            .Must(MaxOneNameKindIsBorn)
            .WithMessage(Properties.Resources.validation_ein_Geburtsname)
            .When(x => !x.Unbekannt.GetValueOrDefault());

            #endregion

            #region Rufname

            // Rufname length is only limited for known persons, unlike Name, which is limited
            // unconditionally.
            this.RuleFor(_ => _.Rufname)
                .Length(0, 26)
                .When(x => !x.Unbekannt.GetValueOrDefault())
                .WithMessage(Properties.Resources.validation_max_Laenge);

            this.RuleFor(_ => _.Rufname)
                .NotEmpty()
                .When(x => !x.Unbekannt.GetValueOrDefault());

            #endregion

            #region WeitereVornamen

            // Entweder KeineWeiterenVornamen gesetzt oder WeitereVornamen enthaelt mindestens ein Item
            this.RuleFor(_ => _.WeitereVornamen)
            .Must(KeineOderWeitereVornamen)
            .WithMessage(Properties.Resources.validation_keine_oder_Daten)
            .When(x => !x.Unbekannt.GetValueOrDefault());

            #endregion

            #region Geburtsdatum

            // Geburtsdatum must be set
            // Geburtsdatum must be at least 14 years old
            this.RuleFor(_ => _.GeburtsDatum)
                .NotNull()
                .Must(AtLeast14)
                .WithMessage(Properties.Resources.validation_mindestens_14)
                .When(x => !x.IstGeschwister);

            // Geburtsdatum must be no future date
            this.RuleFor(_ => _.GeburtsDatum)
                .NotNull()
                .NichtInDerZukunft()
                .When(x => x.IstGeschwister && !x.Unbekannt.GetValueOrDefault());

            #endregion

            #region Geburtsort

            // Geburtsort presence is tied to Unbekannt, while the length rule after it always
            // applies.
            this.RuleFor(_ => _.Geburtsort)
                .NotEmpty()
                .When(x => !x.Unbekannt.GetValueOrDefault());


            this.RuleFor(_ => _.Geburtsort).Length(0, 50)
                .WithMessage(Properties.Resources.validation_max_Laenge);

            #region Geburtsort, CityNotFromListConfirmation

            // This check runs even for unknown persons, as long as the birth state counts as
            // Germany or DDR per MDState. The attached state carries the CityNotFromListConfirmed
            // flag, so the consumer can treat a city outside the master list as a confirmable
            // warning.
            this.RuleFor(_ => _.Geburtsort)
                    .Must(city => MasterDataUtils.IsExactCity(city))
                    .When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat))
                    .WithState(x => ValidationInfo.Warning(x.CityNotFromListConfirmed, null, false)) // We only want to send warning and confirm that info, hence this callback is needed here
                    .WithMessage(Properties.Resources.validation_Ort_nicht_aus_Liste);

            #endregion

            #endregion

            #region Geburtsort in Germany/DDR

            // Geburtskreis must be set for cities inside Germany or the DDR
            this.RuleFor(_ => _.Geburtskreis)
            .NotEmpty()
            .When(x => !x.Unbekannt.GetValueOrDefault()
            && MDState.IstDeutschlandOderDDR(x.Geburtsstaat));

            // Geburtskreis length is limited regardless of the birth state or Unbekannt.
            this.RuleFor(_ => _.Geburtskreis).Length(0, 50)
                .WithMessage(Properties.Resources.validation_max_Laenge);

            #endregion

            #region Geburtsort

            // StateIsNotEmpty accepts either a master-data state or free text in GeburtsstaatText,
            // so a state missing from the list can still be entered.
            this.RuleFor(_ => _.Geburtsstaat).Must(StateIsNotEmpty)
                .WithMessage(Properties.Resources.notempty_error)
                .When(x => !x.Unbekannt.GetValueOrDefault());

            // The free-text state has its own limit, independent of whether Geburtsstaat is set.
            this.RuleFor(_ => _.GeburtsstaatText).Length(0, 50)
                .WithMessage(Properties.Resources.validation_max_Laenge);

            // Geburtsbundesland muss gesetzt sein wenn Geburtsort in Deutschland oder in der DDR
            this.RuleFor(_ => _.Geburtsbundesland)
            .NotEmpty()
            .When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat)
            && !x.Unbekannt.GetValueOrDefault());

            #endregion

            #region Staatsangehoerigkeiten

            // Staatsangehoerigkeiten if set only then must contain at least one item
            this.RuleFor(_ => _.Staatsangehoerigkeiten)
            .Must(AtLeastOneNationality)
            .WithMessage(Properties.Resources.notempty_error)
            .When(x => !x.Unbekannt.GetValueOrDefault());

            // Siblings also need at least one nationality whose status is Currently. A null list
            // passes the previous rule but fails this one.
            this.RuleFor(_ => _.Staatsangehoerigkeiten)
            .Must(AtLeastOneState)
            .WithMessage(Properties.Resources.validation_mindestens_eine_Staatsanghoerigkeit)
            .When(x => !x.Unbekannt.GetValueOrDefault() && x.IstGeschwister);

            #endregion

            #region Geschlecht

            // The Geschlecht rule is registered inside the When block, so it only applies to
            // persons who are not siblings. Sex.Undefined produces a warning tied to the
            // NoSexSelectedConfirmed flag rather than a plain error.
            this.When(x => !x.IstGeschwister, () =>
                {
                    this.RuleFor(x => x.Geschlecht)
                        .NotEqual(Sex.Undefined).WithState(x => ValidationInfo.Warning(x.NoSexSelectedConfirmed, null, false)) // We only want to send warning and confirm that info, hence this callback is needed here
                        .WithMessage(Properties.Resources.validation_Keine_Geschlechtsangabe);
                });

            #endregion

        }

        /// <summary>
        /// Holds the instance's Lock object for the whole validation, so validation is serialized
        /// with any other code that locks the same object. C# locks are reentrant on the same
        /// thread.
        /// </summary>
        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<WeiterePersonModel> context)
        {
            // A null Lock makes the lock statement throw ArgumentNullException before any rule
            // runs.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// ValidateEx runs the same rules as Validate without taking the instance lock.
        /// </summary>
        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<WeiterePersonModel> context)
        {
            return base.Validate(context);
        }

        #region conditional functional validators

        /// <summary>
        /// Null lists and lists with zero or one item pass immediately. Otherwise it counts items
        /// whose kind is Born. For example, three items with two Born fail, and three items with
        /// one Born pass.
        /// </summary>
        private Boolean MaxOneNameKindIsBorn(List<FruehererNameItem> items)
        {
            Boolean hasValid = true;
            if (items != null && items.Count > 1)
            {
                Int32 cnt = 0;
                foreach (var item in items)
                {
                    if (item.Namensart == NameKind.Born)
                    {
                        cnt += 1;
                    }
                }

                if (cnt > 1)
                {
                    hasValid = false;
                }
            }

            return hasValid;
        }

        /// <summary>
        /// The value argument is not used; the result comes from the instance. It passes if
        /// KeineWeiterenVornamen is true or the list has at least one item, so a null flag with an
        /// empty list fails.
        /// </summary>
        private Boolean KeineOderWeitereVornamen(WeiterePersonModel instance, Object value)
        {
            return instance.KeineWeiterenVornamen.GetValueOrDefault() || (instance.WeitereVornamen != null && instance.WeitereVornamen.Count > 0);
        }

        private Boolean KeineOderFruehereNamen(WeiterePersonModel instance, Object value)
        {
            return instance.KeineFruehereNamen.GetValueOrDefault() || (instance.FruehereNamen != null && instance.FruehereNamen.Count > 0);
        }

        /// <summary>
        ///     Validate the GeburtsstaatText to not be null when Geburtsstaat is null.
        /// </summary>
        private Boolean StateIsNotEmpty(WeiterePersonModel instance, MDState value, ValidationContext<WeiterePersonModel> context)
        {
            // For example, a null Geburtsstaat with GeburtsstaatText set passes, while both null
            // or empty fails.
            return (value != null || !string.IsNullOrEmpty(instance.GeburtsstaatText));
        }

        /// <summary>
        /// Passes unless the birth state has a non-empty key and some nationality with a non-null
        /// value has a different key. For example, with birth state key A, nationalities A and B
        /// fail. Items whose Nationality is null are skipped.
        /// </summary>
        private Boolean NotDifferFromBirthState(WeiterePersonModel instance, List<NationalityItem> value, ValidationContext<WeiterePersonModel> context)
        {
            Boolean hasValidNationality = true;
            if (instance.Geburtsstaat != null && !string.IsNullOrEmpty(instance.Geburtsstaat.Key) && value != null && value.Count > 0)
            {
                foreach (NationalityItem item in value)
                {
                    if (item.Nationality != null && !instance.Geburtsstaat.Key.Equals(item.Nationality.Key))
                    {
                        hasValidNationality = false;
                    }
                }
            }

            return hasValidNationality;
        }

        /// <summary>
        /// Any nationality that MDState.IstDefaultOderDeutschlandOderDDR rejects makes the result
        /// false. A null or empty list passes.
        /// </summary>
        private Boolean NoOtherThanGerman(WeiterePersonModel instance, List<NationalityItem> value, ValidationContext<WeiterePersonModel> context)
        {
            Boolean hasValidNationality = true;
            if (value != null && value.Count > 0)
            {
                foreach (NationalityItem item in value)
                {
                    if (!MDState.IstDefaultOderDeutschlandOderDDR(item.Nationality))
                    {
                        hasValidNationality = false;
                    }
                }
            }

            return hasValidNationality;
        }


        /// <summary>
        /// check if a Geschwister is a MAD
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private bool IstMADGeschister(WeiterePersonModel x)
        {
            // The is check alone returns false for a null ParentModel, and a null model also
            // returns false, so the 30-character Beziehung limit is the default.
            return x != null && x.ParentModel != null && x.ParentModel is IGeschwisterModel;
        }

        #endregion

        #region nested validators

        /// <summary>
        /// Runs this validator restricted to Name and then to FruehereNamen, and returns false on
        /// the first failure. It then checks each earlier name with a fresh
        /// FruehererNameItemValidator, which also stops at the first invalid item.
        /// </summary>
        private Boolean HasValidAlleNamen(WeiterePersonModel instance, String value, ValidationContext<WeiterePersonModel> context)
        {
            var v0 = this.Validate(instance, v => v.IncludeProperties(x => x.Name));
            if (!v0.IsValid)
            {
                return false;
            }

            var v1 = this.Validate(instance, v => v.IncludeProperties(x => x.FruehereNamen));
            if (!v1.IsValid)
            {
                return false;
            }

            // Validate each property manually because no other one-liner can do this
            if (instance.FruehereNamen != null)
            {
                var validator = new FruehererNameItemValidator();
                foreach (var item in instance.FruehereNamen)
                {
                    var valResult = validator.Validate(item);
                    if (!valResult.IsValid)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same pattern as HasValidAlleNamen, but for WeitereVornamen, checking each item with
        /// VornameItemValidator.
        /// </summary>
        private Boolean HasValidAlleVornamen(WeiterePersonModel instance, String value, ValidationContext<WeiterePersonModel> context)
        {
            var v0 = this.Validate(instance, v => v.IncludeProperties(x => x.WeitereVornamen));
            if (!v0.IsValid)
            {
                return false;
            }

            // Validate each property manually because no other one-liner can do this
            if (instance.WeitereVornamen != null)
            {
                var validator = new VornameItemValidator();
                foreach (var item in instance.WeitereVornamen)
                {
                    var valResult = validator.Validate(item);
                    if (!valResult.IsValid)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validates the five birthplace properties one at a time in a fixed order and stops at the
        /// first result that MasterDataUtils.IsError flags. It uses that check instead of IsValid,
        /// so only what IsError reports makes this fail.
        /// </summary>
        private Boolean HasValidGeborenIn(WeiterePersonModel instance, String value, ValidationContext<WeiterePersonModel> context)
        {
            var v0 = this.Validate(instance, v => v.IncludeProperties(x => x.Geburtsort));
            if (MasterDataUtils.IsError(v0))
            {
                return false;
            }

            var v1 = this.Validate(instance, v => v.IncludeProperties(x => x.Geburtskreis));
            if (MasterDataUtils.IsError(v1))
            {
                return false;
            }

            var v2 = this.Validate(instance, v => v.IncludeProperties(x => x.Geburtsbundesland));
            if (MasterDataUtils.IsError(v2))
            {
                return false;
            }

            var v3 = this.Validate(instance, v => v.IncludeProperties(x => x.Geburtsstaat));
            if (MasterDataUtils.IsError(v3))
            {
                return false;
            }

            var v4 = this.Validate(instance, v => v.IncludeProperties(x => x.GeburtsstaatText));
            return !MasterDataUtils.IsError(v4);
        }

        #endregion

        /// <summary>
        /// A null date passes here, because the NotNull rule before it reports that case.
        /// </summary>
        private Boolean AtLeast14(WeiterePersonModel instance, Date? value, ValidationContext<WeiterePersonModel> context)
        {
            if (value.HasValue)
            {
                // The reference day comes from the document via DocumentModel.GetDocumentHeute,
                // not from the system clock, so the result depends on the document's date.
                var heute = DocumentModel.GetDocumentHeute(instance);
                var minimum = heute.AddYears(-14);

                // A birth date exactly 14 years before heute equals minimum and passes, while a
                // birth date one day later is greater and fails.
                if (value > minimum)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Null and empty lists return false. The loop stops at the first item whose status is
        /// Currently, and other statuses do not count.
        /// </summary>
        private Boolean AtLeastOneState(List<NationalityItem> items)
        {
            //Wenn Beziehungsart GESCHWISTER -> mind. 1 Staatsangehörigkeit
            var answer = false;
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item.Status == NationalityStatus.Currently)
                    {
                        answer = true;
                        break;
                    }
                }
            }

            return answer;
        }

        /// <summary>
        /// Only a non-null empty list fails; a null list passes, so this rule alone does not
        /// require the property to be set.
        /// </summary>
        private Boolean AtLeastOneNationality(List<NationalityItem> items)
        {
            Boolean hasValidNationality = true;
            if (items != null && items.Count == 0)
            {
                hasValidNationality = false;
            }

            return hasValidNationality;
        }
    }
}
