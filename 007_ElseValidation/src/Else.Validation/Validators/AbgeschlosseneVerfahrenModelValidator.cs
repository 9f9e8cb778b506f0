/*
 * Validates the model of concluded proceedings. Each of its two lists must either be marked as
 * "none" or hold at least one entry. The MEF export and its metadata name the model type, so an
 * importer of IValidator can pick this validator for AbgeschlosseneVerfahrenModel.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using FluentValidation;
using Else.Model.Items;

namespace Else.Validation.Validators
{
    [Export( typeof( IValidator ) )]
    [ExportMetadata( "ModelType", typeof( AbgeschlosseneVerfahrenModel ) )]
    [ExportMetadata( "ValidatorType", typeof( AbgeschlosseneVerfahrenModelValidator ) )]
    public class AbgeschlosseneVerfahrenModelValidator : FluentAbstractValidatorEx<AbgeschlosseneVerfahrenModel>
    {
        public AbgeschlosseneVerfahrenModelValidator()
        {
            this.RuleFor( x => x.ErmittlungsStrafverfahren ).Must( this.KeineOderErmittlungsStrafverfahren ).WithMessage( Resources.validation_keine_oder_Daten );
            this.RuleFor( x => x.Disziplinarmassnahmen ).Must( this.KeineOderDisziplinarmassnahmen ).WithMessage( Resources.validation_keine_oder_Daten );
        }

        public override FluentValidation.Results.ValidationResult Validate( ValidationContext<AbgeschlosseneVerfahrenModel> context )
        {
            // Holds the model's own Lock object for the whole run, so rule evaluation does not
            // overlap with other code that locks the same object. ValidateEx below takes the same
            // lock and calls base.Validate directly, so this override is not entered a second
            // time.
            lock ( context.InstanceToValidate.Lock )
                return base.Validate( context );
        }

        public override FluentValidation.Results.ValidationResult ValidateEx( ValidationContext<AbgeschlosseneVerfahrenModel> context )
        {
            lock ( context.InstanceToValidate.Lock )
                return base.Validate( context );
        }

        /// <summary>
        /// Ignores value and reads the instance, because the rule depends on two properties.
        /// Example: KeineErmittlungsStrafverfahren is null and the list is empty. GetValueOrDefault
        /// gives false and Count is 0, so the rule fails with validation_keine_oder_Daten.
        /// </summary>
        private bool KeineOderErmittlungsStrafverfahren( AbgeschlosseneVerfahrenModel instance, object value )
        {
            return instance.KeineErmittlungsStrafverfahren.GetValueOrDefault( false ) || ( instance.ErmittlungsStrafverfahren != null && instance.ErmittlungsStrafverfahren.Count > 0 );
        }

        private bool KeineOderDisziplinarmassnahmen( AbgeschlosseneVerfahrenModel instance, object value )
        {
            return instance.KeineDisziplinarmassnahmen.GetValueOrDefault( false ) || ( instance.Disziplinarmassnahmen != null && instance.Disziplinarmassnahmen.Count > 0 );
        }
    }
}
