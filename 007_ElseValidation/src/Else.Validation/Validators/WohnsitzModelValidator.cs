/*
 * Validates a residence address with FluentValidation rules and is exported through MEF with
 * metadata naming the model and validator types. Length and presence rules apply to every address.
 * Postal code, city and federal state are checked only when MDState.IstDeutschland returns true
 * for the model's Staat. Postal code and city mismatches against master data carry a
 * ValidationInfo warning state, which MasterDataUtils.IsError inspects when sorting warnings from
 * errors. Both validation entry points hold the model's Lock while the rules run.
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
[ExportMetadata("ModelType", typeof(WohnsitzModel))]
[ExportMetadata("ValidatorType", typeof(WohnsitzModelValidator))]
public class WohnsitzModelValidator : FluentAbstractValidatorEx<WohnsitzModel>
{
    public WohnsitzModelValidator()
    {
        RuleFor(x => x.Strasse).NotEmpty().Length(1, 50).WithMessage(Resources.validation_max_Laenge);
        RuleFor(x => x.Hausnummer).NotEmpty().Length(1, 9).WithMessage(Resources.validation_max_Laenge);
        RuleFor(x => x.Postleitzahl).NotEmpty().Length(1, 8);
        // The warning state records whether the user has confirmed the value that is not from the
        // list.
        RuleFor(x => x.Postleitzahl).Must(plz => MasterDataUtils.IsExactZip(plz))
                                        .When(x => MDState.IstDeutschland(x.Staat))
                                        .WithState(x => ValidationInfo.Warning(x.PlzNotFromListConfirmed))
                                        .WithMessage(Resources.validation_plz_nicht_aus_Liste);
        RuleFor(x => x.Ort).NotEmpty().Length(1, 50).WithMessage(Resources.validation_max_Laenge);
        RuleFor(x => x.Ort).Must(city => MasterDataUtils.IsExactCity(city))
                                        .When(x => MDState.IstDeutschland(x.Staat))
                                        .WithState(x => ValidationInfo.Warning(x.CityNotFromListConfirmed))
                                        .WithMessage(Resources.validation_Ort_nicht_aus_Liste);
        RuleFor(x => x.Kreis).NotEmpty().Length(1, 50).WithMessage(Resources.validation_max_Laenge);
        // A null Staat passes when StaatText is filled. For example, Staat null with StaatText
        // empty fails with notempty_error.
        RuleFor(x => x.Staat).Must(StateIsNotEmpty).WithMessage(Resources.notempty_error);
        RuleFor(x => x.StaatText).Length(0, 50).WithMessage(Resources.validation_max_Laenge);
        RuleFor(x => x.Bundesland).NotEmpty()
                                    .When(x => MDState.IstDeutschland(x.Staat));
    }

    public override ValidationResult Validate(ValidationContext<WohnsitzModel> context)
    {
        // The lock keeps other code that locks on the same object from changing the model while
        // the rules read its properties.
        lock (context.InstanceToValidate.Lock)
        {
            return base.Validate(context);
        }
    }

    public override ValidationResult ValidateEx(ValidationContext<WohnsitzModel> context)
    {
        lock (context.InstanceToValidate.Lock)
        {
            return base.Validate(context);
        }
    }
    /// <summary>
    /// Uses the rule overload that receives the whole instance, because the check needs StaatText
    /// as well as the property value.
    /// </summary>
    private bool StateIsNotEmpty(WohnsitzModel instance, MDState value, ValidationContext<WohnsitzModel> context)
    {
        return value != null || !string.IsNullOrEmpty(instance.StaatText);
    }
}
