/*
 * Validates social-network entries. Name is required and limited to 75 characters, and
 * Nutzerkennung is limited to 100 characters. Nutzerkennung is required only when the document's
 * inspection type is Ue3Erg or Ue3IE. That inspection type is read from the Vorgangsinformationen
 * of the item's ParentModel. Both validate entry points hold the item's Lock while the rules run.
 */
using System.ComponentModel.Composition;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using FluentValidation;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(SozialesNetzwerkItem))]
    [ExportMetadata("ValidatorType", typeof(SozialesNetzwerkItemValidator))]
    public class SozialesNetzwerkItemValidator : FluentAbstractValidatorEx<SozialesNetzwerkItem>
    {
        #region c'tor

        public SozialesNetzwerkItemValidator()
        {
            RuleFor(x => x.Name)
                .NotEmpty();

            // The lower bound is 0, so an empty name passes here and is reported only by NotEmpty,
            // not twice.
            RuleFor(x => x.Name)
                .Length(0, 75)
                .WithMessage(Resources.validation_max_Laenge);

            // Empty identifiers are accepted for every other inspection type; the length limit
            // below applies regardless.
            RuleFor(x => x.Nutzerkennung)
                .NotEmpty()
                .When(x => IsUe3ErgOrUe3Ie(x));

            RuleFor(x => x.Nutzerkennung)
                .Length(0, 100)
                .WithMessage(Resources.validation_max_Laenge);
        }
        #endregion

        #region public methods

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<SozialesNetzwerkItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<SozialesNetzwerkItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        #endregion

        #region Validation helpers

        /// <summary>
        /// When no Vorgangsinformationen are found, this returns false, so Nutzerkennung stays
        /// optional.
        /// </summary>
        private static bool IsUe3ErgOrUe3Ie(SozialesNetzwerkItem instance)
        {
            var documentModel = Model.Models.DocumentModel.GetDocumentProperty<IVorgangsinformationenModel>(instance.ParentModel, d => d.VorgangsInformationen, null);

            if (documentModel == null)
                return false;

            DeclarationCheckKind type = documentModel.InspectionType;

            return type == DeclarationCheckKind.Ue3Erg || type == DeclarationCheckKind.Ue3IE;
        }

        #endregion
    }
}
