/*
 * Exports a validator for ErreichbarkeitModel that defines no rules, so validating that model
 * produces no failures.
 */
using System.ComponentModel.Composition;
using Else.Model.Models;
using FluentValidation;

namespace Else.Validation.Validators
{
    [Export( typeof( IValidator ) )]
    [ExportMetadata( "ModelType", typeof( ErreichbarkeitModel ) )]
    [ExportMetadata( "ValidatorType", typeof( ErreichbarkeitModelValidator ) )]
    public class ErreichbarkeitModelValidator : FluentAbstractValidatorEx<ErreichbarkeitModel>
    {
        /// <summary>
        /// No RuleFor calls are made, so the inherited rule set stays empty.
        /// </summary>
        public ErreichbarkeitModelValidator()
        {
        }

        public override FluentValidation.Results.ValidationResult ValidateEx( ValidationContext<ErreichbarkeitModel> context )
        {
            return base.Validate( context );
        }
    }
}
