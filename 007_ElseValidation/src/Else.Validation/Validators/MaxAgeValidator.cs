/*
 * Property validator that fails when a date lies maxAge years or more before a current date, which
 * a caller-supplied function computes from the validated instance. On failure it adds MaxAge and
 * Person arguments for the message.
 */
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.ResourceLib.Properties;
using FluentValidation.Validators;
using System;

namespace Else.Validation.Validators
{
    public class MaxAgeValidator<T> : PropertyValidator<T, Date?>
    {
        private readonly Func<T, Date> getToday;
        private readonly int maxAge;

        public MaxAgeValidator(Func<T, Date> getToday, int maxAge)
        {
            if (getToday == null) throw new ArgumentNullException(nameof(getToday));
            this.getToday = getToday;
            this.maxAge = maxAge;
        }

        public override bool IsValid(FluentValidation.ValidationContext<T> context, Date? value)
        {
            T instance = context.InstanceToValidate;
            // getToday runs even when value is null, so it must handle every instance passed in.
            Date heute = getToday(instance);

            if (value != null)
            {
                // With maxAge 100, the limit is the same calendar day 100 years back. A date on
                // that day or earlier fails, so the boundary itself counts as too old.
                Date date = heute.AddYears(-maxAge);
                if (value.Value <= date)
                {
                    // Add additional argument to validation message.
                    context.MessageFormatter.AppendArgument("MaxAge", maxAge.ToString());
                    // Person uses the partner birth-date wording for an
                    // IPersonalienLebenspartnerModel and the default wording otherwise.
                    context.MessageFormatter.AppendArgument("Person", instance is IPersonalienLebenspartnerModel ? Resources.const_mbP_Geburtsdatum : Resources.const_bP_Geburtsdatum);
                    return false;
                }
            }
            return true;
        }

        public override string Name => "MaxAgeValidator";

        protected override string GetDefaultMessageTemplate(string errorCode)
        {
            return Resources.validation_zu_alt;
        }
    }
}
