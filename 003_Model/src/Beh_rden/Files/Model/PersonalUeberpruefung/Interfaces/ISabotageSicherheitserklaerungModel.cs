namespace Else.Model.Interfaces
{
  using System.Collections.Generic;

  using Else.Base.Localization;
  using Else.Base.Model;
  using Else.Model.Types;

  /// <summary>
  /// Interface for SabotageSicherheitserklaerungModel
  /// </summary>
  public interface ISabotageSicherheitserklaerungModel : IModel
  {
    #region Properties

    /// <summary>
    /// Art der erklärenden Person
    /// </summary>
    DeclarationPersonKind PersonKind { get; }

    /// <summary>
    /// Persönliche Angaben
    /// </summary>
    [DisplayNameLoc(nameof(Headings.PersonalienLbl), typeof(Headings))]
    IPersonalienSaboModel Personalien { get; }

    /// <summary>
    /// Wohnsitze in Deutschland
    /// </summary>
    [DisplayNameLoc(nameof(Headings.WohnsitzeDeutschlandLbl), typeof(Headings))]
    IWohnsitzDeutschlandModel WohnsitzeDeutschland { get; }

    /// <summary>
    /// Wohnsitze im Ausland
    /// </summary>
    [DisplayNameLoc(nameof(Headings.WohnsitzeAuslandLbl), typeof(Headings))]
    IWohnsitzAuslandModel WohnsitzeAusland { get; }

    /// <summary>
    /// Ausbildungen
    /// </summary>
    [DisplayNameLoc(nameof(Headings.AusbildungenLbl), typeof(Headings))]
    IAusbildungModel Ausbildungen { get; }

    /// <summary>
    /// Präsenz im Internet und in sozialen Netzwerken
    /// </summary>
    [DisplayNameLoc(nameof(Headings.InternetPraesenzLbl), typeof(Headings))]
    IMADInternetSozialeNetzeModel InternetPraesenz { get; }

    /// <summary>
    /// Finanzielle Situation
    /// </summary>
    [DisplayNameLoc(nameof(Headings.FinanzielleSituationLbl), typeof(Headings))]
    IFinanzielleSituationModel FinanzielleSituation { get; }

    /// <summary>
    /// Kontakte zu (ausländischen) Nachrichtendiensten
    /// </summary>
    [DisplayNameLoc(nameof(Headings.KontakteNachrichtendiensteLbl), typeof(Headings))]
    IKontakteNachrichtendiensteModel KontakteNachrichtendienste { get; }

    /// <summary>
    /// Beziehungen in Staaten
    /// </summary>
    [DisplayNameLoc(nameof(Headings.BeziehungenInStaatenLbl), typeof(Headings))]
    IBeziehungenInStaatenModel BeziehungenInStaaten { get; }

    /// <summary>
    /// Beziehungen zu verfassungsfeindlichen Organisationen
    /// </summary>
    [DisplayNameLoc(nameof(Headings.BeziehungenVerfassungsfeindlicheOrganisationenLbl), typeof(Headings))]
    IBeziehungenVerfassungsfeindlicheOrganisationenModel BeziehungenVerfassungsfeindlicheOrganisationen { get; }

    /// <summary>
    /// Anhängige Verfahren
    /// </summary>
    [DisplayNameLoc(nameof(Headings.AnhaengigeVerfahrenLbl), typeof(Headings))]
    IAnhaengigeVerfahrenModel AnhaengigeVerfahren { get; }

    /// <summary>
    /// Sonstiges
    /// </summary>
    [DisplayNameLoc(nameof(Headings.SonstigesLbl), typeof(Headings))]
    ISonstigesModel Sonstiges { get; }

    /// <summary>
    /// Ergänzende Angaben
    /// </summary>
    [DisplayNameLoc(nameof(Headings.ErgaenzendeAngabenLbl), typeof(Headings))]
    IErgaenzendeAngabenModel ErgaenzendeAngaben { get; }

    /// <summary>
    /// Persönliches Gespräch definieren
    /// </summary>
    [DisplayNameLoc(nameof(Headings.PersoenlichesGespraechLbl), typeof(Headings))]
    IPersoenlichesGespraechModel PersoenlichesGespraech { get; }

    /// <summary>
    /// Erreichbarkeit der Firma definieren
    /// </summary>
    [DisplayNameLoc(nameof(Headings.ErreichbarkeitLbl), typeof(Headings))]
    IErreichbarkeitModel Erreichbarkeit { get; }

    #endregion

    #region Public methods

    /// <summary>
    /// Bestimmt die Abweichungen zum Soll im Model
    /// </summary>
    /// <param name="erfordertManuelleDurchsicht">Anzahl der Freitextantworten, die einer manuellen Durchsicht bedürfen</param>
    /// <param name="erfordertManuelleAnfrage">Anzahl der Antworten, zu denen eine manuelle Anfrage bei einer anderen Behörde gestellt werden muss</param>
    /// <param name="durchsichtProtokoll">Protokollliste: welche Bereiche erfordern eine manuelle Durchsicht?</param>
    /// <param name="anfrageProtokoll">Protokollliste: welche Bereiche erfordern eine manuelle Anfrage?</param>
    void GetSollAbweichung(ref int erfordertManuelleDurchsicht, ref int erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null);

    /// <summary>
    /// Adds an new C15Daten instance and fills it with values according to
    /// SABORIC_205_Spezifikation_Verfahren_v3.2_2023-06-01
    /// </summary>
    /// <param name="bP">bP (true) vs pBmP (false)</param>
    /// <returns>The new C15DatenModel instance</returns>
    IC15Daten CreateC15Daten(bool bP);

    #endregion
  }
}
