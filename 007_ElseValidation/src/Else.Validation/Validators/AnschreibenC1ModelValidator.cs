/*
 * Declares the validation rules for AnschreibenC1Model and exports the validator through MEF
 * metadata keyed by model type and validator type. The constructor registers each rule once.
 * ValidateEx then runs all of them through the base Validate and returns the result as is.
 */
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using FluentValidation;
using FluentValidation.Results;
using System.ComponentModel.Composition;

namespace Else.Validation.Validators
{
  [Export(typeof(IValidator))]
  [ExportMetadata("ModelType", typeof(AnschreibenC1Model))]
  [ExportMetadata("ValidatorType", typeof(AnschreibenC1ModelValidator))]

  public class AnschreibenC1ModelValidator : FluentAbstractValidatorEx<AnschreibenC1Model>
  {
    public AnschreibenC1ModelValidator()
    {
      // Only null fails NotNull, so an explicit false still counts as an answer.
      RuleFor(x => x.AnlageSiErklGefordert)
          .NotNull();

      RuleFor(x => x.AnlageC15Gefordert)
        .NotNull();

      // NotEmpty and Length are separate rules, so each reports its own message. For example, a
      // 55-character name fails only the Length(0, 54) rule, and an empty name fails only
      // NotEmpty.
      RuleFor(x => x.Name)
       .NotEmpty();

      RuleFor(x => x.Name).Length(0, 54)
        .WithMessage(Resources.validation_max_Laenge);

      RuleFor(x => x.Vorname)
        .NotEmpty();

      RuleFor(x => x.Vorname).Length(0, 26)
        .WithMessage(Resources.validation_max_Laenge);

      // The address fields have only length caps, so an empty address passes.
      RuleFor(x => x.Strasse).Length(0, 50)
      .WithMessage(Resources.validation_max_Laenge);

      RuleFor(x => x.Hausnummer).Length(0, 20)
      .WithMessage(Resources.validation_max_Laenge);

      RuleFor(x => x.Ort).Length(0, 50)
      .WithMessage(Resources.validation_max_Laenge);

      RuleFor(x => x.Postleitzahl).Length(0, 8)
       .WithMessage(Resources.validation_max_Laenge);

      RuleFor(x => x.DerzeitigeNichtZukuenftigeTaetigkeit)
        .NotNull();

      RuleFor(x => x.Taetigkeit)
       .NotEmpty();

      RuleFor(x => x.Taetigkeit).Length(0, 90)
        .WithMessage(Resources.validation_max_Laenge);

      // Any member other than Undefined passes, and Undefined gets the missing-enum-value message.
      RuleFor(x => x.Ueberprüfungsmodus).NotEqual(_ => DeclarationModus.Undefined)
       .WithMessage(Resources.validation_EnumWert_fehlt);

      RuleFor(x => x.UeberpruefungsArt).NotEqual(_ => DeclarationCheckKind.Undefined)
         .WithMessage(Resources.validation_EnumWert_fehlt);

      RuleFor(x => x.ElseGefordert)
        .NotNull();
      
      RuleFor(x => x.AusfuellenGefordert)
        .NotNull();

      RuleFor(x => x.ElektronischesLichtbildGefordert)
        .NotNull();

      RuleFor(x => x.PassbilderGefordert)
        .NotNull();

      RuleFor(x => x.ReferenzpersonenGefordert)
        .NotNull();

      RuleFor(x => x.LebenspartnerDatenGefordert)
        .NotNull();

      RuleFor(x => x.LebenspartnerZustimmungGefordert)
        .NotNull();

      RuleFor(x => x.HinweisC15)
        .NotNull();
    }

    public override ValidationResult ValidateEx(ValidationContext<AnschreibenC1Model> context)
    {
      // The context goes straight to the base validator, and ValidateEx adds no steps of its own.
      var validationResult = Validate(context);
      return validationResult;
    }
  }
}
