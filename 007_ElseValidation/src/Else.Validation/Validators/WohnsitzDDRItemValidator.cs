/*
 * Validates one former-GDR residence entry and is exported through MEF for WohnsitzDDRItem. The
 * address text is always limited to 250 characters. It is required only when the parent model is
 * active and asks for GDR residence information. ValidateEx passes straight to the base Validate.
 */
using System.ComponentModel.Composition;
using Else.Base.Types;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.Model.Items;
using Else.ResourceLib.Properties;
using FluentValidation;
using FluentValidation.Results;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(WohnsitzDDRItem))]
    [ExportMetadata("ValidatorType", typeof(WohnsitzDDRItemValidator))]
    public class WohnsitzDDRItemValidator : FluentAbstractValidatorEx<WohnsitzDDRItem>
    {
        #region Members

        #endregion

        #region Constructors

        public WohnsitzDDRItemValidator()
        {
            RuleFor(x => x.Anschrift).Length(0, 250)
                .WithMessage(Resources.validation_max_Laenge);
            // The required check is skipped entirely when ItemHasToBechecked is false, so an empty
            // address is then valid.
            RuleFor(x => x.Anschrift).NotEmpty()
                .When(x => ItemHasToBechecked(x));
        }

        #endregion

        #region Methods

        public override ValidationResult ValidateEx(ValidationContext<WohnsitzDDRItem> context)
        {
            return base.Validate(context);
        }

        /// <summary>
        /// Returns false for a null item or a parent that is not an IWohnsitzeDDRModel. Otherwise
        /// it returns true only when IstAktiv and AuskunftWohnsitzDDR are both true.
        /// </summary>
        private static bool ItemHasToBechecked(WohnsitzDDRItem item)
        {
            var b = false;

            if (item != null)
            {
                var model = item.ParentModel as IWohnsitzeDDRModel;
                if (model != null)
                {
                    b = (model.IstAktiv && model.AuskunftWohnsitzDDR);
                }
            }
            return b;
        }

        #endregion
    }
}
