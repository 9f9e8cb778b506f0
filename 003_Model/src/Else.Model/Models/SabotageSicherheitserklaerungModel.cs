/*
 * Builds and evaluates a sabotage security declaration made of fourteen section models. The
 * constructor creates every section, links each back to this model as its parent, gives it its
 * numbered document id and presets several Gespraech flags to false. SubModels then yields the
 * sections in that same numbered order. GetSollAbweichung walks the sections and counts each
 * condition that calls for a manual Durchsicht, optionally logging one reason text per hit.
 * CreateC15Daten extracts name, birth and address data for the bP, and the static
 * CopyToAuftragsDaten passes the personal data on through PersonalienSaboModel.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Else.Model.Models
{
    [ViewModel]
    public class SabotageSicherheitserklaerungModel : ModelBase, Interfaces.ISabotageSicherheitserklaerungModel
    {
        #region Construction

        public SabotageSicherheitserklaerungModel(DeclarationPersonKind personKind)
            : base()
        {
            PersonKind = personKind;
            // Each section gets ParentModel = this, so it is linked back to this declaration. Its
            // DocumentId follows the printed numbering, with the three personal and residence
            // sections as 1.1 to 1.3 and the rest as 2 to 12.
            Personalien = new PersonalienSaboModel() { ParentModel = this };
            Personalien.DocumentId = "1.1";
            WohnsitzeDeutschland = new WohnsitzDeutschlandModel() { ParentModel = this };
            WohnsitzeDeutschland.DocumentId = "1.2";
            WohnsitzeAusland = new WohnsitzAuslandModel() { ParentModel = this };
            WohnsitzeAusland.DocumentId = "1.3";
            Ausbildungen = new AusbildungModel() { ParentModel = this };
            Ausbildungen.DocumentId = "2";
            InternetPraesenz = new MADInternetSozialeNetzeModel() { ParentModel = this };
            InternetPraesenz.DocumentId = "3";
            FinanzielleSituation = new FinanzielleSituationModel() { ParentModel = this };
            FinanzielleSituation.DocumentId = "4";
            // The Gespraech flags start at false instead of null. GetSollAbweichung counts them
            // only when they are exactly true, so a fresh model adds nothing for them.
            FinanzielleSituation.Gespraech = false;
            FinanzielleSituation.ZwangsvollstreckungenGespraech = false;
            KontakteNachrichtendienste = new KontakteNachrichtendiensteModel() { ParentModel = this };
            KontakteNachrichtendienste.DocumentId = "5";
            KontakteNachrichtendienste.Gespraech = false;
            BeziehungenInStaaten = new BeziehungenInStaatenModel() { ParentModel = this };
            BeziehungenInStaaten.DocumentId = "6";
            // Derives the nested id from the parent's, giving "6.1". This line must run after
            // DocumentId is set on the line above, and it needs WohnsitzeBP to be non-null right
            // after BeziehungenInStaatenModel is constructed.
            BeziehungenInStaaten.WohnsitzeBP.DocumentId = ((IModel)BeziehungenInStaaten).DocumentId + ".1";
            BeziehungenVerfassungsfeindlicheOrganisationen = new BeziehungenVerfassungsfeindlicheOrganisationenModel() { ParentModel = this };
            BeziehungenVerfassungsfeindlicheOrganisationen.DocumentId = "7";
            BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech = false;
            AnhaengigeVerfahren = new AnhaengigeVerfahrenModel() { ParentModel = this };
            AnhaengigeVerfahren.DocumentId = "8";
            Sonstiges = new SonstigesModel() { ParentModel = this };
            Sonstiges.DocumentId = "9";
            Sonstiges.Gespraech = false;
            ErgaenzendeAngaben = new ErgaenzendeAngabenModel() { ParentModel = this };
            ErgaenzendeAngaben.DocumentId = "10";
            PersoenlichesGespraech = new PersoenlichesGespraechModel() { ParentModel = this };
            PersoenlichesGespraech.DocumentId = "11";
            Erreichbarkeit = new ErreichbarkeitModel() { ParentModel = this };
            Erreichbarkeit.DocumentId = "12";
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Set only by the constructor, because the setter is private.
        /// </summary>
        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_PersonKind")]
        [ViewModelProperty(DoNotCopy = true)]
        public DeclarationPersonKind PersonKind { get; private set; }

        /// <summary>
        /// Every section property has a private setter, so after construction a section can be
        /// replaced only from inside this class.
        /// </summary>
        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_Personalien")]
        public Interfaces.IPersonalienSaboModel Personalien { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_WohnsitzeDeutschland")]
        public Interfaces.IWohnsitzDeutschlandModel WohnsitzeDeutschland { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_WohnsitzeAusland")]
        public Interfaces.IWohnsitzAuslandModel WohnsitzeAusland { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_Ausbildungen")]
        public Interfaces.IAusbildungModel Ausbildungen { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_InternetPraesenz")]
        public Interfaces.IMADInternetSozialeNetzeModel InternetPraesenz { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_FinanzielleSituation")]
        public Interfaces.IFinanzielleSituationModel FinanzielleSituation { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_KontakteNachrichtendienste")]
        public Interfaces.IKontakteNachrichtendiensteModel KontakteNachrichtendienste { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_BeziehungenInStaaten")]
        public Interfaces.IBeziehungenInStaatenModel BeziehungenInStaaten { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_BeziehungenVerfassungsfeindlicheOrganisationen")]
        public Interfaces.IBeziehungenVerfassungsfeindlicheOrganisationenModel BeziehungenVerfassungsfeindlicheOrganisationen { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_AnhaengigeVerfahren")]
        public Interfaces.IAnhaengigeVerfahrenModel AnhaengigeVerfahren { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_Sonstiges")]
        public Interfaces.ISonstigesModel Sonstiges { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_ErgaenzendeAngaben")]
        public Interfaces.IErgaenzendeAngabenModel ErgaenzendeAngaben { get; private set; }

        [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_PersoenlichesGespraech")]
        public Interfaces.IPersoenlichesGespraechModel PersoenlichesGespraech { get; private set; }

        [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_Erreichbarkeit")]
        public Interfaces.IErreichbarkeitModel Erreichbarkeit { get; private set; }

        /// <summary>
        /// A lazy iterator that yields the sections in document-id order and skips any that are
        /// null. Each enumeration reads the current property values, not a snapshot taken at
        /// construction.
        /// </summary>
        [ViewModelProperty(Ignore = true)]
        public override IEnumerable<IModel> SubModels
        {
            get
            {
                if (Personalien != null) yield return Personalien;
                if (WohnsitzeDeutschland != null) yield return WohnsitzeDeutschland;
                if (WohnsitzeAusland != null) yield return WohnsitzeAusland;
                if (Ausbildungen != null) yield return Ausbildungen;
                if (InternetPraesenz != null) yield return InternetPraesenz;
                if (FinanzielleSituation != null) yield return FinanzielleSituation;
                if (KontakteNachrichtendienste != null) yield return KontakteNachrichtendienste;
                if (BeziehungenInStaaten != null) yield return BeziehungenInStaaten;
                if (BeziehungenVerfassungsfeindlicheOrganisationen != null) yield return BeziehungenVerfassungsfeindlicheOrganisationen;
                if (AnhaengigeVerfahren != null) yield return AnhaengigeVerfahren;
                if (Sonstiges != null) yield return Sonstiges;
                if (ErgaenzendeAngaben != null) yield return ErgaenzendeAngaben;
                if (PersoenlichesGespraech != null) yield return PersoenlichesGespraech;
                if (Erreichbarkeit != null) yield return Erreichbarkeit;
            }
        }

        #endregion Properties

        #region Other methods

		/// <summary>
		/// Counts the reasons for a manual Durchsicht into erfordertManuelleDurchsicht and adds at
		/// most one per criterion. When durchsichtProtokoll is passed, it appends one short reason
		/// text per hit. Both ref counters are reset to zero first, so whatever the caller passed
		/// in is discarded. The result is a count, not a yes/no, so callers can compare it against
		/// zero or a threshold.
		/// </summary>
		public void GetSollAbweichung(
			ref int erfordertManuelleDurchsicht,
			ref int erfordertManuelleAnfrage,
			List<string> durchsichtProtokoll = null,
			List<string> anfrageProtokoll = null
		)
		{
			// Die Sollabweichung besteht aus zwei Teilen: manuelle Durchsicht und manuelle Anfrage.

			erfordertManuelleDurchsicht = 0;
			erfordertManuelleAnfrage = 0; // Dieser Teil wird im MAD nicht verwendet.

			// A null birth date skips the age test entirely. The reference date is the
			// non-nullable document date.
			Date? bPGeburtsDatum = DocumentModel.GetGeburtstag(this);
			Date bPDokumentHeute = DocumentModel.GetDocumentHeute(this);

			// Ist die zu überprüfende Person über 80 Jahre alt? Dann manuelle Durchsicht.
			if (bPGeburtsDatum.HasValue)
			{
				// True when the birth date is on or before the document date minus 80 years.
				// Someone whose 80th birthday falls exactly on the document date has birth =
				// today−80y, which is below today−80y+1d, so they count. A birth one day later
				// equals the bound and does not count.
				if (bPDokumentHeute.AddYears(-80).AddDays(1) > bPGeburtsDatum.Value)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("bp Alter über 80");
					}
				}
			}

			// Ist der Geburtsstaat ein kritischer? Dann Manuelle Durchsicht.
			if (StatePredicates.MatchesSMBSState(Personalien.Geburtsstaat, Personalien.GeburtsstaatText))
			{
				// The birth state matches either on its coded value or on its free-text entry.
				// This check needs Personalien to be set, which the constructor does.
				erfordertManuelleDurchsicht++;
				if (durchsichtProtokoll != null)
				{
					durchsichtProtokoll.Add("bP Geburtsstaat ist SMBS Land");
				}
			}

			// Besitzt die zu überprüfende Person eine oder mehrere Staatsangehörigkeiten, die auf einen SMBS-Staat hinweisen?
			if (Personalien.Staatsangehoerigkeiten != null)
			{
				// Exists stops at the first match, so several SMBS nationalities still add only
				// one. A null list skips the test.
				if (Personalien.Staatsangehoerigkeiten.Exists(x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("bP Staatsangehörigkeit zu SMBS Land");
					}
				}
			}
			if (Personalien.FruehereStaatsangehoerigkeiten != null)
			{
				// Former nationalities are a separate criterion. A person with both a current and
				// a former SMBS nationality therefore adds two.
				if (Personalien.FruehereStaatsangehoerigkeiten.Exists(x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("frühere bP Staatsangehörigkeit zu SMBS Land");
					}
				}
			}

			// Hierzu müssen Wohnsitze im Inland mit den Wohnsitzen im Ausland zusammengemischt und auf Lücken untersucht werden.
			List<WohnsitzAuslandItem> auslWohnsitze = DocumentModel.GetAuslandsWohnsitze(this);
			// When no gap checker is returned, the gap test is skipped. When one is returned, it
			// looks at domestic and foreign residences together, so a stay abroad can fill a
			// domestic gap.
			var wohnsitzLueckenPruefer = DocumentModel.GetWohnsitzLueckenPruefer(this, true);
			if (wohnsitzLueckenPruefer != null)
			{
				if (wohnsitzLueckenPruefer.HatLueckenGemaessVerfuegung(WohnsitzeDeutschland.Wohnsitze, auslWohnsitze))
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Lücken in bP Wohnsitzen");
					}
				}
			}
			// Gibt es Hauptwohnsitz-Überlappungen?
			if (WohnsitzLueckenPruefer.UeberlappendeHauptwohnsitze(WohnsitzeDeutschland.Wohnsitze, WohnsitzeDeutschland.DocumentId, true).Count() > 0)
			{
				// The overlap test is a static call that does not depend on the gap checker, so it
				// runs even when the checker is null. Any returned overlap, one or many, adds
				// exactly one.
				erfordertManuelleDurchsicht++;
				if (durchsichtProtokoll != null)
				{
					durchsichtProtokoll.Add("Hauptwohnsitzüberlappungen in bP Wohnsitzen");
				}
			}

			// Ausland
			if (WohnsitzeAusland != null)
			{
				if (WohnsitzeAusland.Wohnsitze != null)
				{
					// Foreign residences add one if any of them lies in an SMBS state, matched by
					// code or by text.
					if (WohnsitzeAusland.Wohnsitze.Exists(x => StatePredicates.MatchesSMBSState(x.Staat, x.StaatText)))
					{
						erfordertManuelleDurchsicht++;
						if (durchsichtProtokoll != null)
						{
							durchsichtProtokoll.Add("Auslandswohnsitze der bP in SMBS Staaten");
						}
					}
				}
			}

			// Ausbildungsangaben
			if (Ausbildungen != null)
			{
				if (Ausbildungen.Ausbildungen != null)
				{
					// Training entries follow the same rule as residences: any SMBS state among
					// them adds one.
					if (Ausbildungen.Ausbildungen.Exists(x => StatePredicates.MatchesSMBSState(x.Staat, x.StaatText)))
					{
						erfordertManuelleDurchsicht++;
						if (durchsichtProtokoll != null)
						{
							durchsichtProtokoll.Add("Mindestens ein Ausbildungsland ist ein SMBS-Staat");
						}
					}
				}
				if (Ausbildungen.Luecken != null)
				{
					// Any non-empty Luecken collection adds one, however many entries it holds. A
					// null collection is skipped.
					if (Ausbildungen.Luecken.Count > 0)
					{
						erfordertManuelleDurchsicht++;
						if (durchsichtProtokoll != null)
						{
							durchsichtProtokoll.Add("Lücken in Ausbildungsangaben");
						}
					}
				}
			}

			// Jetzt kommt die finanzielle Situation zur Anwendung.
			if (FinanzielleSituation != null)
			{
				if (FinanzielleSituation.Verpflichtungen.HasValue)
				{
					// Verpflichtungen counts only when it is answered false. True and null both
					// add nothing. Zwangsvollstreckungen below is the opposite case and counts
					// only when answered true.
					if (!FinanzielleSituation.Verpflichtungen.Value)
					{
						erfordertManuelleDurchsicht++;
						if (durchsichtProtokoll != null)
						{
							durchsichtProtokoll.Add("Finanzielle Verpflichtungen nachkommen -> Nein");
						}
					}
				}
				if (FinanzielleSituation.Zwangsvollstreckungen.HasValue)
				{
					if (FinanzielleSituation.Zwangsvollstreckungen.Value)
					{
						erfordertManuelleDurchsicht++;
						if (durchsichtProtokoll != null)
						{
							durchsichtProtokoll.Add("Finanzielle Verpflichtungen Zwangsvollstreckungen -> Ja");
						}
					}
				}
				// The Gespraech flags are nullable and compared with == true, so null and false
				// both count as no.
				if (FinanzielleSituation.Gespraech == true)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Finanzielle Verpflichtungen Gespräch -> Ja");
					}
				}
				if (FinanzielleSituation.ZwangsvollstreckungenGespraech == true)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Finanzielle Verpflichtungen Zwangsvollstreckungen Gespräch -> Ja");
					}
				}
			}
			if (KontakteNachrichtendienste != null)
			{
				if (KontakteNachrichtendienste.Kontakte.HasValue)
				{
					// A null Kontakte answer is skipped, and only an explicit true adds one.
					if (KontakteNachrichtendienste.Kontakte.Value)
					{
						erfordertManuelleDurchsicht++;
						if (durchsichtProtokoll != null)
						{
							durchsichtProtokoll.Add("Kontakte zu ausländischen Nachrichtendiensten -> Ja");
						}
					}
				}
				if (KontakteNachrichtendienste.Gespraech == true)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Kontakte zu ausländischen Nachrichtendiensten, Gespräch -> Ja");
					}
				}
			}
			if (BeziehungenInStaaten != null)
			{
				// Counts unless Keine is explicitly true. A null answer is treated like false and
				// therefore adds one. The other questions in this block treat null as no and add
				// nothing.
				if (!BeziehungenInStaaten.WohnsitzeBP.Keine.GetValueOrDefault(false))
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Beziehungen in Staaten, bP Wohnsitze -> Keine = false");
					}
				}
				// GetValueOrDefault(false) makes null count as no here, so only an explicit true
				// adds one.
				if (BeziehungenInStaaten.ReisenInStaaten.GetValueOrDefault(false))
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Beziehungen in Staaten, Reisen -> Ja");
					}
				}
				if (BeziehungenInStaaten.AngehoerigeInStaaten.GetValueOrDefault(false))
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Beziehungen in Staaten, Angehörige -> Ja");
					}
				}
				if (BeziehungenInStaaten.SonstigeBeziehungenZuStaaten.GetValueOrDefault(false))
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Beziehungen in Staaten, Sonstige Beziehungen -> Ja");
					}
				}
			}
			if (BeziehungenVerfassungsfeindlicheOrganisationen != null)
			{
				// Both questions use GetValueOrDefault(false), so an unanswered question adds
				// nothing.
				if (BeziehungenVerfassungsfeindlicheOrganisationen.Beziehungen.GetValueOrDefault(false))
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Beziehungen zu verfassunsgfeindlichen Organisationen -> Ja");
					}
				}
				if (BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech.GetValueOrDefault(false))
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Beziehungen zu verfassunsgfeindlichen Organisationen, Gespräch -> Ja");
					}
				}
			}
			// Anhängige Strafverfahren. Model hat kein Property Gespraech.
			if (AnhaengigeVerfahren != null)
			{
				// The two answers are independent, so a pending case plus a foreign conviction add
				// two.
				if (AnhaengigeVerfahren.Verfahren == true)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Anhängige Strafverfahren -> Ja");
					}
				}
				if (AnhaengigeVerfahren.AuslandsVerurteilungen == true)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Verurteilungen im Ausland -> Ja");
					}
				}
			}
			// Sonstige Umstaende
			if (Sonstiges != null)
			{
				// The answer and its Gespraech flag are separate criteria, so both being true adds
				// two.
				if (Sonstiges.SonstigeUmstaende == true)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Sonstige Umstände -> Ja");
					}
				}
				if (Sonstiges.Gespraech == true)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Sonstige Umstände, Gespräch -> Ja");
					}
				}
			}

			// Gewünschtes Persönliches Gespräch
			if (PersoenlichesGespraech != null)
			{
				// SiBe and MAD each add one, so requesting both talks adds two.
				if (PersoenlichesGespraech.SiBe == true)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Gewünschtes persönliches Gespräch -> SiBe");
					}
				}
				if (PersoenlichesGespraech.MAD == true)
				{
					erfordertManuelleDurchsicht++;
					if (durchsichtProtokoll != null)
					{
						durchsichtProtokoll.Add("Gewünschtes persönliches Gespräch -> MAD");
					}
				}
			}
		}

		/// <summary>
		/// Returns null for anything but the bP, so callers must handle null. For the bP it fills a
		/// new C15Daten from Personalien, the document's birth date and the domestic residences.
		/// This path needs Personalien to be set.
		/// </summary>
		public Interfaces.IC15Daten CreateC15Daten(bool bP)
		{
			if (!bP)
			{
				return null;
			}

			var heute = new YearMonth(DocumentModel.GetDocumentHeute(this));
			var gebDatum = DocumentModel.GetGeburtstag(this);

			var c15Daten = new C15Daten();

			// Barcode is set only when the parent is an IDocumentModel. Otherwise it keeps the
			// default value that C15Daten gives it.
			if (ParentModel is Interfaces.IDocumentModel)
			{
				c15Daten.Barcode = ((Interfaces.IDocumentModel)ParentModel).VorgangsInformationen.Barcode;
			}

			c15Daten.IsPersonBp = bP;
			c15Daten.Name = Personalien.NameKomplett;
			c15Daten.Rufname = Personalien.Rufname;
			// Each name list is copied into a new List, so adding to or removing from the list in
			// Personalien later does not change the C15 lists. A null source list makes the List
			// constructor throw ArgumentNullException.
			c15Daten.WeitereVornamen = new List<VornameItem>(Personalien.WeitereVornamen);
			c15Daten.FruehereNamen = new List<FruehererNameItem>(Personalien.FruehereNamen);
			c15Daten.FruehereVornamen = new List<FruehererVornameItem>(Personalien.FruehereVornamen);
			c15Daten.GeburtsDatum = gebDatum;
			c15Daten.GeburtsOrt = Personalien.Geburtsort;
			// Falls back to an empty string when there is no domestic residence section.
			c15Daten.DerzeitigeAnschrift = WohnsitzeDeutschland != null ? WohnsitzeDeutschland.DerzeitigeAnschrift : "";
			// The DDR residences are rebuilt as new items that carry only Anschrift. Without a
			// source section or list, the result is an empty list, not null.
			c15Daten.WohnsitzeDDR = new List<WohnsitzDDRItem>();
			if (WohnsitzeDeutschland != null && WohnsitzeDeutschland.WohnsitzeDDR != null)
			{
				foreach (var item in WohnsitzeDeutschland.WohnsitzeDDR)
				{
					c15Daten.WohnsitzeDDR.Add(new WohnsitzDDRItem()
					{
						Anschrift = item.Anschrift,
					});
				}
			}

			return c15Daten;
		}

        #endregion Other methods

        #region copy to

        /// <summary>
        /// Rejects null arguments with ArgumentNullException. It then marks
        /// auftragSicherheitserklaerung as having neither MbP nor partner before the personal data
        /// is copied. A null Personalien makes the delegated copy throw ArgumentNullException
        /// instead.
        /// </summary>
        public static void CopyToAuftragsDaten(Interfaces.ISabotageSicherheitserklaerungModel sabotageSicherheitserklaerung, Interfaces.IAuftragSicherheitserklaerungModel auftragSicherheitserklaerung)
        {
            if(sabotageSicherheitserklaerung == null)
            {
                throw new ArgumentNullException(nameof(sabotageSicherheitserklaerung));
            }
            if(auftragSicherheitserklaerung == null)
            {
                throw new ArgumentNullException(nameof(auftragSicherheitserklaerung));
            }
            // These two flags are cleared before the delegated copy runs. Any value that copy
            // writes to them replaces the false set here.
            auftragSicherheitserklaerung.MbPVorhanden = false;
            auftragSicherheitserklaerung.PartnerVorhanden = false;
            PersonalienSaboModel.CopyToAuftragsDaten(sabotageSicherheitserklaerung.Personalien, auftragSicherheitserklaerung);
            return;
        }

        #endregion copy to
    }
}
