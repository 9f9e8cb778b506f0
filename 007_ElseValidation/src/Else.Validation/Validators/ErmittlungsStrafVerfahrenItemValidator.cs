/*
 * Validates a single investigation or criminal-proceedings entry: required text fields, maximum
 * lengths, and a set outcome. Unlike the model validators, it takes no lock. ValidateEx goes
 * straight to base.Validate, and Validate itself is not overridden.
 */
using System.ComponentModel.Composition;
using Else.Model.Items;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using FluentValidation;

namespace Else.Validation.Validators
{
    [Export( typeof( IValidator ) )]
    [ExportMetadata( "ModelType", typeof( ErmittlungsStrafVerfahrenItem ) )]
    [ExportMetadata( "ValidatorType", typeof( ErmittlungsStrafVerfahrenItemValidator ) )]
    public class ErmittlungsStrafVerfahrenItemValidator : FluentAbstractValidatorEx<ErmittlungsStrafVerfahrenItem>
    {
        public ErmittlungsStrafVerfahrenItemValidator()
        {
            // WithMessage applies only to the Length check before it. An empty accusation
            // therefore reports NotEmpty's default message, and text over 135 characters reports
            // validation_max_Laenge.
            this.RuleFor( x => x.Anschuldigung ).NotEmpty().Length( 1, 135 ).WithMessage( Resources.validation_max_Laenge );
            // The enum's default value counts as "no outcome chosen". An item whose Abschluss was
            // never set fails with validation_EnumWert_fehlt.
            this.RuleFor( x => x.Abschluss ).NotEqual( x => default( Verfahrensabschluss ) ).WithMessage( Resources.validation_EnumWert_fehlt );
            this.RuleFor( x => x.Paragraph ).Length( 0, 20 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.Strafmass ).Length( 0, 90 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.StelleName ).NotEmpty().Length( 1, 45 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.StelleOrt ).NotEmpty().Length( 1, 50 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.Aktenzeichen ).Length( 0, 50 ).WithMessage( Resources.validation_max_Laenge );
        }

        public override FluentValidation.Results.ValidationResult ValidateEx( ValidationContext<ErmittlungsStrafVerfahrenItem> context )
        {
            return base.Validate( context );
        }
    }
}
