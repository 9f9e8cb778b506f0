/*
 * Validates an AuftragNachberichtModel with FluentValidation and exports the validator through MEF
 * under IValidator, tagged with the model and validator types. The constructor registers every
 * rule inside one When block keyed on ValidateNachbericht, and both Validate overrides also return
 * an empty result when that flag is false, holding the model's Lock while rules run. Most rules
 * fire on nullable bool answers read with GetValueOrDefault, so an unanswered (null) flag counts
 * as false. Private predicates check groups of sibling flags, compare dates with the document's
 * own today, and size the free-text limit from WaffenausbildungsText.
 */
using FluentValidation;
using FluentValidation.Results;
using System;
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Models;
using Else.Model.Types;
using System.ComponentModel.Composition;
using static Else.ResourceLib.Properties.Resources;

namespace Else.Validation.Validators {

	/// <summary>
	/// The export metadata carries the model type and validator type next to the IValidator export.
	/// </summary>
	[Export(typeof(IValidator))]
	[ExportMetadata("ModelType", typeof(AuftragNachberichtModel))]
	[ExportMetadata("ValidatorType", typeof(AuftragNachberichtModelValidator))]
	public class AuftragNachberichtModelValidator : FluentAbstractValidatorEx<AuftragNachberichtModel> {

		#region Construction			
		/// <summary>
		/// Every rule sits inside When(ValidateNachbericht), so a model with that flag false yields
		/// no rule errors even on a path that bypasses the overrides below.
		/// </summary>
		public AuftragNachberichtModelValidator() {
			When(x => x.ValidateNachbericht, () => {
				RuleFor(x => x.BisherigeUeberpruefungsArt).NotEqual(x => DeclarationCheckKind.Undefined).WithMessage(validation_EnumWert_fehlt);
				// FluentValidation's Length lets null through, so this caps the text at 70
				// characters without making it required; the requirement comes only from the next
				// rule.
				RuleFor(x => x.TaetigkeitFreitext).Length(0, 70).WithMessage(validation_max_Laenge);
				// The error text is taken from SiBeSueFlags at validation time, and the field is
				// required only when the flag is both Required and Enabled.
				RuleFor(x => x.TaetigkeitFreitext).NotEmpty().WithMessage(x => x.SiBeSueFlags.Taetigkeit.RequiredMessage).When(x => x.SiBeSueFlags.Taetigkeit.Required && x.SiBeSueFlags.Taetigkeit.Enabled);

				// NotNull plus NotEqual(false) together demand true; a null answer fails only
				// NotNull, because null is not equal to false, so one message appears rather than
				// two.
				RuleFor(x => x.AktualisierungDerSicherheitserklaerung).NotNull().WithMessage(validation_weitere_Angaben_erforderlich).NotEqual(false).WithMessage(validation_weitere_Angaben_erforderlich).When(x => x.SiBeUeberpruefungsArt != DeclarationCheckKind.Undefined);

				// The same cross-field predicate is attached to each of the four change flags:
				// with SicherheitserheblicheVeraenderungen true and none of the four set, all four
				// fields get the error; setting any one clears all four.
				RuleFor(x => x.SicherheitserheblicheErkenntnisse).Must(AtLeastOneOfChanges).WithMessage(validation_mindestens_eine_Veraenderung).When(x=>x.SicherheitserheblicheVeraenderungen.GetValueOrDefault());
				RuleFor(x => x.Eheschliessung).Must(AtLeastOneOfChanges).WithMessage(validation_mindestens_eine_Veraenderung).When(x => x.SicherheitserheblicheVeraenderungen.GetValueOrDefault());
				RuleFor(x => x.Scheidung).Must(AtLeastOneOfChanges).WithMessage(validation_mindestens_eine_Veraenderung).When(x => x.SicherheitserheblicheVeraenderungen.GetValueOrDefault());
				RuleFor(x => x.AenderungDerPersoenlichenDaten).Must(AtLeastOneOfChanges).WithMessage(validation_mindestens_eine_Veraenderung).When(x => x.SicherheitserheblicheVeraenderungen.GetValueOrDefault());

				RuleFor(x => x.SiBeUeberpruefungsArt).NotEqual(DeclarationCheckKind.Undefined).WithMessage(validation_EnumWert_fehlt).When(x => x.AktualisierungDerSicherheitserklaerung.GetValueOrDefault());
				// WithMessage applies only to the Must step; NotNull reports the default message.
				// NotInFuture lets null pass, so NotNull is what makes the date required.
				RuleFor(x => x.DatumDerAktualisierungDerSicherheitserklaerung).NotNull().Must(NotInFuture).WithMessage(validation_nicht_in_der_Zukunft).When(x=> x.AktualisierungDerSicherheitserklaerung.GetValueOrDefault());

				// Same pattern as the change flags: at least one of the two outcome answers must
				// be true, and both fields are marked when neither is.
				RuleFor(x => x.AktualisierungErgabKeineVeraenderungen).Must(OneOfActualization).WithMessage(validation_mindestens_eine_Aktualisierung).When(x => x.AktualisierungDerSicherheitserklaerung.GetValueOrDefault());
				RuleFor(x => x.AktualisierungErgabBeigelegteVeraenderungen).Must(OneOfActualization).WithMessage(validation_mindestens_eine_Aktualisierung).When(x => x.AktualisierungDerSicherheitserklaerung.GetValueOrDefault());
				RuleFor(x => x.AnlageC15Beigefuegt).NotNull().When(x => x.AktualisierungErgabBeigelegteVeraenderungen.GetValueOrDefault());

				// Consent must be exactly true; null fails NotNull with the default text, false
				// fails NotEqual with the consent message.
				RuleFor(x => x.BetroffenePersonHatUeberpruefungZugestimmt).NotNull().NotEqual(false).WithMessage(validation_bP_muss_zustimmen).When(x => x.AktualisierungDerSicherheitserklaerung.GetValueOrDefault());
				RuleFor(x => x.DatumDerZustimmungDerBetroffenenPerson).NotNull().Must(NotInFuture).WithMessage(validation_nicht_in_der_Zukunft).When(x => x.BetroffenePersonHatUeberpruefungZugestimmt.GetValueOrDefault());

				// && binds tighter than ||, so this reads HatMbP || (!FromSecurityDeclaration &&
				// kind in the listed set). Example: HatMbP false, FromSecurityDeclaration false,
				// kind Ue2 gives an answer that is required; with FromSecurityDeclaration true it
				// is not.
				RuleFor(x => x.MbPHatZugestimmt).NotNull().When(x => x.AktualisierungDerSicherheitserklaerung.GetValueOrDefault() && (x.HatMbP || !x.FromSecurityDeclaration && (x.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3 || x.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2 || x.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2Sabotage || x.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2Erg || x.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3Erg || x.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3IE)));
				// Only an explicit false fails here, so a null answer passes this rule even when
				// HatSicherMbP is true.
				RuleFor(x => x.MbPHatZugestimmt).NotEqual(false).WithMessage(validation_mbP_muss_zustimmen).When(x => x.AktualisierungDerSicherheitserklaerung.GetValueOrDefault() && x.HatSicherMbP);
				RuleFor(x => x.DatumDerMbPZustimmung).NotNull().Must(NotInFuture).WithMessage(validation_nicht_in_der_Zukunft).When(x => x.MbPHatZugestimmt.GetValueOrDefault());

				// Mirrors the MbP rules, with Ue1 as the only kind that forces an answer when
				// HatPartner is false.
				RuleFor(x => x.PartnerHatZugestimmt).NotNull().When(x => x.AktualisierungDerSicherheitserklaerung.GetValueOrDefault() && (x.HatPartner || !x.FromSecurityDeclaration && x.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue1));
				RuleFor(x => x.PartnerHatZugestimmt).NotEqual(false).WithMessage(validation_Partner_muss_zustimmen).When(x => x.AktualisierungDerSicherheitserklaerung.GetValueOrDefault() && x.HatSicherPartner);
				RuleFor(x => x.DatumDerPartnerZustimmung).NotNull().Must(NotInFuture).WithMessage(validation_nicht_in_der_Zukunft).When(x => x.PartnerHatZugestimmt.GetValueOrDefault());

				RuleFor(x => x.DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit).NotNull().When(x => x.HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt.GetValueOrDefault());
				// Unconditional, but NotInFuture lets null through, so it only checks a date that
				// is present.
				RuleFor(x => x.DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit).Must(NotInFuture).WithMessage(validation_nicht_in_der_Zukunft);

				// The 2817 answers are tied to the 2817 retention flag and the 2818 answer to the
				// 2818 flag.
				RuleFor(x => x.ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817).NotNull().When(x => x.SicherheitsakteWirdWeiterAufbewahrt_2817.GetValueOrDefault());
				RuleFor(x => x.BetroffenePersonHatSpeicherungZugestimmt_2817).NotNull().When(x => x.SicherheitsakteWirdWeiterAufbewahrt_2817.GetValueOrDefault());
				RuleFor(x => x.BetroffenePersonHatSpeicherungZugestimmt_2818).NotNull().When(x => x.SicherheitsakteWirdWeiterAufbewahrt_2818.GetValueOrDefault());

				RuleFor(x => x.DatumDerSicherheitsaktenVernichtung).NotNull().Must(NotInFuture).WithMessage(validation_nicht_in_der_Zukunft).When(x => x.SicherheitsakteIstVernichtetWorden.GetValueOrDefault());
				RuleFor(x => x.DatumDerSicherheitsaktenAbgabe).NotNull().Must(NotInFuture).WithMessage(validation_nicht_in_der_Zukunft).When(x => x.SicherheitsakteIstAbgegebenWorden.GetValueOrDefault());
				RuleFor(x => x.EmpfaengerDerSicherheitsakte).NotEmpty().When(x => x.SicherheitsakteIstAbgegebenWorden.GetValueOrDefault());
				RuleFor(x => x.EmpfaengerDerSicherheitsakte).Length(0, 35).WithMessage(validation_max_Laenge);
				// Each identifier is checked for exact length only when filled: 6 characters here
				// and 8 for the object ID.
				RuleFor(x => x.EmpfaengerDienststellenNummerSiBe).Length(6).WithMessage(exact_digit_length_error).When(x => !string.IsNullOrEmpty(x.EmpfaengerDienststellenNummerSiBe));
				// With the file handed over, at least one of the two identifiers must be given. If
				// both are empty, both fields get an error, each message pointing to the other
				// field; filling either one removes both errors.
				RuleFor(x => x.EmpfaengerDienststellenNummerSiBe).NotEmpty().When(x => x.SicherheitsakteIstAbgegebenWorden.GetValueOrDefault() && string.IsNullOrEmpty(x.EmpfaengerObjektIdDesStrukturelements)).WithMessage(validation_nicht_leer_oder_ObjektstrukturID);
				RuleFor(x => x.EmpfaengerObjektIdDesStrukturelements).Length(8).WithMessage(exact_digit_length_error).When(x => !string.IsNullOrEmpty(x.EmpfaengerObjektIdDesStrukturelements));
				RuleFor(x => x.EmpfaengerObjektIdDesStrukturelements).NotEmpty().When(x => x.SicherheitsakteIstAbgegebenWorden.GetValueOrDefault() && string.IsNullOrEmpty(x.EmpfaengerDienststellenNummerSiBe)).WithMessage(validation_nicht_leer_oder_Dienststellennummer);


				RuleFor(x => x.SonstigeAngaben).NotEmpty().When(x => x.SonstigeAngabenVorhanden.GetValueOrDefault());
				// The upper bound is computed per instance by GetSonstigesMaxLength.
				RuleFor(x => x.SonstigeAngaben).Length(x => 0, x => GetSonstigesMaxLength(x)).WithMessage(validation_max_Laenge);

				#region SiBe-SÜ
				// The Must demands true, so null and false both fail; each property is paired with
				// the SiBeSueFlags entry whose Required, Enabled and message drive it.
				RuleFor(x => x.SEinstUe)
					.Must(s => s.HasValue && s.Value)
					.WithMessage(x => x.SiBeSueFlags.SEinstUe.RequiredMessage)
					.When(x => x.SiBeSueFlags.SEinstUe.Required && x.SiBeSueFlags.SEinstUe.Enabled);
				RuleFor(x => x.BeorderungUe)
					.Must(s => s.HasValue && s.Value)
					.WithMessage(x => x.SiBeSueFlags.BeoHUe.RequiredMessage)
					.When(x => x.SiBeSueFlags.BeoHUe.Required && x.SiBeSueFlags.BeoHUe.Enabled);
				RuleFor(x => x.DirektEinstUe)
					.Must(s => s.HasValue && s.Value)
					.WithMessage(x => x.SiBeSueFlags.DEinstUe.RequiredMessage)
					.When(x => x.SiBeSueFlags.DEinstUe.Required && x.SiBeSueFlags.DEinstUe.Enabled);
				RuleFor(x => x.FunktionalerSaboSchutz)
					.Must(s => s.HasValue && s.Value)
					.WithMessage(x => x.SiBeSueFlags.FunktSaboSchutz.RequiredMessage)
					.When(x => x.SiBeSueFlags.FunktSaboSchutz.Required && x.SiBeSueFlags.FunktSaboSchutz.Enabled);
				#endregion

				#region Waffenausbildungsdatum
				RuleFor(x => x.WaffenausbildungStart).NotNull().When(x => x.TeilnahmeWaffenausbildung.GetValueOrDefault());
				RuleFor(x => x.WaffenausbildungEnde).NotNull().When(x => x.TeilnahmeWaffenausbildung.GetValueOrDefault());
				// This runs whenever participation is answered at all and a start date exists,
				// comparing the end date against the start date.
				RuleFor(x => x.WaffenausbildungEnde).GreaterThanOrEqualTo(x => x.WaffenausbildungStart)
					.When(x => x.TeilnahmeWaffenausbildung.HasValue && x.WaffenausbildungStart.HasValue);
				#endregion

			});
		}
		#endregion

		#region Überschriebene Validate-Methoden
		/// <summary>
		/// Holding the model's Lock keeps other code that locks the same object from changing it
		/// while the rules read it.
		/// </summary>
		public override ValidationResult Validate(ValidationContext<AuftragNachberichtModel> context) {
			lock (context.InstanceToValidate.Lock) {
				if (!context.InstanceToValidate.ValidateNachbericht) {
					return new ValidationResult();
				}
				return base.Validate(context);
			}
		}

		/// <summary>
		/// Behaves the same as Validate: same lock, same early exit, and it calls base.Validate.
		/// </summary>
		public override ValidationResult ValidateEx(ValidationContext<AuftragNachberichtModel> context) {
			lock (context.InstanceToValidate.Lock) {
				if (!context.InstanceToValidate.ValidateNachbericht) {
					return new ValidationResult();
				}
				return base.Validate(context);
			}
		}
		#endregion

		#region Validator-Methoden

		/// <summary>
		/// Returns true when any one of the three answers is true; null counts as false.
		/// </summary>
		private bool ChangesOrActualizationOrStoped(AuftragNachberichtModel instance, bool? value, ValidationContext<AuftragNachberichtModel> context) {
			if (instance.SicherheitserheblicheVeraenderungen.GetValueOrDefault()) {
				return true;
			}
			if (instance.AktualisierungDerSicherheitserklaerung.GetValueOrDefault()) {
				return true;
			}
			if (instance.EingeleiteteUeberpruefungEinstellen.GetValueOrDefault()) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// The Must signature passes the validated value, which is ignored; the result comes from
		/// the four instance flags, so it is the same for every rule that uses it.
		/// </summary>
		private bool AtLeastOneOfChanges(AuftragNachberichtModel instance, bool? value, ValidationContext<AuftragNachberichtModel> context) {
			if(instance.SicherheitserheblicheErkenntnisse.GetValueOrDefault()) {
				return true;
			}

			if(instance.Eheschliessung.GetValueOrDefault()) {
				return true;
			}

			if(instance.Scheidung.GetValueOrDefault()) {
				return true;
			}

			if(instance.AenderungDerPersoenlichenDaten.GetValueOrDefault()) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when either actualisation outcome is true.
		/// </summary>
		private bool OneOfActualization(AuftragNachberichtModel instance, bool? value, ValidationContext<AuftragNachberichtModel> context) {
			if (instance.AktualisierungErgabKeineVeraenderungen.GetValueOrDefault()) {
				return true;
			}
			if (instance.AktualisierungErgabBeigelegteVeraenderungen.GetValueOrDefault()) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when any of the three activity answers is true.
		/// </summary>
		private bool OneOfActivity(AuftragNachberichtModel instance, bool? value, ValidationContext<AuftragNachberichtModel> context) {
			if (instance.SicherheitsempfindlicheTaetigkeit.GetValueOrDefault()) {
				return true;
			}
			if (instance.HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt.GetValueOrDefault()) {
				return true;
			}
			if (instance.HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt.GetValueOrDefault()) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when any of the four file-handling answers is true.
		/// </summary>
		private bool OneOfUsage(AuftragNachberichtModel instance, bool? value, ValidationContext<AuftragNachberichtModel> context) {
			if (instance.SicherheitsakteWirdWeiterAufbewahrt_2817.GetValueOrDefault()) {
				return true;
			}
			if (instance.SicherheitsakteWirdWeiterAufbewahrt_2818.GetValueOrDefault()) {
				return true;
			}
			if (instance.SicherheitsakteIstVernichtetWorden.GetValueOrDefault()) {
				return true;
			}
			if (instance.SicherheitsakteIstAbgegebenWorden.GetValueOrDefault()) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares against the document's today from DocumentModel.GetDocumentHeute rather than
		/// the system clock. Example: with document today at one date, the same date passes and the
		/// next day fails; null always passes.
		/// </summary>
		private bool NotInFuture(AuftragNachberichtModel instance, Date? value, ValidationContext<AuftragNachberichtModel> context) {
			if (value.HasValue) {
				var docHeute = DocumentModel.GetDocumentHeute(instance);
				if (value.Value > docHeute) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Leaves room for the weapons-training text plus one line break. Example: a 100-character
		/// text with a two-character NewLine gives 2500 - 102 = 2398; an empty text gives 2500.
		/// </summary>
		private int GetSonstigesMaxLength(AuftragNachberichtModel instance) {
			var waffenText = instance.WaffenausbildungsText.Length;
			if (waffenText > 0) {
				waffenText += Environment.NewLine.Length;
			}
			return 2500 - waffenText;
		}
		#endregion
	}
}
