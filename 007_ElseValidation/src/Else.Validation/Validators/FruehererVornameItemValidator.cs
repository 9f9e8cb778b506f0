/*
 * Validates FruehererVornameItem: Vorname is required unless the item's parent model is marked
 * inactive, and it may hold at most 50 characters. Both Validate and ValidateEx run the rules
 * while holding the instance's Lock. The MEF export metadata ties this validator to the item type.
 */
using Else.Base;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.ResourceLib.Properties;
using FluentValidation;
using System.ComponentModel.Composition;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(FruehererVornameItem))]
    [ExportMetadata("ValidatorType", typeof(FruehererVornameItemValidator))]
    public class FruehererVornameItemValidator : FluentAbstractValidatorEx<FruehererVornameItem>
    {
        public FruehererVornameItemValidator()
        {
            // required
            RuleFor(x => x.Vorname)
                .NotEmpty()
                .When(x => NotInInactiveParent(x));
            // Length(0, 50) accepts an empty value, so whether Vorname is required is decided only
            // by the conditional rule above.
            RuleFor(x => x.Vorname)
                .Length(0, 50).WithMessage(Resources.validation_max_Laenge);
        }
        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<FruehererVornameItem> context)
        {
            // Holding the instance's Lock serializes this validation with any other code that
            // locks the same object.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<FruehererVornameItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
        /// <summary>
        /// Returns false for an IPersonalienElternModel parent whose Unbekannt is true, and for an
        /// IPersonalienLebenspartnerModel parent whose Entfaellt is true. It also returns false for
        /// an IWeiterePersonModel parent whose Unbekannt is true or null. Any other parent yields
        /// true.
        /// </summary>
        private bool NotInInactiveParent(FruehererVornameItem instance)
        {
            if (instance != null)
            {
                if (instance.ParentModel is IPersonalienElternModel parent1)
                    if (parent1.Unbekannt == true)
                        return false; // due to an inactivated parent-model
                if (instance.ParentModel is IPersonalienLebenspartnerModel parent2)
                    if (parent2.Entfaellt == true)
                        return false; // due to an inactivated lebenspartner-model
            }
            if (instance.ParentModel is IWeiterePersonModel parent3)
                if (parent3.Unbekannt != false)
                    return false; // due to an inactivated weitere-person-model
            return true;
        }
    }
}
