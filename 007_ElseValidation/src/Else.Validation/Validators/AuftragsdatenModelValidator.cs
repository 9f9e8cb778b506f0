/*
 * Validates an AuftragsdatenModel with FluentValidation rules and is exported through MEF as an
 * IValidator. The constructor registers every rule once: photo kinds, consent flags and consent
 * dates for the person, the mbP and the partner, text lengths, required enum choices, checkboxes
 * driven by SiBeSueFlags, and appointment dates. Validate and ValidateEx lock on the model's own
 * Lock and return an empty result when ValidateAuftragsdaten is false. The two photo predicates
 * write their computed validity back into the model, so running validation changes the instance.
 */
namespace Else.Validation.Validators
{
    using global::System;
    using global::System.Collections.Generic;
    using global::FluentValidation;
    using global::FluentValidation.Results;
    using global::System.Linq.Expressions;
    using global::System.ComponentModel.Composition;
    using Else.ResourceLib.Properties;
    using Else.Base.Model;
    using Else.Base.MasterData;
    using Else.Base.Types;
    using Else.Model.Models;
    using Else.Model.Types;

    /// <summary>
    /// The metadata records the model type and this validator type alongside the IValidator export.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(AuftragsdatenModel))]
    [ExportMetadata("ValidatorType", typeof(AuftragsdatenModelValidator))]
    public class AuftragsdatenModelValidator : FluentAbstractValidatorEx<AuftragsdatenModel>
    {

        #region Ctor

        public AuftragsdatenModelValidator()
            : base()
        {
            // --- Biometrische Passbilder ---
            this.RuleFor(x => x.LichtbildArtGueltigBp)
                .Must(PhotoKindValidBp)
                .WithMessage(Resources.validation_EnumWert_fehlt);

            // The predicate ignores the property's current value, recomputes it from
            // LichtbildArtMbp and stores it back. When MbpLichtbildErforderlich is false the rule
            // is skipped, so LichtbildArtGueltigMbp keeps whatever value it had.
            this.RuleFor(x => x.LichtbildArtGueltigMbp)
                .Must(PhotoKindValidMbp)
                .WithMessage(Resources.validation_EnumWert_fehlt)
                .When(x => MbpLichtbildErforderlich(x));

            // --- Anlage C15 --- 
            this.RuleFor(x => x.AnlageC15Vorhanden)
                .NotNull();

            // Both the condition and the message are read from SiBeSueFlags when validation runs,
            // so changing the flags changes the outcome without rebuilding the rules.
            this.RuleFor(x => x.Taetigkeitsbezeichnung)
                .NotNull()
                .When(x => x.SiBeSueFlags.Taetigkeit.Required && x.SiBeSueFlags.Taetigkeit.Enabled)
                .WithMessage(x => x.SiBeSueFlags.Taetigkeit.RequiredMessage);

            // --- Biometrische Daten Betroffener ---
            this.RuleFor(x => x.BPHatZugestimmt)
                .NotNull()
                .NotEqual(false)
                .WithMessage(Resources.validation_bP_muss_zustimmen);

            // A null consent counts as not given, so the date is checked only after an explicit
            // true. The custom message belongs to Must; NotNull keeps its default message.
            this.RuleFor(x => x.DatumDerBpZustimmung)
                .NotNull()
                .Must(NotInFuture)
                .WithMessage(Resources.validation_nicht_in_der_Zukunft)
                .When(x => x.BPHatZugestimmt.GetValueOrDefault(false));

            // --- Biometrische Daten Mandant ---
            this.RuleFor(x => x.MbPHatZugestimmt)
                .NotNull()
                .When(x => x.HatMbP);

            // A refusal is an error only when HatSicherMbP holds. With HatMbP true and
            // HatSicherMbP false, false passes and only null fails.
            this.RuleFor(x => x.MbPHatZugestimmt)
                .NotEqual(false)
                .WithMessage(Resources.validation_mbP_muss_zustimmen)
                .When(x => x.HatSicherMbP);

            // The date is checked only when an mbP exists and has agreed; it may not lie after the
            // document's own "today".
            this.RuleFor(x => x.DatumDerMbPZustimmung)
                .NotNull()
                .Must(NotInFuture)
                .WithMessage(Resources.validation_nicht_in_der_Zukunft)
                .When(x => x.HatMbP && x.MbPHatZugestimmt.GetValueOrDefault(false));

            // --- Biometrische Daten Partner ---
            this.RuleFor(x => x.PartnerHatZugestimmt)
                .NotNull()
                .When(x => x.HatPartner);

            // The partner rules mirror the mbP pair: null fails under HatPartner, and false fails
            // only under HatSicherPartner.
            this.RuleFor(x => x.PartnerHatZugestimmt)
                .NotEqual(false)
                .WithMessage(Resources.validation_Partner_muss_zustimmen)
                .When(x => x.HatSicherPartner);

            this.RuleFor(x => x.DatumDerPartnerZustimmung)
                .NotNull()
                .Must(NotInFuture)
                .WithMessage(Resources.validation_nicht_in_der_Zukunft)
                .When(x => x.HatPartner && x.PartnerHatZugestimmt.GetValueOrDefault(false));

            // --- Personal Bearbeitende Stelle ---
            this.RuleFor(x => x.PersonalBearbeitendeStelle)
                .NotEmpty();

            // The length check has its own message, separate from NotEmpty above, so an over-long
            // value reports the max-length text.
            this.RuleFor(x => x.PersonalBearbeitendeStelle)
                .Length(0, 90)
                .WithMessage(Resources.validation_max_Laenge);

            // --- Zu überprüfendes Dokument ---
            this.RuleFor(x => x.SiBeUeberpruefungsArt)
                .NotEqual(x => DeclarationCheckKind.Undefined)
                .WithMessage(Resources.validation_EnumWert_fehlt);

            this.RuleFor(x => x.UeberpruefungsModus)
                .NotEqual(x => DeclarationModus.Undefined)
                .WithMessage(Resources.validation_EnumWert_fehlt);

            // A repetition kind is required only in Repeated mode; in any other mode Undefined is
            // accepted.
            this.RuleFor(x => x.WiederholungsArt)
                .NotEqual(x => RepeatedNumber.Undefined)
                .WithMessage(Resources.validation_EnumWert_fehlt)
                .When(x => x.UeberpruefungsModus == DeclarationModus.Repeated);

            // Free text is required whenever a Taetigkeitsbezeichnung object is present, whatever
            // the SiBeSueFlags say.
            this.RuleFor(x => x.TaetigkeitFreitext)
                .NotEmpty()
                .When(x => HasTaetigkeitsbezeichnung(x));

            this.RuleFor(x => x.TaetigkeitFreitext)
                .Length(0, 90)
                .WithMessage(Resources.validation_max_Laenge);

            // --- Beamtenverhältnis, Soldat oder Sonstiges öffentlich-rechtliches Dienstverhältnis ---
            this.RuleFor(x => x.SEinstUe)
                .Must(s => s.HasValue && s.Value)
                .When(x => x.SiBeSueFlags.SEinstUe.Required && x.SiBeSueFlags.SEinstUe.Enabled)
                .WithMessage(x => x.SiBeSueFlags.SEinstUe.RequiredMessage);

            // --- Beorderung nach § 4 ---
            this.RuleFor(x => x.BeorderungUe)
                .Must(s => s.HasValue && s.Value)
                .When(x => x.SiBeSueFlags.BeoHUe.Required && x.SiBeSueFlags.BeoHUe.Enabled)
                .WithMessage(x => x.SiBeSueFlags.BeoHUe.RequiredMessage);

            // --- Einstellung ohne Zwischenschaltung einer Beorderung ---
            this.RuleFor(x => x.DirektEinstUe)
                .Must(s => s.HasValue && s.Value)
                .When(x => x.SiBeSueFlags.DEinstUe.Required && x.SiBeSueFlags.DEinstUe.Enabled)
                .WithMessage(x => x.SiBeSueFlags.DEinstUe.RequiredMessage);

            // These four checkbox rules demand an explicit true; null and false both fail. They
            // apply only when the flag entry is both Required and Enabled.
            this.RuleFor(x => x.FunktionalerSaboSchutz)
                .Must(s => s.HasValue && s.Value)
                .When(x => x.SiBeSueFlags.FunktSaboSchutz.Required && x.SiBeSueFlags.FunktSaboSchutz.Enabled)
                .WithMessage(x => x.SiBeSueFlags.FunktSaboSchutz.RequiredMessage);

            // Beamtenverhältnis, Soldat oder Sonstiges öffentlich-rechtliches Dienstverhältnis
            this.RuleFor(x => x.EinstellungsterminDienstantritt)
                .NotNull()
                .When(x => x.SEinstUe.GetValueOrDefault(false));

            // Beorderung nach § 4
            this.RuleFor(x => x.BeorderungAntritt)
                .NotNull()
                .When(x => x.BeorderungUe.GetValueOrDefault(false));

            this.RuleFor(x => x.BeorderungEnde)
                .NotNull()
                .When(x => x.BeorderungUe.GetValueOrDefault(false));

            // Applies only when a start date exists. For example, a start on the 10th and an end
            // on the 9th fails, while the same day passes.
            this.RuleFor(x => x.BeorderungEnde)
                .GreaterThanOrEqualTo(x => x.BeorderungAntritt)
                .When(x => x.BeorderungAntritt.HasValue);

            // Einstellung ohne Zwischenschaltung einer Beorderung
            this.RuleFor(x => x.DirektEinstellungsterminDienstantritt)
                .NotNull()
                .When(x => x.DirektEinstUe.GetValueOrDefault(false));

            // --- Überprüfende Behörde ---
            this.RuleFor(x => x.SiBeDienststelle)
                .NotEmpty()
                .When(x => x.SEinstUe.GetValueOrDefault() || x.BeorderungUe.GetValueOrDefault() || x.DirektEinstUe.GetValueOrDefault());

            // A service office is required as soon as any of the three appointment checkboxes is
            // true.
            this.RuleFor(x => x.SiBeDienststelle)
                .Length(0, 200)
                .WithMessage(Resources.validation_max_Laenge);
        }

        #endregion

        #region Operations        
        public override ValidationResult Validate(ValidationContext<AuftragsdatenModel> context)
        {
            // Holding the model's Lock stops other code that uses the same lock from changing the
            // instance while the rules read it and the photo predicates write to it.
            lock (context.InstanceToValidate.Lock)
            {
                if (!context.InstanceToValidate.ValidateAuftragsdaten)
                {
                    // An empty ValidationResult is valid, so switching validation off also skips
                    // the photo-flag write-backs.
                    return new ValidationResult();
                }

                return base.Validate(context);
            }
        }

        public override ValidationResult ValidateEx(ValidationContext<AuftragsdatenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                // Same guard as Validate, but it calls base.Validate directly. Monitor locks are
                // re-entrant, so nested use on one thread does not block.
                return context.InstanceToValidate.ValidateAuftragsdaten ? base.Validate(context) : new ValidationResult();
            }
        }

        #endregion

        #region Private Operations

        /// <summary>
        /// The value argument is unused. Only ElectronicalPhoto and PhysicalPhoto count as valid,
        /// and the result is stored on the instance before it is returned.
        /// </summary>
        bool PhotoKindValidBp(AuftragsdatenModel instance, bool value)
        {
            instance.LichtbildArtGueltigBp = instance.LichtbildArtBp == PhotoKind.ElectronicalPhoto || instance.LichtbildArtBp == PhotoKind.PhysicalPhoto;
            return instance.LichtbildArtGueltigBp;
        }

        bool PhotoKindValidMbp(AuftragsdatenModel instance, bool value)
        {
            instance.LichtbildArtGueltigMbp = instance.LichtbildArtMbp == PhotoKind.ElectronicalPhoto || instance.LichtbildArtMbp == PhotoKind.PhysicalPhoto;
            return instance.LichtbildArtGueltigMbp;
        }

        /// <summary>
        /// A null date passes here because presence is enforced by the separate NotNull rules.
        /// </summary>
        bool NotInFuture(AuftragsdatenModel instance, Date? value, ValidationContext<AuftragsdatenModel> context)
        {
            if (value.HasValue)
            {
                // The reference date comes from the document model, not from the system clock. A
                // date equal to it passes; only a strictly later one fails.
                var docToday = DocumentModel.GetDocumentHeute(instance);
                if (value.Value > docToday)
                    return false;
            }

            return true;
        }

        static bool HasTaetigkeitsbezeichnung(AuftragsdatenModel instance)
        {
            // This is a plain reference test; an empty object still counts as present.
            return !object.ReferenceEquals(instance.Taetigkeitsbezeichnung, null); 
        }

        /// <summary>
        /// The branches are checked in order, and the first match decides. Ue1 wins even when an
        /// mbP exists. Undefined forces the photo check.
        /// </summary>
        static bool MbpLichtbildErforderlich(AuftragsdatenModel instance)
        {
            bool result = false;
            
            if (instance.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue1)
            {
                result = false;
            }
            else if (instance.SiBeUeberpruefungsArt == DeclarationCheckKind.Undefined)
            {
                result = true;
            }
            else if (!instance.HatMbP)
            {
                // Without an mbP no photo is needed for any defined check kind other than Ue1.
                result = false;
            }
            else if (!instance.MbPHatZugestimmt.HasValue || instance.MbPHatZugestimmt.GetValueOrDefault())
            {
                // Unanswered consent (null) is treated like consent given, so the photo stays
                // required until an explicit false.
                result = true;
            }
            else if (instance.HatSicherMbP)
            {
                // A refusal still requires the photo when the mbP is certain. For example, a
                // defined kind other than Ue1, with HatMbP true, consent false and HatSicherMbP
                // false, falls through every branch and returns false.
                result = true;
            }

            return result;
        }
        #endregion
    }
}
