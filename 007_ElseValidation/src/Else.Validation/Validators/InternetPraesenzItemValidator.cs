/*
 * Validates InternetPraesenzItem. Adresse is always required and capped at 100 characters.
 * Bezeichnung is capped at 75 characters and is required only when the document's process
 * information names an MADEmployee inspection of kind Ue2Erg or Ue3Erg. Validation holds the
 * instance's Lock, and the MEF export metadata ties the validator to the item type.
 */
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using FluentValidation;
using System.ComponentModel.Composition;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(InternetPraesenzItem))]
    [ExportMetadata("ValidatorType", typeof(InternetPraesenzItemValidator))]
    public class InternetPraesenzItemValidator : FluentAbstractValidatorEx<InternetPraesenzItem>
    {
        public InternetPraesenzItemValidator()
        {
            // required
            RuleFor(x => x.Bezeichnung)
                .NotEmpty()
                .When(x => isMADUe23Erg(x));
            // Both length rules accept empty values, so whether a field is required comes only
            // from its NotEmpty rule.
            RuleFor(x => x.Bezeichnung)
                .Length(0, 75).WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.Adresse)
                .NotEmpty();
            RuleFor(x => x.Adresse)
                .Length(0, 100)
                   .WithMessage(Resources.validation_max_Laenge);
        }
        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<InternetPraesenzItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<InternetPraesenzItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        private static bool isMADUe23Erg(InternetPraesenzItem instance)
        {
            // Reads VorgangsInformationen from the document reached through the item's
            // ParentModel; when that yields null, Bezeichnung stays optional.
            IVorgangsinformationenModel vorgangsinformationen = DocumentModel.GetDocumentProperty<IVorgangsinformationenModel>(instance.ParentModel, d => d.VorgangsInformationen, null);
            // Both parts must hold. For example, an MADEmployee inspection of any type other than
            // Ue2Erg or Ue3Erg leaves Bezeichnung optional.
            return vorgangsinformationen != null && vorgangsinformationen.InspectionPerson == DeclarationPersonKind.MADEmployee && (vorgangsinformationen.InspectionType == DeclarationCheckKind.Ue2Erg || vorgangsinformationen.InspectionType == DeclarationCheckKind.Ue3Erg);
        }
    }
}
