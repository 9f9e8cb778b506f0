/*
 * Extension methods that attach this library's custom property validators to FluentValidation rule
 * builders. Each wraps its validator in SetValidator and returns the rule options, so calls such
 * as WithMessage or When can follow in the chain. The age and date helpers work on nullable Date
 * properties, the residence helpers on nullable YearMonth properties, and the text helpers on
 * strings.
 */
using System;
using Else.Base.Types;
using Else.Validation.Validators;
using FluentValidation;

namespace Else.Validation
{
    public static class ValidationExtensions
    {
        public static IRuleBuilderOptions<T, string> IdCardNumber<T>(this IRuleBuilder<T, string> ruleBuilder)
        {
            return ruleBuilder.SetValidator(new IdCardNumberValidator<T>());
        }

        /// <summary>
        /// The getToday delegate takes the validated object rather than reading a clock, so each
        /// object supplies its own reference date. Both age bounds are handed to a single
        /// validator.
        /// </summary>
        public static IRuleBuilderOptions<T, Date?> AgeRange<T>(this IRuleBuilder<T, Date?> ruleBuilder, Func<T, Date> getToday, int minAge, int maxAge)
        {
            return ruleBuilder.SetValidator(new AgeRangeValidator<T>(getToday, minAge, maxAge));
        }

        public static IRuleBuilderOptions<T, Date?> MaxAge<T>(this IRuleBuilder<T, Date?> ruleBuilder, Func<T, Date> getToday, int maxAge)
        {
            return ruleBuilder.SetValidator(new MaxAgeValidator<T>(getToday, maxAge));
        }

        public static IRuleBuilderOptions<T, Date?> MinAge<T>(this IRuleBuilder<T, Date?> ruleBuilder, Func<T, Date> getToday, int minAge)
        {
            return ruleBuilder.SetValidator(new MinAgeValidator<T>(getToday, minAge));
        }

        public static IRuleBuilderOptions<T, YearMonth?> WSStartNichtKleinerAlsParameter<T>(this IRuleBuilder<T, YearMonth?> ruleBuilder)
        {
            // The validator receives WohnsitzLueckenPruefer.IstLebensPartnerWohnsitz as a
            // method-group delegate. That delegate is fixed here and cannot be chosen by the
            // caller; the end-date helper below passes the same one.
            return ruleBuilder.SetValidator(new WSStartNichtKleinerAlsParameterValidator<T>(Else.Model.WohnsitzRechner.WohnsitzLueckenPruefer.IstLebensPartnerWohnsitz));
        }

        public static IRuleBuilderOptions<T, YearMonth?> WSEndeNichtKleinerAlsParameter<T>(this IRuleBuilder<T, YearMonth?> ruleBuilder)
        {
            return ruleBuilder.SetValidator(new WSEndeNichtKleinerAlsParameterValidator<T>(Else.Model.WohnsitzRechner.WohnsitzLueckenPruefer.IstLebensPartnerWohnsitz));
        }

        public static IRuleBuilderOptions<T, Date?> NichtInDerZukunft<T>(this IRuleBuilder<T, Date?> ruleBuilder)
        {
            return ruleBuilder.SetValidator(new NichtInZukunftValidator<T>());
        }

        /// <summary>
        /// includeDigits defaults to false when omitted and is passed through to the validator
        /// unchanged.
        /// </summary>
        public static IRuleBuilderOptions<T, string> NichtNurSonderzeichen<T>(this IRuleBuilder<T, string> ruleBuilder, bool includeDigits = false)
        {
            return ruleBuilder.SetValidator(new NichtNurSonderzeichenValidator<T>(includeDigits));
        }
    }
}
