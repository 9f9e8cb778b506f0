/*
 * Checks the "Sonstiges" model. Three fields must be non-null, and when a previous check is
 * indicated, the list of earlier checks must be non-empty. Both validate entry points hold the
 * model's Lock while the base validator runs.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using Else.Base.Types;
using Else.Model.Models;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(SonstigesModel))]
    [ExportMetadata("ValidatorType", typeof(SonstigesModelValidator))]
    public class SonstigesModelValidator : FluentAbstractValidatorEx<SonstigesModel>
    {
        #region c'tor

        public SonstigesModelValidator()
        {
            RuleFor(x => x.SonstigeUmstaende)
                .NotNull();

            RuleFor(x => x.VorherigeUeberpruefung)
            .NotNull()
            .Must((instance, value) => NeinOderVorherigeUeberpruefung(instance, value));

            RuleFor(x => x.Gespraech)
                .NotNull();
        }

        #region public methods

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<SonstigesModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<SonstigesModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Passes when VorherigeUeberpruefung equals false. Otherwise FruehereUeberpruefungen must
        /// be non-null with at least one entry.
        /// </summary>
        private bool NeinOderVorherigeUeberpruefung(SonstigesModel instance, object value)
        {
            return instance.VorherigeUeberpruefung.Equals(false) || (instance.FruehereUeberpruefungen != null && instance.FruehereUeberpruefungen.Count > 0);
        }
        #endregion
        #endregion
    }
}
