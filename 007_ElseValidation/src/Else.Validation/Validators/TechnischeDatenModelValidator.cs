/*
 * Exports an IValidator for TechnischeDatenModel through MEF. No rules are registered in this
 * class. Its two validate entry points run the base validation while holding the model's Lock.
 */
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Models;
using FluentValidation;
using FluentValidation.Results;
using System.ComponentModel.Composition;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(TechnischeDatenModel))]
    [ExportMetadata("ValidatorType", typeof(TechnischeDatenModelValidator))]
    public class TechnischeDatenModelValidator : FluentAbstractValidatorEx<TechnischeDatenModel>
    {
        /// <summary>
        /// The constructor is left empty, so this class adds no rules of its own.
        /// </summary>
        public TechnischeDatenModelValidator()
        {
        }

        #region public methods

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<TechnischeDatenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<TechnischeDatenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
        #endregion
    }
}
