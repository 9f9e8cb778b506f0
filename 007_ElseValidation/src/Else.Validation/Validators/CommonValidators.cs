/*
 * Two reusable FluentValidation property validators. One rejects a non-empty string that contains
 * no letter, or no letter or digit when digits are enabled. The other rejects a date later than
 * the document's current date, which it reaches through the validated instance's model. Both pass
 * when the instance or the value is null.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using FluentValidation.Validators;
using System;
using System.Linq;
namespace Else.Validation.Validators
{
    public class NichtNurSonderzeichenValidator<T> : PropertyValidator<T, string>
    {
        /// <summary>
        /// Fixed at construction; widens the accepted characters from letters to letters or digits
        /// and also selects the message.
        /// </summary>
        private bool includeDigits;
        public NichtNurSonderzeichenValidator(bool includeDigits)
        {
            this.includeDigits = includeDigits;
        }

        public override bool IsValid(FluentValidation.ValidationContext<T> context, string value)
        {
            if (context.InstanceToValidate != null && value != null)
            {
                Func<char, bool> isRelevantChar = (c) => includeDigits ? char.IsLetterOrDigit(c) : char.IsLetter(c);
                // An empty string passes. Example: "--1" fails when includeDigits is false, but
                // passes when it is true because of the digit.
                return string.IsNullOrEmpty(value) || value.Where(isRelevantChar).Count() > 0;
            }
            return true;
        }

        public override string Name => "NichtNurSonderzeichenValidator";

        protected override string GetDefaultMessageTemplate(string errorCode)
        {
            if (!includeDigits)
                return Resources.validation_mindestens_ein_Buchstabe;
            return Resources.validation_mindestens_ein_Buchstabe_oder_Ziffer;
        }
    }
    public class NichtInZukunftValidator<T> : PropertyValidator<T, Date?>
    {
        public NichtInZukunftValidator() : base() { }
        public override bool IsValid(FluentValidation.ValidationContext<T> context, Date? value)
        {
            T instance = context.InstanceToValidate;
            if (instance != null && value != null)
            {
                // The model is the instance itself or, failing that, an IModelItem's ParentModel;
                // without one the date is not checked.
                IModel model = instance as IModel;
                if (model == null)
                {
                    Base.Model.IModelItem modelItem = instance as Base.Model.IModelItem;
                    if (modelItem != null)
                        model = modelItem.ParentModel;
                }
                if (model != null)
                {
                    Date heute = DocumentModel.GetDocumentHeute(model);
                    // A value equal to the document's current date passes; only later dates fail.
                    return value.Value <= heute;
                }
            }
            return true;
        }

        public override string Name => "NichtInZukunftValidator";

        protected override string GetDefaultMessageTemplate(string errorCode)
        {
            return Resources.validation_nicht_in_der_Zukunft;
        }
    }
}
