/*
 * Validates a first-name item. The name is required unless the item's parent is marked as unknown
 * or not applicable, and it may have at most 50 characters in every case. Both validation entry
 * points run the rules while holding the item's Lock.
 */
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.ResourceLib.Properties;
using FluentValidation;
using System.ComponentModel.Composition;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(VornameItem))]
    [ExportMetadata("ValidatorType", typeof(VornameItemValidator))]
    public class VornameItemValidator : FluentAbstractValidatorEx<VornameItem>
    {
        public VornameItemValidator()
        {
            // Under an inactive parent the NotEmpty rule is skipped, so an empty name there
            // produces no failure.
            RuleFor(x => x.Vorname)
                .NotEmpty()
                .When(x => NotInInactiveParent(x));
            // The length rule has no condition, so a name of 51 characters fails even under an
            // unknown parent.
            RuleFor(x => x.Vorname)
                .Length(0, 50).WithMessage(Resources.validation_max_Laenge);
        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<VornameItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<VornameItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        private bool NotInInactiveParent(VornameItem instance)
        {
            // The third check differs from the first: a further person counts as inactive when
            // Unbekannt is true or null, while parents need exactly true.
            return !(instance.ParentModel is IPersonalienElternModel eltern && eltern.Unbekannt == true)
                && !(instance.ParentModel is IPersonalienLebenspartnerModel partner && partner.Entfaellt == true)
                && !(instance.ParentModel is IWeiterePersonModel weitere && weitere.Unbekannt != false);
        }
    }
}
