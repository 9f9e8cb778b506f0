/*
 * Checks a child record with FluentValidation rules that are all registered in the constructor.
 * Most rules only run when Unbekannt is not true, and a null Unbekannt counts as false. The class
 * is exported through MEF as an IValidator. Both validation entry points hold the model's Lock
 * object while the base validator runs. Private predicates back the Must rules. The HasValid
 * helpers rerun this same validator, limited to single properties, and combine the results.
 */
using Else.Base.Types;

namespace Else.Validation.Validators
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using Else.Base.MasterData;
    using Else.Base.Validation;
    using Else.Model.Items;
    using Else.Model.MasterData;
    using Else.Model.Models;
    using Else.Model.Types;
    using Else.ResourceLib.Properties;
    using Else.Validation.Utils;

    using FluentValidation;
    using IValidator = FluentValidation.IValidator;

    /// <summary>
    /// The export publishes the class as a FluentValidation IValidator, with metadata that pairs
    /// the KindModel type with this validator type.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(KindModel))]
    [ExportMetadata("ValidatorType", typeof(KindModelValidator))]
    public class KindModelValidator : FluentAbstractValidatorEx<KindModel>
    {
        public KindModelValidator()
        {
            // Beziehung must be something other than Undefined, unless the record is marked
            // Unbekannt.
            RuleFor(x => x.Beziehung)
                .NotEqual(ChildRelation.Undefined)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.validation_EnumWert_fehlt);

            // WohntBeiBP must be set even when the record is marked Unbekannt, because this rule
            // has no When condition.
            RuleFor(x => x.WohntBeiBP)
                .NotNull()
            ;

            // A minimum of zero allows an empty string, and FluentValidation's length check lets
            // null pass, so only text longer than 180 characters fails.
            RuleFor(x => x.Wohnsitz)
                .Length(0, 180)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.validation_max_Laenge);

            // The length limit and the required check are separate rules so that each reports its
            // own message.
            RuleFor(x => x.Name)
                .Length(0, 50)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.Name)
                .NotEmpty()
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
            ;

            // This predicate reads the flag and the list from the whole instance, so it passes
            // either when the user said there are no earlier names or when at least one is listed.
            RuleFor(x => x.FruehereNamen)
                .Must(KeineOderFruehereNamen)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.validation_keine_oder_Daten);

            // This limits the earlier names to at most one of kind Born.
            RuleFor(x => x.FruehereNamen)
                .Must(MaxOneNameKindIsBorn)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.validation_ein_Geburtsname);

            RuleFor(x => x.Rufname)
                .Length(0, 26)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.Rufname)
                .NotEmpty()
                .When(x => !x.Unbekannt.GetValueOrDefault(false));

            RuleFor(x => x.WeitereVornamen)
                .Must(KeineOderWeitereVornamen)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.validation_keine_oder_Daten);

            // A missing birth date is only an error for a known child, but the future-date rule
            // below applies in every case.
            RuleFor(x => x.GeburtsDatum)
                .NotNull().When(x => !x.Unbekannt.GetValueOrDefault(false));
            RuleFor(x => x.GeburtsDatum).NichtInDerZukunft();

            RuleFor(x => x.Geburtsort)
                .NotEmpty()
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
            ;
            // This length limit has no Unbekannt condition, so it also applies to records marked
            // Unbekannt.
            RuleFor(x => x.Geburtsort)
                .Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge)
            ;
            // The city must match the master list only when the birth state is Germany or the DDR.
            // The rule carries a ValidationInfo.Warning built from CityNotFromListConfirmed as its
            // custom state, and it has no Unbekannt condition.
            RuleFor(x => x.Geburtsort)
                .Must(city => MasterDataUtils.IsExactCity(city))
                .When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat))
                .WithMessage(Resources.validation_Ort_nicht_aus_Liste)
                .WithState(x => ValidationInfo.Warning(x.CityNotFromListConfirmed))
            ;
            // The district is only required for births in Germany or the DDR.
            RuleFor(x => x.Geburtskreis)
                .NotEmpty()
                .When(x => !x.Unbekannt.GetValueOrDefault(false) && MDState.IstDeutschlandOderDDR(x.Geburtsstaat));
            RuleFor(x => x.Geburtskreis)
                .Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge)
            ;
            // The birth state counts as given when either the master-data object or the free-text
            // GeburtsstaatText is present.
            RuleFor(x => x.Geburtsstaat)
                .Must(StateIsNotEmpty)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.notempty_error);
            RuleFor(x => x.GeburtsstaatText)
                .Length(0, 50)
                .WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.Geburtsbundesland)
                .NotEmpty()
                .When(model => MDState.IstDeutschlandOderDDR(model.Geburtsstaat) && !model.Unbekannt.GetValueOrDefault(false))
            ;

            // These two rules overlap. A null list fails only the first rule, an empty list fails
            // both, and a list with no item whose status is Currently fails only the first.
            RuleFor(x => x.Staatsangehoerigkeiten)
                .Must(AtLeastOneState)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.validation_mindestens_eine_Staatsanghoerigkeit);
            RuleFor(x => x.Staatsangehoerigkeiten)
                .Must(AtLeastOneNationality)
                .When(x => !x.Unbekannt.GetValueOrDefault(false))
                .WithMessage(Resources.notempty_error);
        }

        /// <summary>
        /// Monitor locks are re-entrant, so validating the same instance again on the same thread
        /// while the lock is held does not block.
        /// </summary>
        public override global::FluentValidation.Results.ValidationResult Validate(ValidationContext<KindModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// This override also runs base.Validate under the same lock on the model.
        /// </summary>
        public override global::FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<KindModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Null lists and lists with fewer than two items pass without counting. For example, three
        /// items with two of kind Born give countBorn 2, so the check fails.
        /// </summary>
        private bool MaxOneNameKindIsBorn(List<FruehererNameItem> items)
        {
            // ReSharper disable once ConvertToConstant.Local
            var result = true;
            if (items != null && items.Count > 1)
            {
                var countBorn = 0;
                foreach (var fnameItem in items)
                {
                    if (fnameItem.Namensart == NameKind.Born)
                    {
                        countBorn++;
                    }
                }
                if (countBorn > 1)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// The value argument is ignored. If KeineWeiterenVornamen is null and WeitereVornamen is
        /// empty, the check returns false.
        /// </summary>
        private bool KeineOderWeitereVornamen(KindModel instance, object value)
        {
            return instance.KeineWeiterenVornamen.GetValueOrDefault(false) || (
                instance.WeitereVornamen != null && instance.WeitereVornamen.Count > 0);
        }

        /// <summary>
        /// This works like the first-names check: it passes when KeineFruehereNamen is true or
        /// FruehereNamen has at least one entry.
        /// </summary>
        private bool KeineOderFruehereNamen(KindModel instance, object value)
        {
            return instance.KeineFruehereNamen.GetValueOrDefault(false) || (
                instance.FruehereNamen != null && instance.FruehereNamen.Count > 0);
        }

        private bool StateIsNotEmpty(KindModel instance, MDState value, ValidationContext<KindModel> context)
        {
            return value != null || !string.IsNullOrEmpty(instance.GeburtsstaatText);
        }

        /// <summary>
        /// This returns false as soon as any listed nationality has a key that differs from the
        /// birth state's key. Items with a null Nationality are skipped. The check passes when the
        /// birth state or its key is missing, or when the list is null or empty.
        /// </summary>
        private bool NotDifferFromBirthState(KindModel instance, List<NationalityItem> value, ValidationContext<KindModel> context)
        {
            // ReSharper disable once ConvertToConstant.Local
            var result = true;
            if (instance.Geburtsstaat != null && !string.IsNullOrEmpty(instance.Geburtsstaat.Key)
                && value != null && value.Count > 0)
            {
                foreach (var item in value)
                {
                    if (item.Nationality != null && !instance.Geburtsstaat.Key.Equals(item.Nationality.Key))
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This fails if any item's Nationality is not accepted by
        /// IstDefaultOderDeutschlandOderDDR. A null or empty list passes.
        /// </summary>
        private bool NoOtherThanGerman(KindModel instance, List<NationalityItem> value, ValidationContext<KindModel> context)
        {
            // ReSharper disable once ConvertToConstant.Local
            var result = true;
            if (value != null && value.Count > 0)
            {
                foreach (var item in value)
                {
                    if (!MDState.IstDefaultOderDeutschlandOderDDR(item.Nationality))
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The checks run in order and return at the first failure: first the Name rules, then the
        /// FruehereNamen rules of this validator, then each earlier-name item through a new
        /// FruehererNameItemValidator.
        /// </summary>
        private bool HasValidAlleNamen(KindModel instance, string value, ValidationContext<KindModel> context)
        {
            var validatorResults = this.Validate(instance, v => v.IncludeProperties(x => x.Name));
            if (!validatorResults.IsValid)
            {
                return false;
            }
            validatorResults = this.Validate(instance, v => v.IncludeProperties(x => x.FruehereNamen));
            if (!validatorResults.IsValid)
            {
                return false;
            }
            // ReSharper disable once InvertIf
            if (instance.FruehereNamen != null)
            {
                var fruehererNameItemValidator = new FruehererNameItemValidator();
                foreach (var fnItem in instance.FruehereNamen)
                {
                    if (!fruehererNameItemValidator.Validate(fnItem).IsValid)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This runs the WeitereVornamen rules first, then checks each entry with a fresh
        /// VornameItemValidator and stops at the first invalid one. A null list skips the per-item
        /// check.
        /// </summary>
        private bool HasValidAlleVornamen(KindModel instance, string value, ValidationContext<KindModel> context)
        {
            var validatorResults = this.Validate(instance, v => v.IncludeProperties(x => x.WeitereVornamen));
            if (!validatorResults.IsValid)
            {
                return false;
            }
            // ReSharper disable once InvertIf
            if (instance.WeitereVornamen != null)
            {
                var vornameItemValidator = new VornameItemValidator();
                foreach (var fnItem in instance.WeitereVornamen)
                {
                    if (!vornameItemValidator.Validate(fnItem).IsValid)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// All five property-limited validations run, even after an earlier one fails. The result
        /// is true only when MasterDataUtils.IsError flags none of the five results.
        /// </summary>
        private bool HasValidGeborenIn(KindModel instance, string value, ValidationContext<KindModel> context)
        {
            var validatorResults1 = this.Validate(
                instance,
                v => v.IncludeProperties(x => x.Geburtsort));
            var validatorResults2 = this.Validate(
                instance,
                v => v.IncludeProperties(x => x.Geburtskreis));
            var validatorResults3 = this.Validate(
                instance,
                v => v.IncludeProperties(x => x.Geburtsbundesland)
                );
            var validatorResults4 = this.Validate(
                instance,
                v => v.IncludeProperties(x => x.Geburtsstaat)
            );
            var validatorResults5 = this.Validate(
                instance,
                v => v.IncludeProperties(x => x.GeburtsstaatText));
            return !MasterDataUtils.IsError(validatorResults1) && !MasterDataUtils.IsError(validatorResults2) && !MasterDataUtils.IsError(validatorResults3)
                && !MasterDataUtils.IsError(validatorResults4) && !MasterDataUtils.IsError(validatorResults5);
        }

        /// <summary>
        /// The reference date comes from the document via GetDocumentHeute, not from the system
        /// clock. Because the comparison is strict, a child born exactly 18 years before that date
        /// passes and one born a day later fails. A null date passes.
        /// </summary>
        private bool AtLeast18(KindModel instance, Date? value, ValidationContext<KindModel> context)
        {
            if (value.HasValue)
            {
                var lIdDocument = DocumentModel.GetDocumentHeute(instance);
                var dHeute18 = lIdDocument.AddYears(-18);
                if (value > dHeute18)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A null list or a list with no entry whose status is Currently yields false. The loop
        /// stops at the first match.
        /// </summary>
        private bool AtLeastOneState(List<NationalityItem> items)
        {
            var result = false;
            if (items != null)
            {
                foreach (var natItem in items)
                {
                    if (natItem.Status == NationalityStatus.Currently)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only an empty, non-null list fails; null is left to the rule that uses AtLeastOneState.
        /// </summary>
        private bool AtLeastOneNationality(List<NationalityItem> items)
        {
            // ReSharper disable once ConvertToConstant.Local
            var result = true;
            if (items != null && items.Count == 0)
            {
                result = false;
            }
            return result;
        }
    }
}
