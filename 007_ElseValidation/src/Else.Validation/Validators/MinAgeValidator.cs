using System;
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.ResourceLib.Properties;
using FluentValidation.Validators;

namespace Else.Validation.Validators
{
    /// <summary>
    /// Checks if the date lies at least MinAge years before today.
    /// </summary>
    public class MinAgeValidator<T>
        : PropertyValidator<T, Date?>
    {
        private Func<T, Date> getToday;
        private int minAge;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="getToday">The function to get the current date</param>
        /// <param name="minAge">min age in years</param>
        public MinAgeValidator(Func<T, Date> getToday, int minAge)
        {
            // Fails when the rule is built rather than later during validation.
            if (getToday == null)
            {
                throw new ArgumentNullException("getToday");
            }
            this.getToday = getToday;

            this.minAge = minAge;
        }

        /// <summary>
        /// Returns true if the specified value is valid, otherwise false.
        /// </summary>
        public override bool IsValid(FluentValidation.ValidationContext<T> context, Date? value)
        {
            T instance = context.InstanceToValidate;

            // The reference date comes from the instance, so each model can supply its own
            // "today".
            Date today = getToday(instance);
            
            
            // A missing date passes; pair with NotNull when the date is required.
            if (value != null)
            {
                // A date exactly minAge years before today passes; one day later fails, because
                // only later dates are rejected.
                Date dateLimit = today.AddYears(-minAge);

                if (value.Value > dateLimit)
                {
                    context.MessageFormatter.AppendArgument("MinAge", minAge.ToString());
                    // "Person" picks the partner label when the instance is a partner model,
                    // otherwise the main person's label.
                    context.MessageFormatter.AppendArgument("Person", 
                                            ((instance is IPersonalienLebenspartnerModel)
                                                ? Resources.const_mbP_Geburtsdatum
                                                : Resources.const_bP_Geburtsdatum));
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// the name 
        /// </summary>
        public override string Name
        {
            get
            {
                return "MinAgeValidator";
            }
        }

        /// <summary>
        /// Gets the default message template form the current Language Manager
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultMessageTemplate(string errorCode)
        {
            return Resources.validation_zu_jung;
        }
    }
}
