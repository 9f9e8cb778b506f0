/*
 * Defines two FluentValidation validators for relationship models, each exported through MEF as
 * IValidator with metadata naming its model and validator types. Their constructors register the
 * rules. At validation time each override takes the model's Lock object before running those
 * rules, so the model is read under the same lock other code can use to guard it. The first
 * validator pairs required yes/no answers with remarks and follow-up flags that apply only when an
 * answer is yes.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Results;
using Else.ResourceLib.Properties;
using Else.Model.Models;
using Else.Model;
using System.Collections.Generic;
using Else.Model.MasterData;


namespace Else.Validation.Validators
{
    /// <summary>
    /// The ModelType and ValidatorType metadata let a MEF consumer pick this validator for
    /// BeziehungenInStaatenModel instances.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(BeziehungenInStaatenModel))]
    [ExportMetadata("ValidatorType", typeof(BeziehungenInStaatenModelValidator))]
    public class BeziehungenInStaatenModelValidator : FluentAbstractValidatorEx<BeziehungenInStaatenModel>
    {
        /// <summary>
        /// Upper length for both remark fields, used by the Length rules below.
        /// </summary>
        public const int MaxLengthBemerkung = 200;

        public BeziehungenInStaatenModelValidator()
        {
            // Eine Reise wurde von der Person selbst unternommen
            RuleFor(x => x.Reisen)
                .Must((instance, value) => NeinOderReisen(instance, value))   // Nein oder Reisen-Liste darf nicht leer sein
                .WithMessage(Resources.validation_nein_oder_Daten);

            // A null answer fails here. The dependent rules below use GetValueOrDefault(false), so
            // they treat null like no and this is the only error reported.
            RuleFor(x => x.AngehoerigeInStaaten).NotNull();
            // When the answer is yes, the remark must be non-empty and at most MaxLengthBemerkung
            // characters. Each WithMessage attaches to the validator directly before it.
            RuleFor(x => x.BemerkungZuAngehoerigen).NotEmpty().WithMessage(Resources.validation_optional_anzugebendes_Objekt)
                .Length(1, MaxLengthBemerkung).WithMessage(Resources.validation_max_Laenge)
                .When(x => x.AngehoerigeInStaaten.GetValueOrDefault(false));
            // With a yes answer, the remark must no longer be flagged as needing rework.
            RuleFor(x => x.BemerkungZuAngehoerigenNachbearbeitungErforderlich).Equal(false).WithMessage(Resources.validation_Bemerkung_Nachbearbeitung_erforderlich)
                .When(x => x.AngehoerigeInStaaten.GetValueOrDefault(false));

            RuleFor(x => x.SonstigeBeziehungenZuStaaten).NotNull();
            RuleFor(x => x.BemerkungZuSonstigeBeziehungen).NotEmpty().WithMessage(Resources.validation_optional_anzugebendes_Objekt)
             .Length(1, MaxLengthBemerkung).WithMessage(Resources.validation_max_Laenge)
             .When(x => x.SonstigeBeziehungenZuStaaten.GetValueOrDefault(false));
            RuleFor(x => x.BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich).Equal(false).WithMessage(Resources.validation_Bemerkung_Nachbearbeitung_erforderlich)
                .When(x => x.SonstigeBeziehungenZuStaaten.GetValueOrDefault(false));
        }

        /// <inheritdoc />
        public override ValidationResult Validate(ValidationContext<BeziehungenInStaatenModel> context)
        {
            // Holding the instance's Lock for the entire run keeps reads consistent with any other
            // code that locks the same object.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <inheritdoc />
        public override ValidationResult ValidateEx(ValidationContext<BeziehungenInStaatenModel> context)
        {
            // Takes the same lock, then runs the plain base.Validate path.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        // Eine Reise wurde von der Person selbst unternommen
        private bool NeinOderReisen(BeziehungenInStaatenModel instance, object value)
        {
            // Passes when ReisenInStaaten equals false. Otherwise Reisen must be non-null and hold
            // at least one entry.
            return instance.ReisenInStaaten.Equals(false) || (instance.Reisen != null && instance.Reisen.Count > 0);
        }
    }


    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(BeziehungenVerfassungsfeindlicheOrganisationenModel))]
    [ExportMetadata("ValidatorType", typeof(BeziehungenVerfassungsfeindlicheOrganisationenModelValidator))]
    public class BeziehungenVerfassungsfeindlicheOrganisationenModelValidator : FluentAbstractValidatorEx<BeziehungenVerfassungsfeindlicheOrganisationenModel>
    {
        public BeziehungenVerfassungsfeindlicheOrganisationenModelValidator()
        {
            // Both answers only have to be set; no further rules depend on them.
            RuleFor(x => x.Beziehungen).NotNull();
            RuleFor(x => x.Gespraech).NotNull();
        }

        /// <inheritdoc />
        public override ValidationResult Validate(ValidationContext<BeziehungenVerfassungsfeindlicheOrganisationenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <inheritdoc />
        public override ValidationResult ValidateEx(ValidationContext<BeziehungenVerfassungsfeindlicheOrganisationenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
    }
}
