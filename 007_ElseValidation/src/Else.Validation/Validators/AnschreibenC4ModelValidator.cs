/*
 * Checks the cover-letter model. Several nullable flags must be answered, the name, first name and
 * activity must be present, and text fields have maximum lengths. The declaration date is checked
 * only when its annex flag is set. The "not in future" test compares against the document's own
 * date, not the system clock. Both validation entry points run under the model's lock.
 */
using System.ComponentModel.Composition;
using Else.Base.Types;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using FluentValidation;

namespace Else.Validation.Validators
{
    [Export( typeof( IValidator ) )]
    [ExportMetadata( "ModelType", typeof( AnschreibenC4Model ) )]
    [ExportMetadata( "ValidatorType", typeof( AnschreibenC4ModelValidator ) )]
    public class AnschreibenC4ModelValidator : FluentAbstractValidatorEx<AnschreibenC4Model>
    {
        public AnschreibenC4ModelValidator()
        {
            this.RuleFor( x => x.AnlageSiErkl ).NotNull();
            // When is attached after NotNull and Must, so by FluentValidation's default it guards
            // both. If AnlageSiErkl is false or null, the date may be missing or lie in the
            // future.
            this.RuleFor( x => x.DatumAnlageSiErkl ).NotNull().Must( this.NotInFuture ).WithMessage( Resources.validation_nicht_in_der_Zukunft ).When( x => x.AnlageSiErkl.GetValueOrDefault( false ) );
            this.RuleFor( x => x.AnlageSiErklGefordert ).NotNull();
            this.RuleFor( x => x.AnlageC15Gefordert ).NotNull();
            // Presence and length are separate rules. An empty name fails only NotEmpty, while a
            // long name fails only the 54-character bound with validation_max_Laenge.
            this.RuleFor( x => x.Name ).NotEmpty();
            this.RuleFor( x => x.Name ).Length( 0, 54 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.Vorname ).NotEmpty();
            this.RuleFor( x => x.Vorname ).Length( 0, 26 ).WithMessage( Resources.validation_max_Laenge );
            // These address fields are optional, so only their upper length bound is enforced.
            this.RuleFor( x => x.Strasse ).Length( 0, 50 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.Hausnummer ).Length( 0, 20 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.Ort ).Length( 0, 50 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.Postleitzahl ).Length( 0, 8 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.Taetigkeit ).NotEmpty();
            this.RuleFor( x => x.Taetigkeit ).Length( 0, 90 ).WithMessage( Resources.validation_max_Laenge );
            this.RuleFor( x => x.ElseGefordert ).NotNull();
            this.RuleFor( x => x.AusfuellenGefordert ).NotNull();
            this.RuleFor( x => x.UeberpruefenGefordert ).NotNull();
            this.RuleFor( x => x.HinweisC15 ).NotNull();
        }

        public override FluentValidation.Results.ValidationResult Validate( ValidationContext<AnschreibenC4Model> context )
        {
            lock ( context.InstanceToValidate.Lock )
                return base.Validate( context );
        }

        public override FluentValidation.Results.ValidationResult ValidateEx( ValidationContext<AnschreibenC4Model> context )
        {
            lock ( context.InstanceToValidate.Lock )
                return base.Validate( context );
        }

        /// <summary>
        /// A null value passes here, because presence is checked by NotNull in the same rule.
        /// "Today" comes from DocumentModel.GetDocumentHeute for this instance. Only a date
        /// strictly after that day fails: a date equal to it passes, and the day after returns
        /// false.
        /// </summary>
        private bool NotInFuture( AnschreibenC4Model instance, Date? value, ValidationContext<AnschreibenC4Model> context )
        {
            if ( value.HasValue )
            {
                Date heute = Else.Model.Models.DocumentModel.GetDocumentHeute( instance );
                if ( value.Value > heute )
                    return false;
            }
            return true;
        }
    }
}
