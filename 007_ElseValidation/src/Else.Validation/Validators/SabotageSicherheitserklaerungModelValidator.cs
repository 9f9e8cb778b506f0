/*
 * Exports a FluentValidation validator for SabotageSicherheitserklaerungModel through MEF and runs
 * each validation while holding the model's own Lock object.
 */
using Else.Model.Models;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Results;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(SabotageSicherheitserklaerungModel))]
    [ExportMetadata("ValidatorType", typeof(SabotageSicherheitserklaerungModelValidator))]
    public class SabotageSicherheitserklaerungModelValidator : FluentAbstractValidatorEx<SabotageSicherheitserklaerungModel>
    {
        public SabotageSicherheitserklaerungModelValidator() : base()
        {
        }

        public override ValidationResult Validate(ValidationContext<SabotageSicherheitserklaerungModel> context)
        {
            // The cast requires a ModelBase instance; any other type throws InvalidCastException,
            // and a null instance throws before validation.
            lock (((ModelBase)context.InstanceToValidate).Lock)
            {
                return base.Validate(context);
            }
        }
        
        public override ValidationResult ValidateEx(ValidationContext<SabotageSicherheitserklaerungModel> context)
        {
            // Takes the same lock as Validate, so both entry points serialize on one model.
            lock (((ModelBase)context.InstanceToValidate).Lock)
            {
                return base.Validate(context);
            }
        }
    }
}
