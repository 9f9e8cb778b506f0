/*
 * Checks that a nullable date falls inside an age window measured against a reference day supplied
 * per instance. The constructor fixes the callback and both bounds. Each IsValid call asks the
 * callback for today's date from the object under validation and derives the allowed date range
 * from it. On failure it hands the bounds to the message formatter for the resource text.
 */
using System;
using FluentValidation;
using Else.ResourceLib.Properties;
using FluentValidation.Validators;
using Else.Base.Types;
using System.Linq.Expressions;

namespace Else.Validation.Validators
{
    /// <summary>
    /// Validierung auf gültigen Altersbereich
    /// Synatx: RuleFor(x => x.Geburtsdatum).SetValidator(new AgeRangeValidator<MyModel>(Today!, minAge, maxAge));
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AgeRangeValidator<T> : PropertyValidator<T, Date?>
    {
        /// <summary>
        /// Called once per validation with the instance under test, so the reference day comes from
        /// the model and not from the clock.
        /// </summary>
        private Func<T, Date> getToday;
        private int minAge;
        private int maxAge;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="getToday">Methode zur Ermittlung des Datums von heute</param>
        /// <param name="minAge">Min. Alter.</param>
        /// <param name="maxAge">Max Alter.</param>
        public AgeRangeValidator(Func<T, Date> getToday, int minAge, int maxAge)
        {
            if (getToday == null)
                throw new ArgumentNullException(nameof(getToday));

            // Equal bounds are rejected too, so minAge must be strictly less than maxAge; neither
            // bound is otherwise range-checked.
            if (minAge >= maxAge)
                throw new ArgumentException("minAge muss kleiner maxAge sein");

            this.getToday = getToday;
            this.minAge = minAge;
            this.maxAge = maxAge;
        }

        public override bool IsValid(ValidationContext<T> context, Date? value)
        {
            var instance = context.InstanceToValidate;
            var today = this.getToday(instance);
            // A null date counts as valid, so an empty value needs a separate rule.
            if (value is not null)
            {
                // The latest allowed date is today minus minAge years and the earliest is today
                // minus maxAge years plus one day, both inclusive. With minAge 18 and maxAge 65, a
                // date exactly 18 years back passes and one exactly 65 years back fails. One day
                // later than that passes, so accepted ages run from 18 up to 64.
                Date maxDate = today.AddYears(-minAge);
                Date minDate = today.AddYears(-maxAge).AddDays(+1);
                if (value > maxDate || value < minDate)
                {
                    // The bound values go into the message only on failure, as the named arguments
                    // MinAge and MaxAge.
                    context.MessageFormatter.AppendArgument("MinAge", minAge.ToString());
                    context.MessageFormatter.AppendArgument("MaxAge", maxAge.ToString());
                    return false;
                }
            }
            return true;
        }

        public override string Name => nameof(AgeRangeValidator<T>);

        protected override string GetDefaultMessageTemplate(string errorCode)
            => Resources.validation_falsches_Alter;
    }
}
