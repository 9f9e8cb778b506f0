/*
 * Requires that both answers on the criminal-organisations model, Beziehungen and Gespraech, are
 * given (not null). Both entry points validate under the model's Lock object.
 */
using System.ComponentModel.Composition;
using Else.Model.Models;
using FluentValidation;

namespace Else.Validation.Validators
{
    [Export( typeof( IValidator ) )]
    [ExportMetadata( "ModelType", typeof( BeziehungenKriminelleVereinigungenModel ) )]
    [ExportMetadata( "ValidatorType", typeof( BeziehungenKriminelleVereinigungenModelValidator ) )]
    public class BeziehungenKriminelleVereinigungenModelValidator : FluentAbstractValidatorEx<BeziehungenKriminelleVereinigungenModel>
    {
        public BeziehungenKriminelleVereinigungenModelValidator()
        {
            this.RuleFor( x => x.Beziehungen ).NotNull();
            this.RuleFor( x => x.Gespraech ).NotNull();
        }

        /// <summary>
        /// Locks on the instance's Lock during validation, so other code holding the same lock
        /// cannot run at the same time. The ValidateEx override below does the same and calls
        /// base.Validate directly.
        /// </summary>
        public override FluentValidation.Results.ValidationResult Validate( ValidationContext<BeziehungenKriminelleVereinigungenModel> context )
        {
            lock ( context.InstanceToValidate.Lock )
                return base.Validate( context );
        }

        public override FluentValidation.Results.ValidationResult ValidateEx( ValidationContext<BeziehungenKriminelleVereinigungenModel> context )
        {
            lock ( context.InstanceToValidate.Lock )
                return base.Validate( context );
        }
    }
}
