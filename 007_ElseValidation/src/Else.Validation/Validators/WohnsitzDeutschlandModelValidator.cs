/*
 * Validates a domestic residence model. The constructor rules require either residences or the
 * "none" flag, and the same for DDR residences when that information is requested. They also cap
 * the address text at 250 characters and require it when DDR information is active. ValidateEx
 * runs these rules and then WohnsitzBaseModelValidator.ValidateEx on the same context, appending
 * its failures so the gap and current-residence findings are included.
 */
namespace Else.Validation.Validators
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Else.Base.Validation;
    using Else.Model;
    using Else.Model.Models;
    using Else.Model.Types;
    using Else.Model.WohnsitzRechner;
    using FluentValidation;
    using FluentValidation.Results;
    using IValidator = FluentValidation.IValidator;
    using ValidationResult = FluentValidation.Results.ValidationResult;
    using ValidationFailure = FluentValidation.Results.ValidationFailure;
    using Else.ResourceLib.Properties;
    using Else.Model.Items;

    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(WohnsitzDeutschlandModel))]
    [ExportMetadata("ValidatorType", typeof(WohnsitzDeutschlandModelValidator))]
    public class WohnsitzDeutschlandModelValidator : FluentAbstractValidatorEx<WohnsitzDeutschlandModel>
    {
        public WohnsitzDeutschlandModelValidator() : base()
        {
            // Rules inside When apply only to an active model; inactive models skip the residence
            // checks.
            When(x => x.IstAktiv, () =>
            {
                RuleFor(x => x.Wohnsitze)
                    .Must((instance, value) => KeineOderWohnsitze(instance, value))
                    .WithMessage(Resources.validation_keine_oder_Daten);
            });

            When(x => x.IstAktiv && x.AuskunftWohnsitzDDR, () =>
            {
                RuleFor(x => x.WohnsitzeDDR)
                    .Must((instance, value) => KeineDDROderWohnsitzeDDR(instance, value))
                    .WithMessage(Resources.validation_keine_oder_Daten);
            });

            // This length limit applies whether or not the model is active, and Length(0, 250)
            // accepts an empty or null value.
            RuleFor(x => x.UIAnschrift)
                .Length(0, 250)
                    .WithMessage(Resources.validation_max_Laenge);

            When(x => x.IstAktiv && x.AuskunftWohnsitzDDR, () =>
            {
                RuleFor(x => x.UIAnschrift)
                    .NotEmpty();
            });
        }

        public override ValidationResult Validate(ValidationContext<WohnsitzDeutschlandModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override ValidationResult ValidateEx(ValidationContext<WohnsitzDeutschlandModel> context)
        {
            // The base validator below locks the same object again. C# lock is reentrant on the
            // same thread, so the nested lock does not block.
            lock (context.InstanceToValidate.Lock)
            {
                ValidationResult result = base.Validate(context);

                // A new base validator is built on each call, and its failures are appended after
                // this class's own, keeping their order.
                WohnsitzBaseModelValidator viWsBase = new WohnsitzBaseModelValidator();
                ValidationResult vrWsBase = viWsBase.ValidateEx(context);
                foreach (ValidationFailure f in vrWsBase.Errors)
                {
                    result.Errors.Add(f);
                }

                return result;
            }
        }

        private bool KeineOderWohnsitze(WohnsitzDeutschlandModel instance, object value)
        {
            // The rule's value argument is ignored and the list is read from the instance; a null
            // list counts as empty.
            return instance.Keine.GetValueOrDefault(false) || (instance.Wohnsitze != null && instance.Wohnsitze.Count > 0);
        }

        private bool KeineDDROderWohnsitzeDDR(WohnsitzDeutschlandModel instance, object value)
        {
            // The DDR list is required only for the person the model belongs to. The subject's
            // flag decides for a subject model and the partner's flag for a partner model; when
            // that flag is off, the rule passes.
            if ((!instance.IstLebenspartnerWohnsitz && !instance.AuskunftBetroffenePersonWohnsitzDDR) ||
                (instance.IstLebenspartnerWohnsitz && !instance.AuskunftLebenspartnerWohnsitzDDR))
            {
                return true;
            }

            return instance.KeineDDR.GetValueOrDefault(false) || (instance.WohnsitzeDDR != null && instance.WohnsitzeDDR.Count > 0);
        }
    }
}
