/*
 * Validates an earlier-name entry: Name must be 1 to 50 characters and Namensart must not be
 * NameKind.Undefined. Both rules are dropped when the entry's parent model marks the person as
 * unknown or not applicable. NotInInactiveParent decides this by inspecting ParentModel through
 * four interfaces, and the validation entry points run under the item's Lock object.
 */
using System.ComponentModel.Composition;

using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Types;
using Else.ResourceLib.Properties;

using FluentValidation;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(FruehererNameItem))]
    [ExportMetadata("ValidatorType", typeof(FruehererNameItemValidator))]
    public class FruehererNameItemValidator : FluentAbstractValidatorEx<FruehererNameItem>
    {
        public FruehererNameItemValidator()
        {
            // The When condition applies to both NotEmpty and Length, so an inactive parent
            // suppresses the whole rule, not only the length message.
            RuleFor(x => x.Name)
                .NotEmpty().Length(1, 50)
                    .WithMessage(Resources.validation_max_Laenge)
                    .When(x => NotInInactiveParent(x));

            RuleFor(x => x.Namensart)
                .NotEqual(NameKind.Undefined)
                    .WithMessage(Resources.validation_EnumWert_fehlt)
                    .When(x => NotInInactiveParent(x));
        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<FruehererNameItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<FruehererNameItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Returns false for an inactive parent and true otherwise, including a null instance or a
        /// parent matching none of the interfaces. For parents and partners a null flag means
        /// active. For IWeiterePersonModel and IKindModel a null Unbekannt counts as unknown, so a
        /// child with Unbekannt unset suppresses both rules. The checks run in sequence, so a
        /// parent implementing several interfaces is inactive if any one flag says so.
        /// </summary>
        private bool NotInInactiveParent(FruehererNameItem instance)
        {
            if (instance != null)
            {
                var parent = instance.ParentModel;

                if (parent is IPersonalienElternModel eltern)
                {
                    if (eltern.Unbekannt.GetValueOrDefault(false))
                        return false;
                }
                if (parent is IPersonalienLebenspartnerModel lebenspartner)
                {
                    if (lebenspartner.Entfaellt.GetValueOrDefault(false))
                        return false;
                }
                if (parent is IWeiterePersonModel wp)
                {
                    if (wp.Unbekannt.GetValueOrDefault(true)) 
                        return false;
                }
                if (parent is IKindModel kind)
                {
                    if (kind.Unbekannt.GetValueOrDefault(true))
                        return false;
                }
            }

            return true;
        }
    }
}
