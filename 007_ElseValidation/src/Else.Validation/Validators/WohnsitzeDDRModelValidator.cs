/*
 * Validates the section on former residences in the GDR and is exported through MEF like the other
 * model validators. The section must either state that there were none or list at least one
 * residence, unless the relevant disclosure flag is off. ValidateEx calls base.Validate directly
 * and takes no lock.
 */
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Results;
using Else.Base.Utils;
using Else.Model.Models;
using Else.Base;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Validation.Utils;
using Else.ResourceLib.Properties;

namespace Else.Validation.Validators;

[Export(typeof(IValidator))]
[ExportMetadata("ModelType", typeof(WohnsitzeDDRModel))]
[ExportMetadata("ValidatorType", typeof(WohnsitzeDDRModelValidator))]
public class WohnsitzeDDRModelValidator : FluentAbstractValidatorEx<WohnsitzeDDRModel>
{
    public WohnsitzeDDRModelValidator()
    {
        RuleFor(x => x.KeineDDR)
            .NotNull()
            .Must(KeineDDROderWohnsitzeDDR).WithMessage(Resources.validation_keine_oder_Daten);
        RuleFor(x => x.UIAnschrift)
            .Length(0, 250).WithMessage(Resources.validation_max_Laenge);
        // An address text is required only when the section is active and AuskunftWohnsitzDDR is
        // set.
        RuleFor(x => x.UIAnschrift).NotEmpty().When(x => x.IstAktiv && x.AuskunftWohnsitzDDR);
    }

    public override ValidationResult ValidateEx(ValidationContext<WohnsitzeDDRModel> context)
    {
        return base.Validate(context);
    }

    /// <summary>
    /// Ignores the passed value and reads the instance's fields directly.
    /// </summary>
    private bool KeineDDROderWohnsitzeDDR(WohnsitzeDDRModel instance, bool? value)
    {
        if (!instance.IstLebenspartnerWohnsitz && !instance.AuskunftBetroffenePersonWohnsitzDDR)
        {
            return true;
        }
        if (instance.IstLebenspartnerWohnsitz && !instance.AuskunftLebenspartnerWohnsitzDDR)
        {
            return true;
        }
        // For example, with a partner residence, the partner flag set, KeineDDR false and an empty
        // WohnsitzeDDR list, the rule fails.
        return instance.KeineDDR.GetValueOrDefault() || (instance.WohnsitzeDDR != null && instance.WohnsitzeDDR.Count > 0);
    }
}
