/*
 * Exported through MEF as the IValidator for AuftragSicherheitserklaerungModel, it declares
 * FluentValidation rules in the constructor. The Name, Vorname and birth-date/ID rules are skipped
 * when FromSecurityDeclaration is set. Whether DienststelleAmtsbezeichnung is required depends on
 * the document's order data. Validate runs the rules while holding the instance's Lock, and
 * ValidateEx runs them without it.
 */
using System.ComponentModel.Composition;
using Else.Base.Types;
using FluentValidation;
using Else.Model.Models;
using Else.Base.MasterData;
using Else.Model.Interfaces;
using Else.Validation.Utils;

namespace Else.Validation.Validators;

[Export(typeof(IValidator))]
[ExportMetadata("ModelType", typeof(AuftragSicherheitserklaerungModel))]
[ExportMetadata("ValidatorType", typeof(AuftragSicherheitserklaerungModelValidator))]
public class AuftragSicherheitserklaerungModelValidator : FluentAbstractValidatorEx<AuftragSicherheitserklaerungModel>
{
	public AuftragSicherheitserklaerungModelValidator()
	{
		// When covers the whole chain, so both NotEmpty and the 54-character limit are skipped for
		// FromSecurityDeclaration; WithMessage replaces only the Length message.
		RuleFor(x => x.Name).NotEmpty().Length(0, 54).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge).When(x => !x.FromSecurityDeclaration);
		RuleFor(x => x.Vorname).NotEmpty().Length(0, 26).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge).When(x => !x.FromSecurityDeclaration);
		// The field's own value is ignored: the rule passes when
		// GeburtsdatumOderPersonenKennfiffer is valid, or otherwise only when GeburtsDatum is set.
		RuleFor(x => x.GeburtsDatumPKText).Must((instance, value) => OneOfPersonIdOrBirthdayValid(instance, value))
		.WithMessage(ResourceLib.Properties.Resources.validation_PK_oder_Geburtsdatum_gueltig).When(x => !x.FromSecurityDeclaration);
		// Required only if the document holds order data not in Actualized mode and the status key
		// calls for a rank; a null Status passes a null key.
		RuleFor(x => x.DienststelleAmtsbezeichnung).NotEmpty().When(x => HasActiveAuftragsdaten(x) && Model.MasterData.Keys.ErfordertDienstgrad(x.Status?.Key));
		RuleFor(x => x.DienststelleAmtsbezeichnung).Length(0, 30).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
		RuleFor(x => x.Personalnummer).Length(8).When(x => !string.IsNullOrEmpty(x.Personalnummer)).WithMessage(ResourceLib.Properties.Resources.exact_digit_length_error);
		RuleFor(x => x.Status).NotNull();
	}

	public override FluentValidation.Results.ValidationResult Validate(ValidationContext<AuftragSicherheitserklaerungModel> context)
	{
		lock (context.InstanceToValidate.Lock)
		{
			return base.Validate(context);
		}
	}

	public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<AuftragSicherheitserklaerungModel> context)
	{
		return base.Validate(context);
	}

	private bool HasActiveAuftragsdaten(AuftragSicherheitserklaerungModel ase)
	{
		var result = DocumentModel.GetDocumentProperty<IAuftragsdatenModel>(ase, dm => dm.Auftragsdaten, null);
		return result is not null && result.UeberpruefungsModus != Model.Types.DeclarationModus.Actualized;
	}

	private bool OneOfPersonIdOrBirthdayValid(AuftragSicherheitserklaerungModel instance, string value)
	{
		if (!instance.GeburtsdatumOderPersonenKennfiffer.IsValid)
		{
			return instance.GeburtsDatum.HasValue;
		}
		return true;
	}
}
