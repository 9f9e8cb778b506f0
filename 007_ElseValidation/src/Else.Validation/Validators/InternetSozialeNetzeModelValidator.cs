/*
 * Checks the internet and social-network section of a model with FluentValidation. Each yes/no
 * question must be answered. When the answer is yes, its remark must be non-empty, at most 2500
 * characters, and not flagged for rework. Every rule is skipped for inspections of person kind
 * MADEmployee with type Ue2Erg or Ue3Erg. Both validation entry points hold the model's lock
 * around the base validation.
 */
using System.ComponentModel.Composition;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using FluentValidation;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(InternetSozialeNetzeModel))]
    [ExportMetadata("ValidatorType", typeof(InternetSozialeNetzeModelValidator))]
    public class InternetSozialeNetzeModelValidator : FluentAbstractValidatorEx<InternetSozialeNetzeModel>
    {
        #region Constructors

        public InternetSozialeNetzeModelValidator()
        {
            RuleFor(x => x.EigeneInternetSeiten).NotNull().When(x => !IsMADUe23Erg(x));
            // `?? false` treats an unanswered (null) question as no, so a null answer fails only
            // the NotNull rule, never the remark rules.
            RuleFor(x => x.BemerkungenEigeneInternetSeiten).NotEmpty().Length(1, 2500).WithMessage(Resources.validation_max_Laenge).When(x => !IsMADUe23Erg(x) && (x.EigeneInternetSeiten ?? false));
            RuleFor(x => x.BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich).Equal(false).WithMessage(Resources.validation_Bemerkung_Nachbearbeitung_erforderlich).When(x => !IsMADUe23Erg(x) && (x.EigeneInternetSeiten ?? false));
            RuleFor(x => x.MitgliedschaftSozialeNetze).NotNull().When(x => !IsMADUe23Erg(x));
            RuleFor(x => x.BemerkungenMitgliedschaftSozialeNetze).NotEmpty().Length(1, 2500).WithMessage(Resources.validation_max_Laenge).When(x => !IsMADUe23Erg(x) && (x.MitgliedschaftSozialeNetze ?? false));
            RuleFor(x => x.BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich).Equal(false).WithMessage(Resources.validation_Bemerkung_Nachbearbeitung_erforderlich).When(x => !IsMADUe23Erg(x) && (x.MitgliedschaftSozialeNetze ?? false));
        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<InternetSozialeNetzeModel> context)
        {
            // Holding the model's own lock keeps other users of that lock from changing properties
            // while the rules read them.
            lock (((ModelBase)context.InstanceToValidate).Lock)
                return base.Validate(context);
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<InternetSozialeNetzeModel> context)
        {
            // Takes the same lock and runs the same base validation as Validate.
            lock (((ModelBase)context.InstanceToValidate).Lock)
                return base.Validate(context);
        }

        #endregion

        #region Private Methods
        private static bool IsMADUe23Erg(InternetSozialeNetzeModel instance)
        {
            // Reads the process information from the enclosing document; a null result means the
            // exemption does not apply.
            var docModel = DocumentModel.GetDocumentProperty<IVorgangsinformationenModel>(instance, d => d.VorgangsInformationen, null);

            return docModel != null && docModel.InspectionPerson == DeclarationPersonKind.MADEmployee &&
                   (docModel.InspectionType == DeclarationCheckKind.Ue2Erg || docModel.InspectionType == DeclarationCheckKind.Ue3Erg);
        }
        #endregion
    }
}
