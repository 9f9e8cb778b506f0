using System;
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Models;
using Else.Model.WohnsitzRechner;
using Else.ResourceLib.Properties;
using FluentValidation.Validators;

namespace Else.Validation.Validators
{
    /// <summary>
    /// Prüft ob Ende nicht vor dem Start der jeweiligen Wohnsitzlinie liegt.
    /// </summary>
    public class WSEndeNichtKleinerAlsParameterValidator<T>
        : PropertyValidator<T, YearMonth?>
    {
        /// <summary>
        /// Optional. When it is null, lbPerson is false, so the pruefer is fetched with true as its
        /// second argument.
        /// </summary>
        private Func<object, bool> isLebenspartner;
        
        /// <summary>
        /// Konstruktor für Validierung Wohnsitze auf fehlende Erfassung / Lücken
        /// </summary>
        /// <param name="isLebenspartner"></param>
        public WSEndeNichtKleinerAlsParameterValidator(Func<object, bool> isLebenspartner)
        {
            this.isLebenspartner = isLebenspartner;
        }
        
        /// <summary>
        /// Returns true if the specified value is valid, otherwise false.
        /// </summary>
        public override bool IsValid(FluentValidation.ValidationContext<T> context, YearMonth? value)
        {
            T instance = context.InstanceToValidate;

            IModelItem modelItem = instance as IModelItem;

            // Non-IModelItem instances and empty values always pass. Only a set value is compared.
            if ((modelItem != null) && (value != null))
            {
                var lbPerson = isLebenspartner == null
                                   ? false : isLebenspartner(modelItem);

                var lueckenPruefer = DocumentModel.GetWohnsitzLueckenPruefer(modelItem.ParentModel, !lbPerson);
                if (lueckenPruefer != null)
                {
                    WohnsitzParameterAngaben w = lueckenPruefer.GetZugehoerigeAngaben(instance);
                    // The comparison is done in YearMonth units. For example, an Ende of 02/2010
                    // fails when StartErfassung falls in 03/2010, and 03/2010 passes.
                    if ((w != null) && (value.Value < new YearMonth(w.StartErfassung)))
                    {
                        // MinDate fills the placeholder in the message template, for example
                        // "03/2010". The escaped slash keeps a literal '/' instead of the
                        // culture's date separator.
                        context.MessageFormatter.AppendArgument(
                            "MinDate",
                            w.StartErfassung.ToString(@"MM\/yyyy"));
                        return false;
                    }
                }
            }
            // A missing pruefer or no matching Angaben also counts as valid.
            return true;
        }

        /// <summary>
        /// Gets the default message template form the current Language Manager
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultMessageTemplate(string errorCode)
        {
            return Resources.validation_Angabe_liegt_vor_Datum_ausserhalb_Zeitraum;
        }
        
        /// <summary>
        /// the name 
        /// </summary>
        public override string Name
        {
            get
            {
                return "WSEndeNichtKleinerAlsParameterValidator";
            }
        }
    }
    
    /// <summary>
    /// Prüft ob Start nicht vor dem frühestmöglichen Start der jeweiligen Wohnsitzlinie liegt.
    /// </summary>
    public class WSStartNichtKleinerAlsParameterValidator<T>
        : PropertyValidator<T, YearMonth?>
    {
        /// <summary>
        /// Optional. When it is null, lbPerson is false, so the pruefer is fetched with true as its
        /// second argument.
        /// </summary>
        private Func<object, bool> isLebenspartner;
        
        /// <summary>
        /// Konstruktor für Validierung Wohnsitze auf fehlende Erfassung / Lücken
        /// </summary>
        /// <param name="isLebenspartner"></param>
        public WSStartNichtKleinerAlsParameterValidator(Func<object, bool> isLebenspartner)
        {
            this.isLebenspartner = isLebenspartner;
        }
        
        /// <summary>
        /// Returns true if the specified value is valid, otherwise false.
        /// </summary>
        public override bool IsValid(FluentValidation.ValidationContext<T> context, YearMonth? value)
        {
            T instance = context.InstanceToValidate;

            IModelItem modelItem = instance as IModelItem;

            
            if ((modelItem != null) && value != null)
            {
                var lbPerson = isLebenspartner == null
                                   ? false : isLebenspartner(modelItem);

                var lueckenPruefer = DocumentModel.GetWohnsitzLueckenPruefer(modelItem.ParentModel, !lbPerson);
                if (lueckenPruefer != null)
                {
                    WohnsitzParameterAngaben w = lueckenPruefer.GetZugehoerigeAngaben(instance);
                    // Unlike the Ende check, the bound here is StartErfassungMinimum. The MinDate
                    // argument is still taken from StartErfassung.
                    if ((w != null) && (value.Value < new YearMonth(w.StartErfassungMinimum)))
                    {
                        context.MessageFormatter.AppendArgument(
                            "MinDate",
                            w.StartErfassung.ToString(@"MM\/yyyy"));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the default message template form the current Language Manager
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultMessageTemplate(string errorCode)
        {
            return Resources.validation_Angabe_liegt_vor_Datum_ausserhalb_Zeitraum;
        }
        
        /// <summary>
        /// the name 
        /// </summary>
        public override string Name
        {
            get
            {
                return "WSStartNichtKleinerAlsParameterValidator";
            }
        }
    }
}
