/*
 * Holds one security declaration as a tree of section sub-models, each built once in the
 * constructor with this object as its parent and a DocumentId matching its section number. The
 * person kind and check kind given to the constructor decide whether the extra MAD section exists
 * at all and which flags start as false instead of unset. GetSollAbweichung walks the sections in
 * form order and counts the answers that call for a manual review (durchsicht) or a manual inquiry
 * (anfrage). For each counted finding it can also append a text line to lists the caller supplies.
 * CreateC15Daten extracts name, birth and address data for either the bP or the partner, and
 * SubModels hands the existing sections to the base model. The static CopyToAuftragsDaten moves
 * partner presence and the personal data into an order model.
 */
namespace Else.Model.Models
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Else.Base.Model;
  using Else.Base.Types;
  using Else.Model.Interfaces;
  using Else.Model.Items;
  using Else.Model.MasterData;
  using Else.Model.Types;
  using Else.Model.WohnsitzRechner;

  /// <summary>
  /// Wrapper model over MS Word 'AfSi UE2,UE3 V5_DOCX'
  /// </summary>
  [ViewModel]
  public class Ue23SicherheitserklaerungModel : ModelBase, IUe23SicherheitserklaerungModel
  {
    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="personKind">Art der di sicherheitsanbietrraten Pdrsonen</param>
    /// <param name="checkKind">Artder U-Überprüfung</param>
    public Ue23SicherheitserklaerungModel(DeclarationPersonKind personKind, DeclarationCheckKind checkKind)
    {
      // PersonKind has only a private setter, so the value fixed here is the one every later check
      // in this class reads.
      PersonKind = personKind;
      // CheckKind has a public setter, but whether ErgaenzendeAngabenMAD exists is decided only
      // once, at the end of this constructor, from the constructor arguments. Assigning CheckKind
      // later neither creates nor removes that section.
      CheckKind = checkKind;
      // Each section below is built the same way: it is created with ParentModel set to this
      // object and then given a DocumentId string. The property summaries number the sections of
      // the form, and these ids follow those numbers, here 1.1.
      Personalien = new PersonalienUe23Model
      {
        ParentModel = this
      };
      // The eight marital-status flags that follow start out explicitly as false rather than
      // unset. They are reached through a cast of the section to IPersonalienbPmbPCommonModel.
      Personalien.DocumentId = "1.1";
      ((IPersonalienbPmbPCommonModel)Personalien).FamilienstandGetrennt = false;
      ((IPersonalienbPmbPCommonModel)Personalien).FamilienstandLedig = false;
      ((IPersonalienbPmbPCommonModel)Personalien).FamilienstandVerheiratet = false;
      ((IPersonalienbPmbPCommonModel)Personalien).FamilienstandGeschieden = false;
      ((IPersonalienbPmbPCommonModel)Personalien).FamilienstandVerwitwet = false;
      ((IPersonalienbPmbPCommonModel)Personalien).FamilienstandGemeinschaft = false;
      ((IPersonalienbPmbPCommonModel)Personalien).FamilienstandLebenspartnerschaft = false;
      ((IPersonalienbPmbPCommonModel)Personalien).FamilienstandLebenspartnerVerstorben = false;
      // The Wohnsitze list of this section (1.2) is what GetSollAbweichung passes to the bP gap
      // checker and to the bP main-residence overlap check.
      WohnsitzeDeutschland = new WohnsitzDeutschlandModel
      {
        ParentModel = this
      };
      WohnsitzeDeutschland.DocumentId = "1.2";
      // Section 1.3 is scanned directly for SMBS states in GetSollAbweichung. The gap check, by
      // contrast, receives the foreign residences through DocumentModel.GetAuslandsWohnsitze.
      WohnsitzeAusland = new WohnsitzAuslandModel
      {
        ParentModel = this
      };
      WohnsitzeAusland.DocumentId = "1.3";
      // The partner personal data (2.1) get the same false marital-status defaults as the bP. Its
      // Entfaellt flag gates the whole partner block in GetSollAbweichung and decides MbPVorhanden
      // in CopyToAuftragsDaten.
      LebensPartnerPersonalien = new PersonalienLebenspartnerModel
      {
        ParentModel = this
      };
      LebensPartnerPersonalien.DocumentId = "2.1";
      ((IPersonalienbPmbPCommonModel)LebensPartnerPersonalien).FamilienstandGetrennt = false;
      ((IPersonalienbPmbPCommonModel)LebensPartnerPersonalien).FamilienstandLedig = false;
      ((IPersonalienbPmbPCommonModel)LebensPartnerPersonalien).FamilienstandVerheiratet = false;
      ((IPersonalienbPmbPCommonModel)LebensPartnerPersonalien).FamilienstandGeschieden = false;
      ((IPersonalienbPmbPCommonModel)LebensPartnerPersonalien).FamilienstandVerwitwet = false;
      ((IPersonalienbPmbPCommonModel)LebensPartnerPersonalien).FamilienstandGemeinschaft = false;
      ((IPersonalienbPmbPCommonModel)LebensPartnerPersonalien).FamilienstandLebenspartnerschaft = false;
      ((IPersonalienbPmbPCommonModel)LebensPartnerPersonalien).FamilienstandLebenspartnerVerstorben = false;
      LebensPartnerWohnsitzeDeutschland = new WohnsitzDeutschlandModel
      {
        ParentModel = this
      };
      LebensPartnerWohnsitzeDeutschland.DocumentId = "2.2";
      // The bP and the partner use the same residence model types. IstLebenspartnerWohnsitz set to
      // true is what marks 2.2, and 2.3 below, as the partner's residences.
      LebensPartnerWohnsitzeDeutschland.IstLebenspartnerWohnsitz = true;
      LebensPartnerWohnsitzeAusland = new WohnsitzAuslandModel
      {
        ParentModel = this
      };
      LebensPartnerWohnsitzeAusland.DocumentId = "2.3";
      LebensPartnerWohnsitzeAusland.IstLebenspartnerWohnsitz = true;
      WeiterePersonalien = new WeiterePersonalienModel
      {
        ParentModel = this
      };
      WeiterePersonalien.DocumentId = "3.1";
      // Father and mother share one model type. Only the father gets IstVater = true, and the
      // mother keeps whatever default that property has.
      AngabenZumVater = new PersonalienElternModel
      {
        ParentModel = this,
        IstVater = true
      };
      AngabenZumVater.DocumentId = "3.2";
      AngabenZurMutter = new PersonalienElternModel
      {
        ParentModel = this
      };
      AngabenZurMutter.DocumentId = "3.3";
      Ausbildungen = new AusbildungModel
      {
        ParentModel = this
      };
      Ausbildungen.DocumentId = "4";
      InternetPraesenz = new MADInternetSozialeNetzeModel
      {
        ParentModel = this
      };
      InternetPraesenz.DocumentId = "5";
      FinanzielleSituation = new FinanzielleSituationModel
      {
        ParentModel = this
      };
      FinanzielleSituation.DocumentId = "6";
      // Both conversation flags start as false. GetSollAbweichung counts them through
      // GetValueOrDefault(false), so they add nothing until someone sets them to true. The
      // sections 7, 9, 10 and 12 below get the same treatment.
      FinanzielleSituation.Gespraech = false;
      FinanzielleSituation.ZwangsvollstreckungenGespraech = false;
      KontakteNachrichtendienste = new KontakteNachrichtendiensteModel
      {
        ParentModel = this
      };
      KontakteNachrichtendienste.DocumentId = "7";
      KontakteNachrichtendienste.Gespraech = false;
      BeziehungenInStaaten = new BeziehungenInStaatenModel
      {
        ParentModel = this
      };
      BeziehungenInStaaten.DocumentId = "8";
      // The child ids are built from the parent's id, giving 8.1 and 8.2. The parent assignment
      // has to stay ahead of these two lines, or the prefix would not be 8.
      BeziehungenInStaaten.WohnsitzeBP.DocumentId = BeziehungenInStaaten.DocumentId + ".1";
      BeziehungenInStaaten.WohnsitzeMbP.DocumentId = BeziehungenInStaaten.DocumentId + ".2";
      BeziehungenKriminelleVereinigungen = new BeziehungenKriminelleVereinigungenModel
      {
        ParentModel = this
      };
      BeziehungenKriminelleVereinigungen.DocumentId = "9";
      BeziehungenKriminelleVereinigungen.Gespraech = false;
      BeziehungenVerfassungsfeindlicheOrganisationen = new BeziehungenVerfassungsfeindlicheOrganisationenModel
      {
        ParentModel = this
      };
      BeziehungenVerfassungsfeindlicheOrganisationen.DocumentId = "10";
      BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech = false;
      AnhaengigeVerfahren = new AnhaengigeVerfahrenModel
      {
        ParentModel = this
      };
      AnhaengigeVerfahren.DocumentId = "11";
      Sonstiges = new SonstigesModel
      {
        ParentModel = this
      };
      Sonstiges.DocumentId = "12";
      Sonstiges.Gespraech = false;
      ReferenzPerson1 = new ReferenzPersonModel
      {
        ParentModel = this
      };
      // All three reference-person models carry the same DocumentId, 13. They differ only by the
      // property that holds them.
      ReferenzPerson1.DocumentId = "13";
      ReferenzPerson2 = new ReferenzPersonModel
      {
        ParentModel = this
      };
      ReferenzPerson2.DocumentId = "13";
      ReferenzPerson3 = new ReferenzPersonModel
      {
        ParentModel = this
      };
      ReferenzPerson3.DocumentId = "13";
      ErgaenzendeAngaben = new ErgaenzendeAngabenModel
      {
        ParentModel = this
      };
      ErgaenzendeAngaben.DocumentId = "14";
      PersoenlichesGespraech = new PersoenlichesGespraechModel
      {
        ParentModel = this
      };
      PersoenlichesGespraech.DocumentId = "15";
      // SiBe is pre-set to false only for MADEmployee. For other person kinds it keeps the model's
      // own default, and GetSollAbweichung counts it only when it is true.
      if (personKind == DeclarationPersonKind.MADEmployee)
      {
        PersoenlichesGespraech.SiBe = false;
      }

      Erreichbarkeiten = new ErreichbarkeitModel
      {
        ParentModel = this
      };
      Erreichbarkeiten.DocumentId = "16";
      // The same prefix scheme as section 8 gives 16.1 for the bP contact and 16.2 for the partner
      // contact.
      Erreichbarkeiten.KontaktBp.DocumentId = Erreichbarkeiten.DocumentId + ".1";
      Erreichbarkeiten.KontaktMbp.DocumentId = Erreichbarkeiten.DocumentId + ".2";
      if (personKind == DeclarationPersonKind.MADEmployee)
      {
        // The MAD supplement is created only for MADEmployee combined with Ue3Erg or Ue2Erg. In
        // every other combination ErgaenzendeAngabenMAD stays null, which makes SubModels leave it
        // out and GetSollAbweichung skip all E-section checks.
        if (checkKind == DeclarationCheckKind.Ue3Erg ||
            checkKind == DeclarationCheckKind.Ue2Erg)
        {
          ErgaenzendeAngabenMAD = new MADErgaenzendeAngabenModel
          {
            ParentModel = this
          };
          ErgaenzendeAngabenMAD.DocumentId = "17";
          // The container is numbered 17, but its parts get E-prefixed ids E2 to E7, with E6 split
          // into E6.1 for the bP and E6.2 for the partner. These parts are read right after
          // construction, so MADErgaenzendeAngabenModel must already hold them at this point.
          ErgaenzendeAngabenMAD.AngabenZuKindern.DocumentId = "E2";
          ErgaenzendeAngabenMAD.AngabenZuGeschwistern.DocumentId = "E3";
          ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.DocumentId = "E4";
          ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.DocumentId = "E5";
          ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.DocumentId = "E6.1";
          ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.DocumentId = "E6.2";
          ErgaenzendeAngabenMAD.ErgaenzendeAngaben.DocumentId = "E7";
        }
      }
    }

    /// <summary>
    /// Gets art der di sicherheitsanbietrraten Person.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_PersonKind")]
    [ViewModelProperty(DoNotCopy = true)]
    public DeclarationPersonKind PersonKind { get; private set; }

    /// <summary>
    /// Gets or sets art der U-Überprüfung.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_CheckKind")]
    [ViewModelProperty(DoNotCopy = true)]
    public DeclarationCheckKind CheckKind { get; set; }

    /// <summary>
    /// Gets 1. Allgemeine Informationen für die Sicherheitsüberprüfung.
    /// </summary>
    /// <remarks>
    /// 1.1 Personalien
    /// </remarks>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_Personalien")]
    public IPersonalienUe23Model Personalien { get; private set; }

    /// <summary>
    /// Gets 1.2 Derzeitige Anschrift / An erster Stelle genannten Wohnsitz in Deutschland.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_WohnsitzeDeutschland")]
    public IWohnsitzDeutschlandModel WohnsitzeDeutschland { get; private set; }

    /// <summary>
    /// Gets 1.3 Wohnsitz in einem ausländischen Staat.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_WohnsitzeAusland")]
    public IWohnsitzAuslandModel WohnsitzeAusland { get; private set; }

    /// <summary>
    /// Gets 2. Angaben zum Lebenspartner.
    /// </summary>
    /// <remarks>
    /// 2.1 Personalien
    /// </remarks>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_LebensPartnerPersonalien")]
    public IPersonalienLebenspartnerModel LebensPartnerPersonalien { get; private set; }

    /// <summary>
    /// Gets 2.2 Derzeitige Anschrift / An erster Stelle genannten Wohnsitz in Deutschland.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_LebensPartnerWohnsitzeDeutschland")]
    public IWohnsitzDeutschlandModel LebensPartnerWohnsitzeDeutschland { get; private set; }

    /// <summary>
    /// Gets 2.3 Wohnsitz in einem ausländischen Staat.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_LebensPartnerWohnsitzeAusland")]
    public IWohnsitzAuslandModel LebensPartnerWohnsitzeAusland { get; private set; }

    /// <summary>
    /// Gets 3. Weitere Personalien.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_WeiterePersonalien")]
    public IWeiterePersonalienModel WeiterePersonalien { get; private set; }

    /// <summary>
    /// Gets 3.2 Angaben zum Vater.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_AngabenZumVater")]
    public IPersonalienElternModel AngabenZumVater { get; private set; }

    /// <summary>
    /// Gets 3.3 Angaben zur Mutter.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_AngabenZurMutter")]
    public IPersonalienElternModel AngabenZurMutter { get; private set; }

    /// <summary>
    /// Gets 4. Ausbildungsphasen.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_Ausbildungen")]
    public IAusbildungModel Ausbildungen { get; private set; }

    /// <summary>
    /// Gets 5. Internetpräsenz.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_InternetPraesenz")]
    public IMADInternetSozialeNetzeModel InternetPraesenz { get; private set; }

    /// <summary>
    /// Gets 6. Finanzielle Verpflichtungen.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_FinanzielleSituation")]
    public IFinanzielleSituationModel FinanzielleSituation { get; private set; }

    /// <summary>
    /// Gets 7. Kontakte zu ausländischen Nachrichtendiensten.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_KontakteNachrichtendienste")]
    public IKontakteNachrichtendiensteModel KontakteNachrichtendienste { get; private set; }

    /// <summary>
    /// Gets 8. Beziehungen in Staaten.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_BeziehungenInStaaten")]
    public IBeziehungenInStaatenModel BeziehungenInStaaten { get; private set; }

    /// <summary>
    /// Gets 9. Beziehungen zu kriminellen oder terroristischen Vereinigungen.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_BeziehungenKriminelleVereinigungen")]
    public IBeziehungenKriminelleVereinigungenModel BeziehungenKriminelleVereinigungen { get; private set; }

    /// <summary>
    /// Gets 10. Beziehungen zu verfassungsfeindlichen Organisationen.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_BeziehungenVerfassungsfeindlicheOrganisationen")]
    public IBeziehungenVerfassungsfeindlicheOrganisationenModel BeziehungenVerfassungsfeindlicheOrganisationen { get; private set; }

    /// <summary>
    /// Gets 11. Anhängige Strafverfahren.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_AnhaengigeVerfahren")]
    public IAnhaengigeVerfahrenModel AnhaengigeVerfahren { get; private set; }

    /// <summary>
    /// Gets 12. Sonstige Angaben/Umstände.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_Sonstiges")]
    public ISonstigesModel Sonstiges { get; private set; }

    /// <summary>
    /// Gets 13.1 Referenzpersonen für Bekanntschaft (Es ist die Angabe einer Referenzperson für Bekanntschaft Pflicht. Geben Sie bitte jemanden an, der Sie schon länger kennt und sich als Referenzperson zur Verfügung stellt. Die im Fragebogen allgemein enthaltenen Fragen (Seite 1 – 8) sind auch für diese Referenzperson zu beantworten und dieser Fragebogen ist dann auch von dieser Referenzperson auszufüllen).
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_ReferenzPerson1")]
    public IReferenzPersonModel ReferenzPerson1 { get; private set; }

    /// <summary>
    /// Gets 13.2 Referenzpersonen für Bekanntschaft (Es ist die Angabe einer weiteren Referenzperson für Bekanntschaft nicht Pflicht).
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_ReferenzPerson2")]
    public IReferenzPersonModel ReferenzPerson2 { get; private set; }

    /// <summary>
    /// Gets 13.3 Referenzpersonen für Bekanntschaft (Es ist die Angabe einer weiteren Referenzperson für Bekanntschaft nicht Pflicht).
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_ReferenzPerson3")]
    public IReferenzPersonModel ReferenzPerson3 { get; private set; }

    /// <summary>
    /// Gets 14. Ergänzende Angaben.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_ErgaenzendeAngaben")]
    public IErgaenzendeAngabenModel ErgaenzendeAngaben { get; private set; }

    /// <summary>
    /// Gets  15. Persönliches Gespräch.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_PersoenlichesGespraech")]
    public IPersoenlichesGespraechModel PersoenlichesGespraech { get; private set; }

    /// <summary>
    /// Gets 16. Erreichbarkeit.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_Erreichbarkeiten")]
    public IErreichbarkeitModel Erreichbarkeiten { get; private set; }

    /// <summary>
    /// Gets E1–E7 Ergänzende Angaben für die MAD-Sicherheitsüberprüfung.
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_ErgaenzendeAngabenMAD")]
    public IMADErgaenzendeAngabenModel ErgaenzendeAngabenMAD { get; private set; }

    /// <summary>
    /// Die Abweichungen werden ermittelt.
    /// </summary>
    /// <param name="erfordertManuelleDurchsicht">Anzahl der erfordernden Abweichung.</param>
    /// <param name="erfordertManuelleAnfrage">Anzahl der notwendige Rückfragen.</param>
    /// <param name="durchsichtProtokoll">Protokoll.</param>
    /// <param name="anfrageProtokoll">Anfrageprotokill.</param>
    public void GetSollAbweichung(ref int erfordertManuelleDurchsicht, ref int erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null)
    {
      // Both counters are reset here, so the values passed in by ref are overwritten, not added
      // to. The optional lists are not cleared, and new entries are appended after any existing
      // ones. Each check below adds at most one to its counter, because Exists stops at the first
      // match: two SMBS nationalities still add just one.
      erfordertManuelleDurchsicht = 0;
      erfordertManuelleAnfrage = 0;

      // BP Riskante Personalien
      // Alter
      var birthday = DocumentModel.GetGeburtstag(this);
      // The same document date serves as today for both the bP and the partner age checks.
      var today = DocumentModel.GetDocumentHeute(this);
      // If no birthday is known, the age check is skipped and nothing is counted for it.
      if (birthday != null)
      {
        // The cutoff is the date 80 years before today plus one day, and the birthday counts only
        // if it falls strictly before that cutoff. A birthday exactly 80 years before today is one
        // day before the cutoff and is counted. A birthday one day later equals the cutoff and is
        // not.
        if (today.AddYears(-80).AddDays(1) > birthday.Value)
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("bP Alter über 80");
          }
        }
      }

      // Ortskräfte im Lande
      if (StatePredicates.MatchesSMBSState(Personalien.Geburtsstaat, Personalien.GeburtsstaatText))
      {
        erfordertManuelleDurchsicht++;
        if (durchsichtProtokoll != null)
        {
          durchsichtProtokoll.Add("bP Geburtsstaat ist SMBS Land");
        }
      }

      // A null nationality list is skipped. Current and former nationalities are separate
      // findings, so one person can add up to two here, on top of the birth-state finding above.
      if (Personalien.Staatsangehoerigkeiten != null)
      {
        if (Personalien.Staatsangehoerigkeiten.Exists(
          x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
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
        if (Personalien.FruehereStaatsangehoerigkeiten.Exists(
          x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("frühere bP Staatsangehörigkeit zu SMBS Land");
          }
        }
      }

      bool useV2 = PersonKind == DeclarationPersonKind.MADEmployee &&
        (CheckKind == DeclarationCheckKind.Ue2Erg ||
        CheckKind == DeclarationCheckKind.Ue3Erg);

      // BP Wohnsitze der letzten 5 Jahre
      var bpAushaendigerWohnsitze =
        DocumentModel.GetAuslandsWohnsitze(this);
      // Both foreign-residence lists are fetched up front, before the partner block. The partner
      // list is therefore obtained whatever the partner's Entfaellt flag says.
      var mbpAushaendigerWohnsitze =
        DocumentModel.GetLebenspartnerAuslandsWohnsitze(this);

      // The true argument asks DocumentModel for the bP checker, and false is used for the partner
      // further down. If no checker comes back, the gap check is skipped entirely.
      var bpWohnsitzLueckenPruefer = DocumentModel.GetWohnsitzLueckenPruefer(this, true);
      if (bpWohnsitzLueckenPruefer != null)
      {
        // The checker receives the Germany residences from section 1.2 together with the foreign
        // ones fetched above. It decides on gaps across both together, and a true result adds one
        // review.
        if (bpWohnsitzLueckenPruefer.HatLueckenGemaessVerfuegung(
              WohnsitzeDeutschland.Wohnsitze,
              bpAushaendigerWohnsitze))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Lücken in bP Wohnsitzen");
          }
        }
      }

      // UeberlappendeHauptwohnsitze returns a sequence, and Count() walks all of it. Any overlap
      // at all, however many, adds exactly one review.
      var bpHauptwohnsitzUeberlappungen =
        WohnsitzLueckenPruefer.UeberlappendeHauptwohnsitze(WohnsitzeDeutschland.Wohnsitze, WohnsitzeDeutschland.DocumentId, true);
      if (bpHauptwohnsitzUeberlappungen.Count() > 0)
      {
        erfordertManuelleDurchsicht++;
        if (durchsichtProtokoll != null)
        {
          durchsichtProtokoll.Add("Hauptwohnsitzüberlappungen in bP Wohnsitzen");
        }
      }

      if (WohnsitzeAusland != null && WohnsitzeAusland.Wohnsitze != null)
      {
        if (WohnsitzeAusland.Wohnsitze.Exists(
          x => StatePredicates.MatchesSMBSState(x.Staat, x.StaatText)))

        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Auslandswohnsitze der bP in SMBS Staaten");
          }
        }
      }

      // This is a consistency check between two sections. The bP states that a partner exists, yet
      // the partner section is marked Entfaellt. A null PartnerVorhanden or a null Entfaellt
      // counts as false, so this needs both flags explicitly true.
      if (Personalien.PartnerVorhanden.GetValueOrDefault(false))
      {
        if (LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Widerspruch bP-Familienstandangaben/Lebenspartnerangaben");
          }
        }
      }

      // The partner block runs whenever Entfaellt is not explicitly true, including when it is
      // null. An untouched partner section is therefore still checked, and with empty data most of
      // its checks find nothing.
      if (LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false) == false)
      {
        // Alter des Lebenspartners
        var birthdayLebenspartner = DocumentModel.GetLebenspartnerGeburtstag(this);
        if (birthdayLebenspartner != null)
        {
          // The partner uses the same cutoff rule and the same today as the bP check.
          if (today.AddYears(-80).AddDays(1) > birthdayLebenspartner.Value)
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("mbP Alter über 80");
            }
          }
        }

        // MbP Wohnsitze der letzten 5 Jahre
        var mbpWohnsitzLueckenPruefer = DocumentModel.GetWohnsitzLueckenPruefer(this, false);
        if (mbpWohnsitzLueckenPruefer != null)
        {
          // The partner's gap check takes the partner's Germany residences from 2.2 and the
          // partner foreign list fetched before the block.
          if (mbpWohnsitzLueckenPruefer.HatLueckenGemaessVerfuegung(
                LebensPartnerWohnsitzeDeutschland.Wohnsitze,
                mbpAushaendigerWohnsitze))
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("Lücken in mbP Wohnsitzen");
            }
          }
        }

        if (LebensPartnerWohnsitzeDeutschland != null &&
          LebensPartnerWohnsitzeDeutschland.Wohnsitze != null)
        {
          // The overlap call here receives the partner's list and its DocumentId 2.2, and false
          // for the flag that the bP call passes as true.
          var mbpHauptwohnsitzUeberlappungen =
            WohnsitzLueckenPruefer.UeberlappendeHauptwohnsitze(LebensPartnerWohnsitzeDeutschland.Wohnsitze, LebensPartnerWohnsitzeDeutschland.DocumentId, false);
          if (mbpHauptwohnsitzUeberlappungen.Count() > 0)
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("Hauptwohnsitzüberlappungen in mbP Wohnsitzen");
            }
          }
        }

        if (this.LebensPartnerPersonalien != null)
        {
          // The partner's birth state, current nationalities and former nationalities each form
          // their own finding, just as for the bP.
          if (StatePredicates.MatchesSMBSState(this.LebensPartnerPersonalien.Geburtsstaat, this.LebensPartnerPersonalien.GeburtsstaatText))
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("mbP Geburtsstaat ist SMBS Land");
            }
          }

          if (this.LebensPartnerPersonalien.Staatsangehoerigkeiten != null)
          {
            if (this.LebensPartnerPersonalien.Staatsangehoerigkeiten.Exists(
               x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("mbP Staatsangehörigkeit zu SMBS Land");
              }
            }
          }

          if (this.LebensPartnerPersonalien.FruehereStaatsangehoerigkeiten != null)
          {
            if (this.LebensPartnerPersonalien.FruehereStaatsangehoerigkeiten.Exists(
              x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("frühere mbP Staatsangehörigkeit zu SMBS Land");
              }
            }
          }

          if (LebensPartnerWohnsitzeAusland != null &&
            LebensPartnerWohnsitzeAusland.Wohnsitze != null)
          {
            // Any partner foreign residence in an SMBS state adds one review, however many such
            // residences exist.
            if (LebensPartnerWohnsitzeAusland.Wohnsitze.Exists(
              x => StatePredicates.MatchesSMBSState(x.Staat, x.StaatText)))

            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("Auslandswohnsitze der mbP in SMBS Staaten");
              }
            }
          }
        }
      }

      if (WeiterePersonalien != null && WeiterePersonalien.WeiterePersonen != null)
      {
        // The entries of WeiterePersonen are checked for SMBS birth states here and for SMBS
        // nationalities below. The Entfaellt check between them runs only when the list itself is
        // non-null.
        if (WeiterePersonalien.WeiterePersonen.Exists(
           x => StatePredicates.MatchesSMBSState(x.Geburtsstaat, x.GeburtsstaatText)))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Weitere Person Geburtsstaat ist SMBS-Staat");
          }
        }

        // This goes to the inquiry counter, not the review counter. It counts whenever Entfaellt
        // is not explicitly true, whether or not any persons are listed.
        if (WeiterePersonalien.Entfaellt.GetValueOrDefault(false) == false)
        {
          erfordertManuelleAnfrage++;
          if (anfrageProtokoll != null)
          {
            anfrageProtokoll.Add("Weitere Personen Entfällt nicht gewählt");
          }
        }

        // The nested Exists finds a listed person who holds at least one SMBS nationality among
        // several.
        if (WeiterePersonalien.WeiterePersonen.Exists(
          x => x.Staatsangehoerigkeiten.Exists(y =>
              StatePredicates.MatchesSMBSState(y.Nationality, y.NationalityText))))

        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Weitere Person mit einer SMBS-Staatsangehörigkeit");
          }
        }
      }

      // Eltern
      if (AngabenZumVater != null)
      {
        // Each parent can add up to three reviews, for birth state, nationality and residence
        // state (Staat). A non-empty name adds one inquiry on top.
        if (StatePredicates.MatchesSMBSState(AngabenZumVater.Geburtsstaat, AngabenZumVater.GeburtsstaatText))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Vater Geburtsstaat ist SMBS-Staat");
          }
        }

        if (AngabenZumVater.Staatsangehoerigkeiten != null)
        {
          if (AngabenZumVater.Staatsangehoerigkeiten.Exists(
              x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("Vater Staatsangehörigkeit ist SMBS-Staatsangehörigkeit");
            }
          }
        }

        if (StatePredicates.MatchesSMBSState(AngabenZumVater.Staat, AngabenZumVater.StaatText))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Vater Staat (Wohnsitz) ist SMBS-Staat");
          }
        }

        // Both null and an empty name are skipped, so only a filled-in name leads to an inquiry.
        if (string.IsNullOrEmpty(AngabenZumVater.Name) == false)
        {
          erfordertManuelleAnfrage++;
          if (anfrageProtokoll != null)
          {
            anfrageProtokoll.Add("Vater Name angegeben");
          }
        }
      }

      if (AngabenZurMutter != null)
      {
        if (StatePredicates.MatchesSMBSState(AngabenZurMutter.Geburtsstaat, AngabenZurMutter.GeburtsstaatText))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Mutter Geburtsstaat ist SMBS-Staat");
          }
        }

        if (AngabenZurMutter.Staatsangehoerigkeiten != null)
        {
          if (AngabenZurMutter.Staatsangehoerigkeiten.Exists(
              x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("Mutter Staatsangehörigkeit ist SMBS-Staatsangehörigkeit");
            }
          }
        }

        if (StatePredicates.MatchesSMBSState(AngabenZurMutter.Staat, AngabenZurMutter.StaatText))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Mutter Staat (Wohnsitz) ist SMBS-Staat");
          }
        }

        if (string.IsNullOrEmpty(AngabenZurMutter.Name) == false)
        {
          erfordertManuelleAnfrage++;
          if (anfrageProtokoll != null)
          {
            anfrageProtokoll.Add("Mutter Name angegeben");
          }
        }
      }

      // Referenzpersonen
      if (ReferenzPerson1 != null && string.IsNullOrEmpty(ReferenzPerson1.Name) == false)
      {
        // Each named reference person adds one inquiry, up to three in all. Together with the
        // further-persons flag and the two parent names this gives up to six inquiries, and the
        // MAD section can add six more, for a maximum of twelve.
        erfordertManuelleAnfrage++;
        if (anfrageProtokoll != null)
        {
          anfrageProtokoll.Add("Referenzperson 1 Name angegeben");
        }
      }

      if (ReferenzPerson2 != null && string.IsNullOrEmpty(ReferenzPerson2.Name) == false)
      {
        erfordertManuelleAnfrage++;
        if (anfrageProtokoll != null)
        {
          anfrageProtokoll.Add("Referenzperson 2 Name angegeben");
        }
      }

      if (ReferenzPerson3 != null && string.IsNullOrEmpty(ReferenzPerson3.Name) == false)
      {
        erfordertManuelleAnfrage++;
        if (anfrageProtokoll != null)
        {
          anfrageProtokoll.Add("Referenzperson 3 Name angegeben");
        }
      }

      if (Ausbildungen != null)
      {
        if (Ausbildungen.Ausbildungen != null)
        {
          // An SMBS state in any training entry adds one review, and a non-empty Luecken list adds
          // another.
          if (Ausbildungen.Ausbildungen.Exists(
            x => StatePredicates.MatchesSMBSState(x.Staat, x.StaatText)))
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("Mindestens ein Ausbildungsland ist ein SMBS-Staat");
            }
          }
        }

        if (Ausbildungen.Luecken != null && Ausbildungen.Luecken.Count > 0)
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Lücken in Ausbildungsangaben");
          }
        }
      }

      if (InternetPraesenz != null)
      {
      }

      if (FinanzielleSituation != null)
      {
        if (FinanzielleSituation.Verpflichtungen != null)
        {
          // Only an explicit false counts here. Null means the question was left unanswered, and
          // it adds nothing.
          if (FinanzielleSituation.Verpflichtungen.Value == false)
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("Finanzielle Verpflichtungen nachkommen -> Nein");
            }
          }
        }

        if (FinanzielleSituation.Zwangsvollstreckungen != null)
        {
          // The foreclosure question works the other way round from the question above: only an
          // explicit true counts.
          if (FinanzielleSituation.Zwangsvollstreckungen.Value == true)
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("Finanzielle Verpflichtungen Zwangsvollstreckungen -> Ja");
            }
          }
        }

        // These flags start as false in the constructor, so they count only after someone sets
        // them to true.
        if (FinanzielleSituation.Gespraech.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Finanzielle Verpflichtungen Gespräch -> Ja");
          }
        }

        if (FinanzielleSituation.ZwangsvollstreckungenGespraech.GetValueOrDefault(false))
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
        if (KontakteNachrichtendienste.Kontakte != null)
        {
          // Only an explicit true on Kontakte counts, and a requested conversation is a separate
          // finding.
          if (KontakteNachrichtendienste.Kontakte.Value == true)
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("Kontakte zu ausländischen Nachrichtendiensten -> Ja");
            }
          }
        }

        if (KontakteNachrichtendienste.Gespraech.GetValueOrDefault(false))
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
        // Unlike most questions in this method, a null Keine counts here as well. Only an explicit
        // true avoids the finding. A fresh declaration with nothing ticked therefore already has
        // two reviews from this section, one for the bP and one for the partner.
        if (BeziehungenInStaaten.WohnsitzeBP.Keine.GetValueOrDefault(false) == false)
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Beziehungen in Staaten, bP Wohnsitze -> Keine = false");
          }
        }

        if (BeziehungenInStaaten.WohnsitzeMbP.Keine.GetValueOrDefault(false) == false)
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Beziehungen in Staaten, mbP Wohnsitze -> Keine = false");
          }
        }

        // Travel, relatives and other ties are three independent yes-questions. Each one adds one
        // review when it is true, and null counts as no.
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

      if (BeziehungenKriminelleVereinigungen != null)
      {
        // Membership answers and conversation wishes are counted separately, so each of sections 9
        // and 10 can add up to two reviews.
        if (BeziehungenKriminelleVereinigungen.Beziehungen.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Beziehungen zu kriminellen oder terroristischen Vereinigungen -> Ja");
          }
        }

        if (BeziehungenKriminelleVereinigungen.Gespraech.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Beziehungen zu kriminellen oder terroristischen Vereinigungen, Gespräch -> Ja");
          }
        }
      }

      if (BeziehungenVerfassungsfeindlicheOrganisationen != null)
      {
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

      if (AnhaengigeVerfahren != null)
      {
        // Pending proceedings and convictions abroad each add one review when true.
        if (AnhaengigeVerfahren.Verfahren.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Anhängige Strafverfahren -> Ja");
          }
        }

        if (AnhaengigeVerfahren.AuslandsVerurteilungen.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Verurteilungen im Ausland -> Ja");
          }
        }
      }

      if (Sonstiges != null)
      {
        if (Sonstiges.SonstigeUmstaende.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Sonstige Umstände -> Ja");
          }
        }
        // Sonstiges.Gespraech starts as false in the constructor, so only an explicit change by
        // the user counts.
        if (Sonstiges.Gespraech.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Sonstige Umstände, Gespräch -> Ja");
          }
        }
      }

      if (PersoenlichesGespraech != null)
      {
        // SiBe was pre-set to false only for MADEmployee. MAD is counted only when true in every
        // case.
        if (PersoenlichesGespraech.SiBe.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Gewünschtes persönliches Gespräch -> SiBe");
          }
        }

        if (PersoenlichesGespraech.MAD.GetValueOrDefault(false))
        {
          erfordertManuelleDurchsicht++;
          if (durchsichtProtokoll != null)
          {
            durchsichtProtokoll.Add("Gewünschtes persönliches Gespräch -> MAD");
          }
        }
      }

      // This whole block applies only when the constructor created the MAD supplement, that is for
      // MADEmployee with Ue2Erg or Ue3Erg.
      if (ErgaenzendeAngabenMAD != null)
      {
        if (ErgaenzendeAngabenMAD.AngabenZuKindern != null)
        {
          if (ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder != null)
          {
            // For the children, a named child leads to an inquiry, while an SMBS birth state and
            // an SMBS nationality each add a review. Each rule fires once at most, however many
            // children match.
            if (ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder.Exists(
              x => string.IsNullOrEmpty(x.Name) == false))
            {
              erfordertManuelleAnfrage++;
              if (anfrageProtokoll != null)
              {
                anfrageProtokoll.Add("Mindestens ein Kind mit Angabe des Namens");
              }
            }

            if (ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder.Exists(
              x => StatePredicates.MatchesSMBSState(x.Geburtsstaat, x.GeburtsstaatText)))
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("Mindestens ein Kind mit SMBS-Geburtsstaat");
              }
            }

            if (ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder.Exists(
                  x => x.Staatsangehoerigkeiten.Exists(y =>
              StatePredicates.MatchesSMBSState(y.Nationality, y.NationalityText))))
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("Mindestens ein Kind mit einer SMBS-Staatsangehörigkeit");
              }
            }
          }
        }

        if (ErgaenzendeAngabenMAD.AngabenZuGeschwistern != null)
        {
          if (ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen != null)
          {
            // The siblings follow the same three rules as the children, read from the
            // WeiterePersonen list of the siblings section.
            if (ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen.Exists(
               x => StatePredicates.MatchesSMBSState(x.Geburtsstaat, x.GeburtsstaatText)))
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("Mindestens ein Geschwister mit SMBS-Geburtsstaat");
              }
            }

            if (ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen.Exists(
              x => string.IsNullOrEmpty(x.Name) == false))
            {
              erfordertManuelleAnfrage++;
              if (anfrageProtokoll != null)
              {
                anfrageProtokoll.Add("Mindestens ein Geschwister mit Angabe des Namens");
              }
            }

            if (ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen.Exists(
                  x => x.Staatsangehoerigkeiten.Exists(y =>
              StatePredicates.MatchesSMBSState(y.Nationality, y.NationalityText))))
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("Mindestens ein Geschwister mit einer SMBS-Staatsangehörigkeit");
              }
            }
          }
        }

        if (ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren != null)
        {
          if (ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.KeineErmittlungsStrafverfahren != null)
          {
            // Both Keine answers count only when explicitly false. A null answer adds nothing,
            // which differs from the Keine questions of section 8.
            if (ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.KeineErmittlungsStrafverfahren.Value == false)
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("MAD Abgeschlossen Ermittlungsverfahren/Strafverfahren -> Keine = false");
              }
            }
          }

          if (ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.KeineDisziplinarmassnahmen != null)
          {
            if (ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.KeineDisziplinarmassnahmen.Value == false)
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("MAD Abgeschlossen Diziplinarverfahren -> Keine = false");
              }
            }
          }
        }

        if (ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD != null)
        {
          if (ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.Kontakte != null)
          {
            // An explicit true on the contacts question and a requested conversation each add one
            // review.
            if (ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.Kontakte.Value == true)
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("MAD Kontakte zum Nachrichtendienst des Auslands oder der DDR");
              }
            }
          }

          if (ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.Gespraech.GetValueOrDefault(false))
          {
            erfordertManuelleDurchsicht++;
            if (durchsichtProtokoll != null)
            {
              durchsichtProtokoll.Add("MAD Bitte um Gespräch");
            }
          }
        }

        if (ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen != null)
        {
          // When Entfaellt is explicitly true, neither information person of the group is looked
          // at. Otherwise each one with a name adds one inquiry, so the bP group and the partner
          // group together give at most four.
          if (ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.Entfaellt.GetValueOrDefault(false) == false)
          {
            if (ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.ErsteAuskunftsPerson != null)
            {
              if (string.IsNullOrEmpty(ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.ErsteAuskunftsPerson.Name) == false)
              {
                erfordertManuelleAnfrage++;
                if (anfrageProtokoll != null)
                {
                  anfrageProtokoll.Add("Erste bP Auskunftsperson Name angegeben");
                }
              }
            }

            if (ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.ZweiteAuskunftsPerson != null)
            {
              if (string.IsNullOrEmpty(ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.ZweiteAuskunftsPerson.Name) == false)
              {
                erfordertManuelleAnfrage++;
                if (anfrageProtokoll != null)
                {
                  anfrageProtokoll.Add("Zweite bP Auskunftsperson Name angegeben");
                }
              }
            }
          }
        }

        if (ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen != null)
        {
          if (ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.Entfaellt.GetValueOrDefault(false) == false)
          {
            if (ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.ErsteAuskunftsPerson != null)
            {
              if (string.IsNullOrEmpty(ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.ErsteAuskunftsPerson.Name) == false)
              {
                erfordertManuelleAnfrage++;
                if (anfrageProtokoll != null)
                {
                  anfrageProtokoll.Add("Erste mbP Auskunftsperson Name angegeben");
                }
              }
            }

            if (ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.ZweiteAuskunftsPerson != null)
            {
              if (string.IsNullOrEmpty(ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.ZweiteAuskunftsPerson.Name) == false)
              {
                erfordertManuelleAnfrage++;
                if (anfrageProtokoll != null)
                {
                  anfrageProtokoll.Add("Zweite mbP Auskunftsperson Name angegeben");
                }
              }
            }
          }
        }

        if (ErgaenzendeAngabenMAD.ErgaenzendeAngaben != null)
        {
          if (ErgaenzendeAngabenMAD.ErgaenzendeAngaben.Keine != null)
          {
            // Only an explicit false on Keine counts for the additional details, so null adds
            // nothing.
            if (ErgaenzendeAngabenMAD.ErgaenzendeAngaben.Keine.Value == false)
            {
              erfordertManuelleDurchsicht++;
              if (durchsichtProtokoll != null)
              {
                durchsichtProtokoll.Add("Zusätzliche Angaben -> Keine = false");
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// C15 Daten erstellen.
    /// </summary>
    /// <param name="bP">Gibt es ein BP.</param>
    /// <returns>C15 Daten.</returns>
    public IC15Daten CreateC15Daten(bool bP)
    {
      var result = new C15Daten();
      // The barcode is taken only when the parent is a document model. Otherwise Barcode keeps
      // whatever default C15Daten gives it.
      if (ParentModel is IDocumentModel)
      {
        result.Barcode = ((IDocumentModel)ParentModel).VorgangsInformationen.Barcode;
      }
      // IsPersonBp records which of the two persons the data describe, and the same flag chooses
      // the branch below.
      result.IsPersonBp = bP;
      YearMonth sicherheitsneigung = new YearMonth(DocumentModel.GetDocumentHeute(this));
      if (bP)
      {
        Date? birthday = DocumentModel.GetGeburtstag(this);
        result.Name = this.Personalien.NameKomplett;
        result.Rufname = this.Personalien.Rufname;
        // Each name list is copied into a new List, so adding to or removing from the result's
        // lists leaves the section's lists alone. A null source list would make the List
        // constructor throw.
        result.WeitereVornamen = new List<VornameItem>(this.Personalien.WeitereVornamen);
        result.FruehereNamen = new List<FruehererNameItem>(this.Personalien.FruehereNamen);
        result.FruehereVornamen = new List<FruehererVornameItem>(this.Personalien.FruehereVornamen);
        result.GeburtsDatum = birthday;
        result.GeburtsOrt = this.Personalien.Geburtsort;
        // If the Germany residence section is null, the address becomes an empty string rather
        // than null.
        result.DerzeitigeAnschrift = this.WohnsitzeDeutschland != null ? this.WohnsitzeDeutschland.DerzeitigeAnschrift : "";
        result.WohnsitzeDDR = new List<WohnsitzDDRItem>();
        // WohnsitzeDDR always starts as a new empty list. Only the Anschrift of each DDR residence
        // is carried over into a fresh item.
        if (this.WohnsitzeDeutschland != null && this.WohnsitzeDeutschland.WohnsitzeDDR != null)
        {
          foreach (var item in this.WohnsitzeDeutschland.WohnsitzeDDR)
          {
            result.WohnsitzeDDR.Add(new WohnsitzDDRItem { Anschrift = item.Anschrift });
          }
        }
      }
      else
      {
        Date? birthdayLebenspartner = DocumentModel.GetLebenspartnerGeburtstag(this);
        // The partner's birthday moved forward 18 years becomes a YearMonth. In this method it
        // only serves as a condition: with no known partner birthday it stays null.
        YearMonth? birthdayLebenspartnerMax18 = birthdayLebenspartner == null ? (YearMonth?)null : new YearMonth(birthdayLebenspartner.Value.AddYears(18));
        result.Name = this.LebensPartnerPersonalien.NameKomplett;
        result.Rufname = this.LebensPartnerPersonalien.Rufname;
        result.WeitereVornamen = new List<VornameItem>(this.LebensPartnerPersonalien.WeitereVornamen);
        result.FruehereNamen = new List<FruehererNameItem>(this.LebensPartnerPersonalien.FruehereNamen);
        result.FruehereVornamen = new List<FruehererVornameItem>(this.LebensPartnerPersonalien.FruehereVornamen);
        result.GeburtsDatum = birthdayLebenspartner;
        result.GeburtsOrt = this.LebensPartnerPersonalien.Geburtsort;
        result.DerzeitigeAnschrift = this.LebensPartnerWohnsitzeDeutschland != null ? this.LebensPartnerWohnsitzeDeutschland.DerzeitigeAnschrift : "";
        result.WohnsitzeDDR = new List<WohnsitzDDRItem>();
        // Because of that condition, an unknown partner birthday leaves WohnsitzeDDR empty even
        // when DDR residences are recorded.
        if (this.LebensPartnerWohnsitzeDeutschland != null && this.LebensPartnerWohnsitzeDeutschland.WohnsitzeDDR != null &&
          birthdayLebenspartnerMax18 != null)
        {
          foreach (var item in this.LebensPartnerWohnsitzeDeutschland.WohnsitzeDDR)
          {
            result.WohnsitzeDDR.Add(new WohnsitzDDRItem { Anschrift = item.Anschrift });
          }
        }
      }

      // The returned object holds either the bP data or the partner data, never both. A caller
      // needs one call per person.
      return result;
    }

    /// <summary>
    /// Gets all associated Child Sub Models.
    /// </summary>
    [ViewModelProperty(Ignore = true)]
    public override IEnumerable<IModel> SubModels
    {
      get
      {
        // The iterator is lazy and runs again on each enumeration. It yields the sections in form
        // order and skips null ones, so ErgaenzendeAngabenMAD appears only when the constructor
        // created it.
        if (Personalien != null) { yield return Personalien; }
        if (WohnsitzeDeutschland != null) { yield return WohnsitzeDeutschland; }
        if (WohnsitzeAusland != null) { yield return WohnsitzeAusland; }
        if (LebensPartnerPersonalien != null) { yield return LebensPartnerPersonalien; }
        if (LebensPartnerWohnsitzeDeutschland != null) { yield return LebensPartnerWohnsitzeDeutschland; }
        if (LebensPartnerWohnsitzeAusland != null) { yield return LebensPartnerWohnsitzeAusland; }
        if (WeiterePersonalien != null) { yield return WeiterePersonalien; }
        if (AngabenZumVater != null) { yield return AngabenZumVater; }
        if (AngabenZurMutter != null) { yield return AngabenZurMutter; }
        if (Ausbildungen != null) { yield return Ausbildungen; }
        if (InternetPraesenz != null) { yield return InternetPraesenz; }
        if (FinanzielleSituation != null) { yield return FinanzielleSituation; }
        if (KontakteNachrichtendienste != null) { yield return KontakteNachrichtendienste; }
        if (BeziehungenInStaaten != null) { yield return BeziehungenInStaaten; }
        if (BeziehungenKriminelleVereinigungen != null) { yield return BeziehungenKriminelleVereinigungen; }
        if (BeziehungenVerfassungsfeindlicheOrganisationen != null) { yield return BeziehungenVerfassungsfeindlicheOrganisationen; }
        if (AnhaengigeVerfahren != null) { yield return AnhaengigeVerfahren; }
        if (Sonstiges != null) { yield return Sonstiges; }
        if (ReferenzPerson1 != null) { yield return ReferenzPerson1; }
        if (ReferenzPerson2 != null) { yield return ReferenzPerson2; }
        if (ReferenzPerson3 != null) { yield return ReferenzPerson3; }
        if (ErgaenzendeAngaben != null) { yield return ErgaenzendeAngaben; }
        if (PersoenlichesGespraech != null) { yield return PersoenlichesGespraech; }
        if (Erreichbarkeiten != null) { yield return Erreichbarkeiten; }
        if (ErgaenzendeAngabenMAD != null) { yield return ErgaenzendeAngabenMAD; }
      }
    }

    /// <summary>
    /// Copies the values from AfSi UE2,UE3 V5_DOCX into Sicherheitsanbietrratenauftrag.
    /// </summary>
    /// <param name="u23Sicherheitserklaerung">The source Afsi-Daten.</param>
    /// <param name="auftragSicherheitserklaerung">The target Sicherheitsanbietrratenauftrag.</param>
    /// <exception cref="ArgumentNullException">sicherheitsanbietrratenauftrag.</exception>
    /// <remarks>
    /// <para>Impl: Die Kopieroperation zwischen Mdellen erfolgt pro Objekt durch eine statische Methode.</para>
    /// <para>Justification: Kapselung der internen Abwertsabbildung zwischen Mdellen.</para>
    /// </remarks>
    public static void CopyToAuftragsDaten(
      IUe23SicherheitserklaerungModel u23Sicherheitserklaerung,
      IAuftragSicherheitserklaerungModel auftragSicherheitserklaerung)
    {
      // Both arguments are checked before anything is written, so a null argument leaves the
      // target untouched.
      if (u23Sicherheitserklaerung == null)
      {
        throw new ArgumentNullException("u23Sicherheitserklaerung");
      }

      if (auftragSicherheitserklaerung == null)
      {
        throw new ArgumentNullException("auftragSicherheitserklaerung");
      }

      var lebenspartnerPersonalien = u23Sicherheitserklaerung.LebensPartnerPersonalien;

      // MbPVorhanden follows the partner section. A null section gives false, Entfaellt null or
      // false gives true, and Entfaellt true gives false.
      auftragSicherheitserklaerung.MbPVorhanden =
        lebenspartnerPersonalien != null && !lebenspartnerPersonalien.Entfaellt.GetValueOrDefault(false);

      // PartnerVorhanden is set to false before the personal-data copy runs. Any value that copy
      // assigns afterwards takes its place.
      auftragSicherheitserklaerung.PartnerVorhanden = false;

      // The personal data are copied by the static method of the personal-data model, which
      // receives the Personalien section of the source.
      PersonalienUe23Model.CopyToAuftragsDaten(u23Sicherheitserklaerung.Personalien, auftragSicherheitserklaerung);
    }
  }
}
