/*
 * Holds the follow-up report for a review order: which review levels and special review flags
 * apply, consents with their dates, what happens to the security file, and free-text remarks.
 * Several values are not stored but read through ParentModel when it is an IDocumentModel: the
 * inspection type, whether the order came from a security declaration, whether an MbP or partner
 * is present, and the responsible MAD office. UpdateSiBeSueFlags fetches a SiBeSueFlags set from
 * the parameter provider, then clears the fields the flags disable and reports changed property
 * names through an optional callback. GetSollAbweichung counts items that call for manual review.
 */
using System;
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.Scripting;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Models
{
	[ViewModel]
	public class AuftragNachberichtModel : ModelBase, Interfaces.IAuftragNachberichtModel
	{
		/// <summary>
		/// Starts as a fresh instance so the property is never null before the constructor's update
		/// call; each UpdateSiBeSueFlags call replaces it with the provider's result.
		/// </summary>
		public SiBeSueFlags SiBeSueFlags{ get; private set; } = new SiBeSueFlags();
	
		/// <summary>
		/// The flags are set to false before UpdateSiBeSueFlags runs because that call passes
		/// SEinstUe, BeorderungUe, DirektEinstUe and FunktionalerSaboSchutz to the provider. An
		/// IElseParameterProvider must be resolvable through IoC when an instance is created.
		/// </summary>
		public AuftragNachberichtModel()
		{
			SeTUe1 = false;
			SeTUe2 = false;
			SeTUe2Sabo = false;
			SeTUe3 = false;
			SeTUe3IE = false;
			SEinstUe = false;
			BeorderungUe = false;
			DirektEinstUe = false;
			FunktionalerSaboSchutz = false;
			AnlageC15Beigefuegt = false;
			EingeleiteteUeberpruefungEinstellen = false;
			BetroffenePersonHatUeberpruefungZugestimmt = false;
					
			UpdateSiBeSueFlags();
		}

		/// <summary>
		/// Read-only and taken from the parent document's process information; it falls back to
		/// Undefined when ParentModel is missing, is not an IDocumentModel, or has no
		/// VorgangsInformationen. It is separate from the settable SiBeUeberpruefungsArt.
		/// </summary>
		public DeclarationCheckKind UeberpruefungsArt => (ParentModel as Interfaces.IDocumentModel)?.VorgangsInformationen?.InspectionType ?? DeclarationCheckKind.Undefined;

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_UeberpruefungsArt")]
		public DeclarationCheckKind SiBeUeberpruefungsArt { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_BisherigeUeberpruefungsArt")]
		public DeclarationCheckKind BisherigeUeberpruefungsArt { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SeTUe1")]
		public bool? SeTUe1 { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SeTUe2")]
		public bool? SeTUe2 { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SeTUe2Sabo")]
		public bool? SeTUe2Sabo { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SeTUe3")]
		public bool? SeTUe3 { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SeTUe3IE")]
		public bool? SeTUe3IE { get; set; }

		/// <summary>
		/// Computed, with no setter: true if any of the five SeTUe flags is true, where null counts
		/// as false. It never returns null despite its bool? type.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SicherheitsempfindlicheTaetigkeit")]
		public bool? SicherheitsempfindlicheTaetigkeit => SeTUe1.GetValueOrDefault() || SeTUe2.GetValueOrDefault() || SeTUe2Sabo.GetValueOrDefault() || SeTUe3.GetValueOrDefault() || SeTUe3IE.GetValueOrDefault();

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_TaetigkeitFreitext")]
		public string TaetigkeitFreitext { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SicherheitserheblicheVeraenderungen")]
		public bool? SicherheitserheblicheVeraenderungen { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SicherheitserheblicheErkenntnisse")]
		public bool? SicherheitserheblicheErkenntnisse { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_Eheschliessung")]
		public bool? Eheschliessung { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_Scheidung")]
		public bool? Scheidung { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_AenderungDerPersoenlichenDaten")]
		public bool? AenderungDerPersoenlichenDaten { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_AktualisierungDerSicherheitserklaerung")]
		public bool? AktualisierungDerSicherheitserklaerung { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_DatumDerAktualisierungDerSicherheitserklaerung")]
		public Date? DatumDerAktualisierungDerSicherheitserklaerung { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_AktualisierungErgabKeineVeraenderungen")]
		public bool? AktualisierungErgabKeineVeraenderungen { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_AktualisierungErgabBeigelegteVeraenderungenn")]
		public bool? AktualisierungErgabBeigelegteVeraenderungen { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SEinstUe")]
		public bool? SEinstUe { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_BeorderungUe")]
		public bool? BeorderungUe { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_DirektEinstUe")]
		public bool? DirektEinstUe { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_FunktionalerSaboSchutz")]
		public bool? FunktionalerSaboSchutz { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_AnlageC15Beigefuegt")]
		public bool? AnlageC15Beigefuegt { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_BetroffenePersonHatUeberpruefungZugestimmt")]
		public bool? BetroffenePersonHatUeberpruefungZugestimmt { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_DatumDerZustimmungDerBetroffenenPerson")]
		public Date? DatumDerZustimmungDerBetroffenenPerson { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_MbPHatZugestimmt")]
		public bool? MbPHatZugestimmt { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_DatumDerMbPZustimmung")]
		public Date? DatumDerMbPZustimmung { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_PartnerHatZugestimmt")]
		public bool? PartnerHatZugestimmt { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_DatumDerPartnerZustimmung")]
		public Date? DatumDerPartnerZustimmung { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_EingeleiteteUeberpruefungEinstellen")]
		public bool? EingeleiteteUeberpruefungEinstellen { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt")]
		public bool? HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt")]
		public bool? HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit")]
		public Date? DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_TeilnahmeWaffenausbildung")] 
		public bool? TeilnahmeWaffenausbildung { get; set; }
		
		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_WaffenausbildungStart")] 
		public Date? WaffenausbildungStart { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_WaffenausbildungEnde")]
		public Date? WaffenausbildungEnde { get; set; }

		/// <summary>
		/// Returns an empty string unless TeilnahmeWaffenausbildung is exactly true, so both null
		/// and false give "". Otherwise it fills the {von} and {bis} placeholders of the resource
		/// text with the start and end dates in the pattern dd.MM.yyyy. A missing date becomes the
		/// blank pattern __.__.____, so the text can still be printed with only one of the two
		/// dates.
		/// </summary>
		public string WaffenausbildungsText
		{
			get
			{
				string text = "";
				if (TeilnahmeWaffenausbildung == true)
				{
					text = Else.ResourceLib.Properties.Resources.const_Waffenausbildungstext;
					text = text.Replace("{von}", WaffenausbildungStart.HasValue ? WaffenausbildungStart.Value.ToString("dd.MM.yyyy") : "__.__.____");
					text = text.Replace("{bis}", WaffenausbildungEnde.HasValue ? WaffenausbildungEnde.Value.ToString("dd.MM.yyyy") : "__.__.____");
				}
				return text;
			}
		}
		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SicherheitsakteWirdWeiterAufbewahrt_2817")] 
		public bool? SicherheitsakteWirdWeiterAufbewahrt_2817 { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817")] 
		public bool? ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817 { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_BetroffenePersonHatSpeicherungZugestimmt_2817")]
		public bool? BetroffenePersonHatSpeicherungZugestimmt_2817 { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SicherheitsakteWirdWeiterAufbewahrt_2818")]
		public bool? SicherheitsakteWirdWeiterAufbewahrt_2818 { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_BetroffenePersonHatSpeicherungZugestimmt_2818")]
		public bool? BetroffenePersonHatSpeicherungZugestimmt_2818 { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SicherheitsakteIstVernichtetWorden")]
		public bool? SicherheitsakteIstVernichtetWorden { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_DatumDerSicherheitsaktenVernichtung")]
		public Date? DatumDerSicherheitsaktenVernichtung { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SicherheitsakteIstAbgegebenWorden")]
		public bool? SicherheitsakteIstAbgegebenWorden { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_DatumDerSicherheitsaktenAbgabe")]
		public Date? DatumDerSicherheitsaktenAbgabe { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_EmpfaengerDerSicherheitsakte")]
		public string EmpfaengerDerSicherheitsakte { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_EmpfaengerDienststellenNummerSiBe")]
		public string EmpfaengerDienststellenNummerSiBe { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_EmpfaengerObjektIdDesStrukturelements")]
		public string EmpfaengerObjektIdDesStrukturelements { get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SonstigeAngabenVorhanden")]
		public bool? SonstigeAngabenVorhanden{ get; set; }

		[DisplayName(ResourceKey = "propname_AuftragNachberichtModel_SonstigeAngaben")]
		public string SonstigeAngaben{ get; set; }

		/// <summary>
		/// False when ParentModel is not an IDocumentModel. If the document has Auftragsdaten, the
		/// result is whether its review mode is Actualized; only when Auftragsdaten is null does it
		/// depend on whether a Nachbericht exists. It is marked to be ignored as a view-model
		/// property.
		/// </summary>
		[ViewModelProperty(Ignore = true)]
		public bool ValidateNachbericht => 
			(ParentModel as Interfaces.IDocumentModel) is Interfaces.IDocumentModel docModel && 
			(docModel.Auftragsdaten != null ? docModel.Auftragsdaten.UeberpruefungsModus == DeclarationModus.Actualized : docModel.Nachbericht != null);

		/// <summary>
		/// Any missing link in the chain, from ParentModel through AuftragSicherheitserklaerung,
		/// yields false.
		/// </summary>
		public bool FromSecurityDeclaration => (ParentModel as Interfaces.IDocumentModel)?.AuftragSicherheitserklaerung?.FromSecurityDeclaration ?? false;

		/// <summary>
		/// Readdressing starts from the Umadressierung flag. It is switched off when the office
		/// data's own MAD place is already a soldier recruitment place. Without readdressing, the
		/// result is the office's MAD place, which is null when the document has no
		/// DienststellenAngaben; with readdressing, it is the fixed recruitment place.
		/// </summary>
		public MDMADPlace MADStelle
		{
			get
			{
				bool umadressierung = SiBeSueFlags.Umadressierung.Enabled;
				var dienststellenAngaben = DocumentModel.GetDocumentProperty<Interfaces.IDienststellenAngabenModel>(this, d => d.DienststellenAngaben, null);
				// The cast to object makes the null test a reference comparison, so no == operator
				// defined on MDMADPlace is involved.
				if (dienststellenAngaben != null && (object)dienststellenAngaben.MADStelle != null && dienststellenAngaben.MADStelle.IsSoldierRecruitment)
					umadressierung = false;
				if (!umadressierung)
					return dienststellenAngaben?.MADStelle;
				return MDMADPlace.SoltierRecruitmentPlace;
			}
		}

		/// <summary>
		/// True for the six Ue2 and Ue3 kinds unless the security declaration explicitly says
		/// MbPVorhanden == false. An unanswered (null) value does not exclude an MbP: with kind Ue3
		/// and MbPVorhanden null the result is true, and with MbPVorhanden false it is false.
		/// </summary>
		public bool HatMbP => (UeberpruefungsArt == DeclarationCheckKind.Ue2Sabotage ||  UeberpruefungsArt == DeclarationCheckKind.Ue2 || UeberpruefungsArt == DeclarationCheckKind.Ue2Erg || UeberpruefungsArt == DeclarationCheckKind.Ue3 || UeberpruefungsArt == DeclarationCheckKind.Ue3Erg || UeberpruefungsArt == DeclarationCheckKind.Ue3IE) && !HatSicherKeineMbP;

		/// <summary>
		/// Applies only to kind Ue1, and is excluded the same way as HatMbP, only by an explicit
		/// PartnerVorhanden == false.
		/// </summary>
		public bool HatPartner => UeberpruefungsArt == DeclarationCheckKind.Ue1 && !HatSicherKeinenPartner;

		/// <summary>
		/// These four checks are three-valued in effect: when MbPVorhanden or PartnerVorhanden is
		/// null, or there is no security declaration, both the "sicher" and the "sicher kein" check
		/// are false. Because of this, !HatSicherKeineMbP is not the same as HatSicherMbP.
		/// </summary>
		public bool HatSicherMbP => (ParentModel as Interfaces.IDocumentModel)?.AuftragSicherheitserklaerung is Interfaces.IAuftragSicherheitserklaerungModel siModel && siModel.MbPVorhanden == true;

		public bool HatSicherPartner => (ParentModel as Interfaces.IDocumentModel)?.AuftragSicherheitserklaerung is Interfaces.IAuftragSicherheitserklaerungModel siModel && siModel.PartnerVorhanden == true;

		public bool HatSicherKeineMbP => (ParentModel as Interfaces.IDocumentModel)?.AuftragSicherheitserklaerung is Interfaces.IAuftragSicherheitserklaerungModel siModel && siModel.MbPVorhanden == false;

		public bool HatSicherKeinenPartner => (ParentModel as Interfaces.IDocumentModel)?.AuftragSicherheitserklaerung is Interfaces.IAuftragSicherheitserklaerungModel siModel && siModel.PartnerVorhanden == false;

		/// <summary>
		/// Both counters are reset to zero on entry, so the values passed in are discarded. In this
		/// body only the review counter can change, ending at 0 or 1 depending on
		/// AnlageC15Beigefuegt. The protocol lists are optional; when a list is null, its log line
		/// is skipped.
		/// </summary>
		public void GetSollAbweichung(ref int erfordertManuelleDurchsicht, ref int erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null)
		{
			erfordertManuelleDurchsicht = 0;
			erfordertManuelleAnfrage = 0;

			if (AnlageC15Beigefuegt == true)
			{
				erfordertManuelleDurchsicht++;
				if (durchsichtProtokoll != null)
					durchsichtProtokoll.Add("Nachbericht: Formular C15 beigefügt");
			}
		}

		/// <summary>
		/// Resolves the parameter provider on every call and requests flags for the Actualized
		/// mode. The request uses the normalised check kind, whether the order is not from a
		/// security declaration, whether free text is present, and the current values of the four
		/// special review flags. For each of those flags and the activity text: if the provider
		/// disables it or marks it for deletion, the field is forced to false (or, for the text, to
		/// null), and the name is reported only when the value really changed; otherwise the name
		/// is reported if the provider marks it Changed.
		/// </summary>
		public void UpdateSiBeSueFlags(Action<string> notifier = null)
		{
			var paramProv = IoC.Get<IElseParameterProvider>();
			// Uses SiBeSueFlagsUeberpruefungsArt, not the parent-derived UeberpruefungsArt, so the
			// supplementary Erg kinds reach the provider as their base kinds.
			SiBeSueFlags = paramProv.GetSiBeSueFlags(DeclarationModus.Actualized, SiBeSueFlagsUeberpruefungsArt, !FromSecurityDeclaration, !string.IsNullOrEmpty(TaetigkeitFreitext), SEinstUe, BeorderungUe, DirektEinstUe, FunktionalerSaboSchutz);

			if (!SiBeSueFlags.SEinstUe.Enabled || SiBeSueFlags.SEinstUe.Delete)
			{
				// Since null != false, a flag that was null is reset to false and reported as a
				// change.
				bool changed = SEinstUe != false;
				SEinstUe = false;
				if (changed)
					notifier?.Invoke(nameof(SEinstUe));
			}
			else if (SiBeSueFlags.SEinstUe.Changed)
				notifier?.Invoke(nameof(SEinstUe));

			if (!SiBeSueFlags.BeoHUe.Enabled || SiBeSueFlags.BeoHUe.Delete)
			{
				bool changed = BeorderungUe != false;
				BeorderungUe = false;
				if (changed)
					notifier?.Invoke(nameof(BeorderungUe));
			}
			else if (SiBeSueFlags.BeoHUe.Changed)
				notifier?.Invoke(nameof(BeorderungUe));

			if (!SiBeSueFlags.DEinstUe.Enabled || SiBeSueFlags.DEinstUe.Delete)
			{
				bool changed = DirektEinstUe != false;
				DirektEinstUe = false;
				if (changed)
					notifier?.Invoke(nameof(DirektEinstUe));
			}
			else if (SiBeSueFlags.DEinstUe.Changed)
				notifier?.Invoke(nameof(DirektEinstUe));

			if (!SiBeSueFlags.FunktSaboSchutz.Enabled || SiBeSueFlags.FunktSaboSchutz.Delete)
			{
				bool changed = FunktionalerSaboSchutz != false;
				FunktionalerSaboSchutz = false;
				if (changed)
					notifier?.Invoke(nameof(FunktionalerSaboSchutz));
			}
			else if (SiBeSueFlags.FunktSaboSchutz.Changed)
				notifier?.Invoke(nameof(FunktionalerSaboSchutz));

			// For the activity text, only null counts as unchanged, so an empty string that gets
			// cleared to null is still reported.
			if (!SiBeSueFlags.Taetigkeit.Enabled || SiBeSueFlags.Taetigkeit.Delete)
			{
				bool changed = TaetigkeitFreitext != null;
				TaetigkeitFreitext = null;
				if (changed)
					notifier?.Invoke(nameof(TaetigkeitFreitext));
			}
			else if (SiBeSueFlags.Taetigkeit.Changed)
				notifier?.Invoke(nameof(TaetigkeitFreitext));
		}

		/// <summary>
		/// Maps the supplementary kinds to their base kinds, for example Ue2Erg to Ue2 and Ue3Erg
		/// to Ue3. Every other value, including Undefined, is passed through as it is.
		/// </summary>
		public DeclarationCheckKind SiBeSueFlagsUeberpruefungsArt
		{
			get
			{
				switch (SiBeUeberpruefungsArt)
				{
					case DeclarationCheckKind.Ue2Erg: return DeclarationCheckKind.Ue2;
					case DeclarationCheckKind.Ue3Erg: return DeclarationCheckKind.Ue3;
					default: return SiBeUeberpruefungsArt;
				}
			}
		}
	}
}
