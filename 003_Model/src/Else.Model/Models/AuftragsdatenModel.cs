using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.SessionData;
using Else.Model.WohnsitzRechner;
using Else.ResourceLib.Properties;
using Else.Base.MasterData;
using Else.Model.Scripting;
using Else.Model.Types;

namespace Else.Model.Models
{
	/// <summary>
	/// Model der "Auftragsdaten"
	/// </summary>
	[ViewModel]
	public class AuftragsdatenModel : ModelBase,
		IAuftragsdatenModel
	{
		/// <summary>
		/// Replaced wholesale by UpdateSiBeSueFlags. The initial empty instance only covers the
		/// short span before the constructor's first update.
		/// </summary>
		public SiBeSueFlags SiBeSueFlags { get; private set; } = new SiBeSueFlags();

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="AuftragsdatenModel"/>-Klasse.
		/// </summary>
		public AuftragsdatenModel()
		{
			// Every input of UpdateSiBeSueFlags gets a defined value before the flags are computed
			// below. The checkboxes start as false rather than null.
			LichtbildArtBp = PhotoKind.Undefined;
			LichtbildArtMbp = PhotoKind.Undefined;
			WiederholungsArt = RepeatedNumber.Undefined;
			UeberpruefungsModus = DeclarationModus.Undefined;
			SEinstUe = false;
			BeorderungUe = false;
			DirektEinstUe = false;
			FunktionalerSaboSchutz = false;
			AnlageC15Vorhanden = false;
			AnlageC19Vorhanden = false;
			VorlaeufigesErgebnisGewuenscht = false;
			BPHatZugestimmt = false;
			// Must stay last, because the flags are derived from the values set above. With no
			// notifier, no change notifications fire here. This resolves IElseParameterProvider
			// through IoC, so the provider must be registered before any instance is constructed.
			this.UpdateSiBeSueFlags();
		}
		/// <summary>
		/// Lichtbildart der Betroffenen Person
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_LichtbildArt")]
		public PhotoKind LichtbildArtBp { get; set; }

		/// <summary>
		/// Lichtbildart der Mitbetroffenen Person
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_LichtbildArt")]
		public PhotoKind LichtbildArtMbp { get; set; }

		/// <summary>
		/// Hinweisfenster soll nur angezeigt werden wenn das Feld bearbeitet wird.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_LichtbildArt")]
		public bool LichtbildArtGueltigBp { get; set; }

		/// <summary>
		/// Hinweisfenster soll nur angezeigt werden wenn das Feld bearbeitet wird.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_LichtbildArt")]
		public bool LichtbildArtGueltigMbp { get; set; }

		/// <summary>
		/// C15 anwesend?
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_AnlageC15Vorhanden")]
		public bool? AnlageC15Vorhanden { get; set; }

		/// <summary>
		/// C19 anwesend?
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_AnlageC19Vorhanden")]
		public bool? AnlageC19Vorhanden { get; set; }
		/// <summary>
		/// Personal-Bearbeitende Stelle
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_PersonalBearbeitendeStelle")]
		public string PersonalBearbeitendeStelle { get; set; }

		/// <summary>
		/// Lotus Notes BW
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_LotusNotesBW")]
		public string LotusNotesBW { get; set; }

		/// <summary>
		/// MAD-Stelle
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_MADStelle")]
		public MDMADPlace MADStelle
		{
			get
			{
				// A recruitment MAD place in the service data always wins over redirection.
				// Redirection is disabled and that place is returned as is.
				bool umadressierungIsEnabled = this.SiBeSueFlags.Umadressierung.Enabled;
				var dda = DocumentModel
							  .GetDocumentProperty<IDienststellenAngabenModel>(this, d => d.DienststellenAngaben);

				if (dda?.MADStelle != null && dda.MADStelle.IsSoldierRecruitment)
				{
					umadressierungIsEnabled = false;
				}
				if (!umadressierungIsEnabled)
				{
					// May return null when no service data or no MAD place is reachable.
					return dda?.MADStelle;
				}
				// Only reached when redirection is enabled and the service data's place is not
				// recruitment.
				return MDMADPlace.SoltierRecruitmentPlace;
			}
		}

		/// <summary>
		/// Vorläufiges Ergebnis gewünscht?
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_VorlaeufigesErgebnisGewuenscht")]
		public bool? VorlaeufigesErgebnisGewuenscht { get; set; }

		/// <summary>
		/// BP hat zugestimmt?
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_BPHatZugestimmt")]
		public bool? BPHatZugestimmt { get; set; }

		/// <summary>
		/// Datum der BP Zustimmung
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_DatumDerBpZustimmung")]
		public Date? DatumDerBpZustimmung { get; set; }

		/// <summary>
		/// MbP hat zugestimmt?
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_MbPHatZugestimmt")]
		public bool? MbPHatZugestimmt { get; set; }

		/// <summary>
		/// Datum der Mitbetroffenen Person Zustimmung
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_DatumDerMbPZustimmung")]
		public Date? DatumDerMbPZustimmung { get; set; }

		/// <summary>
		/// Partner hat zugestimmt
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_PartnerHatZugestimmt")]
		public bool? PartnerHatZugestimmt { get; set; }

		/// <summary>
		/// Datum der Partner Zustimmung
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_DatumDerPartnerZustimmung")]
		public Date? DatumDerPartnerZustimmung { get; set; }
		/// <summary>
		/// Gibt die Art der Überprüfung im mandantenspezifischen Format an.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_UeberpruefungsArt")]
		public DeclarationCheckKind UeberpruefungsArt
		{
			get
			{
				// The value lives in the document's VorgangsInformationen, not in this model.
				// Without a document it reads as Undefined.
				var document = this.ParentModel as IDocumentModel;
				if (document == null || document.VorgangsInformationen == null)
				{
					return DeclarationCheckKind.Undefined;
				}
				return document.VorgangsInformationen.InspectionType;
			}
			set
			{
				// Writes without a document or VorgangsInformationen are dropped silently.
				var document = this.ParentModel as IDocumentModel;
				if (document != null && document.VorgangsInformationen != null)
				{
					document.VorgangsInformationen.InspectionType = value;
				}
			}
		}

		/// <summary>
		/// Liefert die Art der Überprüfung für den Dialog.
		/// </summary>
		/// <remarks>
		/// Für die Authentifizierung ELSi ist nur ein Property vorhanden, weshalb es notwendig ist die UE2 und UE3 Werte
		/// so zu mappen das der Nutzer sie unterscheiden kann(muss) aber der Rest der Anwendung sieht nur die 2 bzw. 3um zu signalisieren das noch Erg und Inspektionstippe zu beachten sind.
		/// </remarks>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_UeberpruefungsArt")]
		public DeclarationCheckKind SiBeUeberpruefungsArt
		{
			get
			{
				// Folds the Erg variants onto their base kind, e.g. Ue2Erg reads as Ue2, so the
				// dialog shows one entry per level.
				var value = this.UeberpruefungsArt;
				if (value == DeclarationCheckKind.Ue2Erg)
				{
					value = DeclarationCheckKind.Ue2;
				}
				else if (value == DeclarationCheckKind.Ue3Erg)
				{
					value = DeclarationCheckKind.Ue3;
				}

				return value;
			}
			set
			{
				// Kinds from a security declaration are read only here. Writing back overwrites a
				// stored Erg variant with its base kind, e.g. Ue2Erg becomes Ue2.
				if (!this.FromSecurityDeclaration)
				{
					this.UeberpruefungsArt = value;
				}
			}
		}

		/// <summary>
		/// Liefert die Art der Überprüfung für den Dialog.
		/// </summary>
		/// <remarks>
		/// Für die Authentifizierung ELSi ist nur ein Property vorhanden, weshalb es notwendig ist die UE2 und UE3 Werte
		/// so zu mappen das der Nutzer sie unterscheiden kann(muss) aber der Rest der Anwendung sieht nur die 2 bzw. 3um zu signalisieren das noch Erg und Inspektionstippe zu beachten sind.
		/// </remarks>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_UeberpruefungsArt")]
		public DeclarationCheckKind SiBeReportUeberpruefungsArt
		{
			get
			{
				var value = this.UeberpruefungsArt;
				// MAD users see the Erg variants unchanged. All other environments get the same
				// folding as SiBeUeberpruefungsArt.
				if (SessionData.SessionData.UserEnvironment != UserEnvironment.MAD)
				{
					if (value == DeclarationCheckKind.Ue2Erg)
					{
						value = DeclarationCheckKind.Ue2;
					}
					else if (value == DeclarationCheckKind.Ue3Erg)
					{
						value = DeclarationCheckKind.Ue3;
					}
				}

				return value;
			}
		}
		/// <summary>
		/// Gibt die Art der nachfolgenden Überprüfung an.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_UeberpruefungsModus")]
		public DeclarationModus UeberpruefungsModus { get; set; }

		/// <summary>
		/// Wiederholungsart.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_WiederholungsArt")]
		public RepeatedNumber WiederholungsArt { get; set; }

		/// <summary>
		/// Bezeichnung der sicherheitserheblichen Tätigkeit.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_Taetigkeitsbezeichnung")]
		public MDLocalizedText Taetigkeitsbezeichnung { get; set; }

		/// <summary>
		/// <c>true</c>, wenn Formu C11 anwesend (?) ist.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_TaetigkeitC11")]
		public bool? TaetigkeitC11 { get; set; }

		/// <summary>
		/// Gibt an, ob die Sicherheitserklärung allein verwendet wurde, um dieses Modell anzulegen.
		/// D.h., es sind keine Daten aus dem Vorgang bekannt.
		/// </summary>
		public bool FromSecurityDeclaration
		{
			get
			{
				var document = this.ParentModel as IDocumentModel;
				if (document == null || document.AuftragSicherheitserklaerung == null)
				{
					// No document or declaration counts as "not from a security declaration".
					return false;
				}
				return document.AuftragSicherheitserklaerung.FromSecurityDeclaration;
			}
		}

		/// <summary>
		/// Wenn die Sicherheitserklargungen aus der Signloc kommen, dann wird auf eletronische Lichtbilder Pflicht geprüft
		/// </summary>

		public bool PhotoKindElectronicFromSecurityDeclarationBp
		{
			get
			{
				var document = this.ParentModel as IDocumentModel;
				if (document == null || document.TechnischeDaten == null)
				{
					return false;
				}
				return document.TechnischeDaten.LichtbildArtBp == PhotoKind.ElectronicalPhoto;
			}
		}

		/// <summary>
		/// Wenn die Sicherheitserklargungen aus der Signloc kommen, dann wird auf eletronische Lichtbilder Pflicht geprüft
		/// </summary>
		public bool PhotoKindElectronicFromSecurityDeclarationMbp
		{
			get
			{
				var document = this.ParentModel as IDocumentModel;
				if (document == null || document.TechnischeDaten == null)
				{
					return false;
				}
				return document.TechnischeDaten.LichtbildArtMbp == PhotoKind.ElectronicalPhoto;
			}
		}

		/// <summary>
		/// Wenn UeberprueungsModus actualized ist, dann sollen
		/// Stufe 3, Stufe 2, Stufe1, LichtbildArt, Anlage C15 keine Pflichtfelder sein.
		/// </summary>
		[ViewModelProperty(Ignore = true)]
		public bool ValidateAuftragsdaten
		{
			get
			{
				// Also true while the mode is still Undefined. Only Actualized relaxes the
				// mandatory fields.
				return this.UeberpruefungsModus != DeclarationModus.Actualized;
			}
		}

		/// <summary>
		/// Soll eine Einstellung durchgeführt werden?
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_SEinstUe")]
		public bool? SEinstUe { get; set; }

		/// <summary>
		/// Einstellungstermin (Dienstantritt/Wehrdienst/...)
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_EinstellungsterminDienstantritt")]
		public Date? EinstellungsterminDienstantritt { get; set; }

		/// <summary>
		/// Soll eine Beorderung Hinderungsgrundsicherheitsüberprüfung (BeoHSÜ) durchgeführt werden?
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_BeorderungUe")]
		public bool? BeorderungUe { get; set; }

		/// <summary>
		/// Beorderung Antritt
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_BeorderungAntritt")]
		public Date? BeorderungAntritt { get; set; }

		/// <summary>
		/// Beorderung Ende
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_BeorderungEnde")]
		public Date? BeorderungEnde { get; set; }

		/// <summary>
		/// Soll eine Durchführung der Direkteinstellung einer sicherheitserheblicher Tätigkeit (DEinstUe) durchgeführt werden?
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_DirektEinstUe")]
		public bool? DirektEinstUe { get; set; }

		/// <summary>
		/// Einstellungstermin (Dienstantritt/Wehrdienst/...)
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_DirektEinstellungsterminDienstantritt")]
		public Date? DirektEinstellungsterminDienstantritt { get; set; }

		/// <summary>
		/// Soll eine Durchführung der Sicherheitserheblichen Tätigkeit im Rahmen des funktionalen Sabotageschutzes durchgeführt werden?
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_FunktionalerSaboSchutz")]
		public bool? FunktionalerSaboSchutz { get; set; }

		public string SiBeDienststelleUeberschrift
		{
			get
			{
				string caption = Resources.const_SiBe_Dienststelle;
				// The order sets priority. SEinstUe beats BeorderungUe, which beats DirektEinstUe.
				// Null counts as not selected.
				if (SEinstUe.GetValueOrDefault())
				{
					caption = Resources.const_SiBe_Dienststelle_SEinstUe;
				}
				else if (BeorderungUe.GetValueOrDefault())
				{
					caption = Resources.const_SiBe_Dienststelle_BeoHSUe;
				}
				else if (DirektEinstUe.GetValueOrDefault())
				{
					caption = Resources.const_SiBe_Dienststelle_Direkteinsteller;
				}
				return caption;
			}
		}
		/// <summary>
		/// Interne Dienstelle der Überprüfung
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_SiBeDienststelle")]
		public string SiBeDienststelle { get; set; }

		/// <summary>
		/// Bezeichnung der sicherheitserheblichen Tätigkeit im Freitext (TaetigkeitFreiText)
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuftragsdatenModel_TaetigkeitFreitext")]
		public string TaetigkeitFreitext { get; set; }

		public bool HatMbP
		{
			get
			{
				// Only Ue2 and Ue3 kinds carry a co-affected person. An explicit "no MbP" in the
				// declaration vetoes it, but an unknown (null) answer does not.
				return ((this.UeberpruefungsArt == DeclarationCheckKind.Ue2Sabotage) ||
						(this.UeberpruefungsArt == DeclarationCheckKind.Ue2) ||
						(this.UeberpruefungsArt == DeclarationCheckKind.Ue2Erg) ||
						(this.UeberpruefungsArt == DeclarationCheckKind.Ue3) ||
						(this.UeberpruefungsArt == DeclarationCheckKind.Ue3Erg) ||
						(this.UeberpruefungsArt == DeclarationCheckKind.Ue3IE)) && 
						this.HatSicherKeineMbP == false;
			}
		}

		/// <summary>
		/// Wenn die Sich gar von der Signloc kommk, dann die Arten der Überprüfung nur UE2-Sabotage, UE2, UE2Erg, UE3, UE3Erg.
		/// </summary>
		public bool IstUe23AusErklaerungOderNeuanlage
		{
			get
			{
				// Without a security declaration this is always true, whatever the kind.
				if (this.FromSecurityDeclaration)
				{
					// The same kind set as HatMbP, without the declaration veto.
					var auftragMerkmale = this.UeberpruefungsArt;

					switch (auftragMerkmale)
					{
						case DeclarationCheckKind.Ue2Sabotage:
						case DeclarationCheckKind.Ue2:
						case DeclarationCheckKind.Ue2Erg:
						case DeclarationCheckKind.Ue3:
						case DeclarationCheckKind.Ue3Erg:
						case DeclarationCheckKind.Ue3IE:
							return true;
						default:
							return false;
					}
				}
				return true;
			}
		}

		public bool IstMbpLichtbildErforderlich()
		{
			// Defaults to required, so Undefined and any other kind also require the photo. Only
			// Ue1 or an explicit "no MbP" clears it.
			bool result = true;
			var merkmale = this.UeberpruefungsArt;

			if (merkmale == DeclarationCheckKind.Ue1)
			{
				result = false;
			}
			else if (this.HatSicherKeineMbP)
			{
				result = false;
			}
			else if (this.HatMbP)
			{
				result = true;
			}
			return result;
		}

		public bool HatPartner
		{
			get
			{
				// A partner exists only for Ue1, unless the declaration explicitly says there is
				// none.
				return (this.UeberpruefungsArt == DeclarationCheckKind.Ue1) &&
						this.HatSicherKeinenPartner == false;
			}
		}

		public bool HatSicherMbP
		{
			get
			{
				var dm = this.ParentModel as IDocumentModel;
				var sdm = dm?.AuftragSicherheitserklaerung;
				// MbPVorhanden is three-state. Null yields false both here and in
				// HatSicherKeineMbP, so "not sure" is neither yes nor no.
				return (sdm?.MbPVorhanden != null && sdm.MbPVorhanden == true);
			}
		}

		public bool HatSicherPartner
		{
			get
			{
				var dm = this.ParentModel as IDocumentModel;
				var sdm = dm?.AuftragSicherheitserklaerung;
				return (sdm?.PartnerVorhanden != null && sdm.PartnerVorhanden == true);
			}
		}

		public bool HatSicherKeineMbP
		{
			get
			{
				var dm = this.ParentModel as IDocumentModel;
				var sdm = dm?.AuftragSicherheitserklaerung;
				return (sdm?.MbPVorhanden != null && sdm.MbPVorhanden == false);
			}
		}

		public bool HatSicherKeinenPartner
		{
			get
			{
				var dm = this.ParentModel as IDocumentModel;
				var sdm = dm?.AuftragSicherheitserklaerung;
				return (sdm?.PartnerVorhanden != null && sdm.PartnerVorhanden == false);
			}
		}

		/// <summary>
		/// Sicht in Sollabweichungen
		/// </summary>
		/// <param name="erfordertManuelleDurchsicht"></param>
		/// <param name="erfordertManuelleAnfrage"></param>
		public void GetSollAbweichung(ref int erfordertManuelleDurchsicht, ref int erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null)
		{
			// Incoming values are discarded, and the counts always restart at zero. The
			// manual-request count is never raised here.
			erfordertManuelleDurchsicht = 0;
			erfordertManuelleAnfrage = 0;
			// Null counts as not attached. Each protocol list is only filled when the caller
			// passes one.
			if (this.AnlageC15Vorhanden.GetValueOrDefault(false))
			{
				erfordertManuelleDurchsicht += 1;
				durchsichtProtokoll?.Add("Auftragsdaten: Formular C15 beigefügt");
			}
		}

		public void UpdateSiBeSueFlags(System.Action<string> notifier = null)
		{
			// All inputs are read before any reset below, so the flags reflect the values prior to
			// this call.
			IElseParameterProvider provider = IoC.Get<IElseParameterProvider>();
			SiBeSueFlags = provider.GetSiBeSueFlags(UeberpruefungsModus, SiBeUeberpruefungsArt, !FromSecurityDeclaration, Taetigkeitsbezeichnung != null, SEinstUe, BeorderungUe, DirektEinstUe, FunktionalerSaboSchutz);
			// A disabled or deleted option is forced to false. Null is also replaced by false, and
			// the notification fires only when the value actually changes.
			if (!this.SiBeSueFlags.SEinstUe.Enabled || SiBeSueFlags.SEinstUe.Delete)
			{
				if (this.SEinstUe != false)
				{
					this.SEinstUe = false;
					notifier?.Invoke(nameof(SEinstUe));
				}
			}
			else if(SiBeSueFlags.SEinstUe.Changed) 
			{
				notifier?.Invoke(nameof(SEinstUe));
			}
			if (!this.SiBeSueFlags.BeoHUe.Enabled || SiBeSueFlags.BeoHUe.Delete)
			{
				if (this.BeorderungUe != false)
				{
					this.BeorderungUe = false;
					notifier?.Invoke(nameof(BeorderungUe));
				}
			}
			else if (SiBeSueFlags.BeoHUe.Changed) 
			{
				notifier?.Invoke(nameof(BeorderungUe));
			}
			if (!this.SiBeSueFlags.DEinstUe.Enabled || SiBeSueFlags.DEinstUe.Delete)
			{
				if (this.DirektEinstUe != false)
				{
					this.DirektEinstUe = false;
					notifier?.Invoke(nameof(DirektEinstUe));
				}
			}
			else if (SiBeSueFlags.DEinstUe.Changed)
			{
				notifier?.Invoke(nameof(DirektEinstUe));
			}
			if (!this.SiBeSueFlags.FunktSaboSchutz.Enabled || SiBeSueFlags.FunktSaboSchutz.Delete)
			{
				if (this.FunktionalerSaboSchutz != false)
				{
					this.FunktionalerSaboSchutz = false;
					notifier?.Invoke(nameof(FunktionalerSaboSchutz));
				}
			}
			else if (SiBeSueFlags.FunktSaboSchutz.Changed)
			{
				notifier?.Invoke(nameof(FunktionalerSaboSchutz));
			}

			// The activity is cleared to null rather than false. The flags were computed with
			// "activity present", so a cleared one shows up only on the next update.
			if (!this.SiBeSueFlags.Taetigkeit.Enabled || SiBeSueFlags.Taetigkeit.Delete)
			{
				if (this.Taetigkeitsbezeichnung != null)
				{
					this.Taetigkeitsbezeichnung = null;
					notifier?.Invoke(nameof(Taetigkeitsbezeichnung));
				}
			}
			else if (SiBeSueFlags.Taetigkeit.Changed)
			{
				notifier?.Invoke(nameof(Taetigkeitsbezeichnung));
			}
		}
	}
}
