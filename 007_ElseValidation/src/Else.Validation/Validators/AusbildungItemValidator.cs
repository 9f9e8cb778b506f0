/*
 * Exported through MEF as the IValidator for AusbildungItem, it checks an item's dates and
 * location fields. Both dates must be set, must lie no later than the document's current month,
 * and must be in order. RequiresLocation decides whether NameBezeichnung, Ort, Staat and
 * Taetigkeit are mandatory, and whether the German zip and city list checks run. Validate and
 * ValidateEx both run the rules while holding the item's Lock.
 */
using System.ComponentModel.Composition;
using Else.Base.Types;
using Else.Base.Validation;
using FluentValidation;
using Else.Model.Items;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.Validation.Utils;
using Else.Model;
using FluentValidation.Internal;

namespace Else.Validation.Validators;

[Export(typeof(IValidator))]
[ExportMetadata("ModelType", typeof(AusbildungItem))]
[ExportMetadata("ValidatorType", typeof(AusbildungItemValidator))]
public class AusbildungItemValidator : FluentAbstractValidatorEx<AusbildungItem>
{
	public AusbildungItemValidator()
	{
		// NotNull and Must both run on a null value, but NotInFuture passes null, so only the
		// NotNull failure appears.
		RuleFor(x => x.VonDatum).NotNull().Must((instance, value, context) => NotInFuture(instance, value, context))
		   .WithMessage(ResourceLib.Properties.Resources.validation_nicht_in_der_Zukunft);
		RuleFor(x => x.BisDatum).NotNull().Must((instance, value, context) => NotInFuture(instance, value, context))
		   .WithMessage(ResourceLib.Properties.Resources.validation_nicht_in_der_Zukunft);
		RuleFor(x => x.BisDatum).GreaterThanOrEqualTo(x => x.VonDatum).When(x => x.VonDatum.HasValue);
		RuleFor(x => x.NameBezeichnung).Length(0, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
		RuleFor(x => x.NameBezeichnung).NotEmpty().When(x => RequiresLocation(x));
		RuleFor(x => x.Strasse).Length(0, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
		RuleFor(x => x.Hausnummer).Length(0, 20).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
		RuleFor(x => x.Postleitzahl).Length(0, 8).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
		// Runs only for Germany with a required location, and the failure carries a
		// ValidationInfo.Warning state built from PlzNotFromListConfirmed.
		RuleFor(x => x.Postleitzahl).Must(plz => MasterDataUtils.IsExactZip(plz)).When(x => Model.MasterData.MDState.IstDeutschland(x.Staat) && RequiresLocation(x))
		    .WithState(x => ValidationInfo.Warning(x.PlzNotFromListConfirmed, null)).WithMessage(ResourceLib.Properties.Resources.validation_plz_nicht_aus_Liste);
		// When applies to both validators, so an empty or long city is accepted whenever
		// RequiresLocation is false.
		RuleFor(x => x.Ort).NotEmpty().Length(0, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge).When(x => RequiresLocation(x));
		RuleFor(x => x.Ort).Must(city => MasterDataUtils.IsExactCity(city)).When(x => Model.MasterData.MDState.IstDeutschland(x.Staat) && RequiresLocation(x))
		   .WithState(x => ValidationInfo.Warning(x.CityNotFromListConfirmed, null)).WithMessage(ResourceLib.Properties.Resources.validation_Ort_nicht_aus_Liste);
		// Passes when a master-data state is chosen or when free text is in StaatText.
		RuleFor(x => x.Staat).Must((instance, value, context) => StateIsNotEmpty(instance, value, context))
		  .WithMessage(ResourceLib.Properties.Resources.notempty_error).When(x => RequiresLocation(x));
		RuleFor(x => x.StaatText).Length(0, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
        RuleFor(x => x.Taetigkeit).NotEmpty().When(x => RequiresLocation(x));
        RuleFor(x => x.Taetigkeit).Length(0, 35).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
    }

	public override FluentValidation.Results.ValidationResult Validate(ValidationContext<AusbildungItem> context)
	{
		lock (context.InstanceToValidate.Lock)
		{
			return base.Validate(context);
		}
	}

	public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<AusbildungItem> context)
	{
		lock (context.InstanceToValidate.Lock)
		{
			return base.Validate(context);
		}
	}

	private bool NotBeforeSchoolEnd(AusbildungItem instance, YearMonth? value, ValidationContext<AusbildungItem> context)
	{
		if (value.HasValue && instance.ParentModel is IAusbildungModel model && model.Schulentlassung.HasValue && value.Value < model.Schulentlassung.Value)
				return false;
		return true;
	}

	/// <summary>
	/// Compares against the document's current date from GetDocumentHeute, cut to a YearMonth. The
	/// current month itself passes, only later months fail, and a null value passes.
	/// </summary>
	private bool NotInFuture(AusbildungItem instance, YearMonth? value, ValidationContext<AusbildungItem> context)
	{
		if (value.HasValue)
		{
			var today = DocumentModel.GetDocumentHeute(instance.ParentModel);
			if (value.Value > new YearMonth(today))
				return false;
		}
		return true;
	}

	private bool StateIsNotEmpty(AusbildungItem instance, Model.MasterData.MDState value, ValidationContext<AusbildungItem> context)
	{
		return value is not null || !string.IsNullOrEmpty(instance.StaatText);
	}

	/// <summary>
	/// A NichtBeschaeftigung entry with both dates in order needs a location only if it spans at
	/// least three months; every other case needs one.
	/// </summary>
	private static bool RequiresLocation(AusbildungItem instance)
	{
		if (instance.NichtBeschaeftigung == true && instance.VonDatum.HasValue && instance.BisDatum.HasValue && instance.BisDatum.Value >= instance.VonDatum.Value)
		{
			// Example: VonDatum in month M and BisDatum in M+2 gives M+3 > M+2, so the method
			// returns false. With BisDatum in M+3 the comparison is false, so it returns true.
			return instance.VonDatum.Value.AddMonths(3) > instance.BisDatum.Value ? false : true;
		}
		return true;
	}
}
