namespace Else.Model.Interfaces
{
  using System.Collections.Generic;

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
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_Personalien")]
    IPersonalienSaboModel Personalien { get; }

    /// <summary>
    /// Wohnsitze in Deutschland
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_WohnsitzeDeutschland")]
    IWohnsitzDeutschlandModel WohnsitzeDeutschland { get; }

    /// <summary>
    /// Wohnsitze im Ausland
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_WohnsitzeAusland")]
    IWohnsitzAuslandModel WohnsitzeAusland { get; }

    /// <summary>
    /// Ausbildungen
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_Ausbildungen")]
    IAusbildungModel Ausbildungen { get; }

    /// <summary>
    /// Präsenz im Internet und in sozialen Netzwerken
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_InternetPraesenz")]
    IMADInternetSozialeNetzeModel InternetPraesenz { get; }

    /// <summary>
    /// Finanzielle Situation
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_FinanzielleSituation")]
    IFinanzielleSituationModel FinanzielleSituation { get; }

    /// <summary>
    /// Kontakte zu (ausländischen) Nachrichtendiensten
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_KontakteNachrichtendienste")]
    IKontakteNachrichtendiensteModel KontakteNachrichtendienste { get; }

    /// <summary>
    /// Beziehungen in Staaten
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_BeziehungenInStaaten")]
    IBeziehungenInStaatenModel BeziehungenInStaaten { get; }

    /// <summary>
    /// Beziehungen zu verfassungsfeindlichen Organisationen
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_BeziehungenVerfassungsfeindlicheOrganisationen")]
    IBeziehungenVerfassungsfeindlicheOrganisationenModel BeziehungenVerfassungsfeindlicheOrganisationen { get; }

    /// <summary>
    /// Anhängige Verfahren
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_AnhaengigeVerfahren")]
    IAnhaengigeVerfahrenModel AnhaengigeVerfahren { get; }

    /// <summary>
    /// Sonstiges
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_Sonstiges")]
    ISonstigesModel Sonstiges { get; }

    /// <summary>
    /// Ergänzende Angaben
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_ErgaenzendeAngaben")]
    IErgaenzendeAngabenModel ErgaenzendeAngaben { get; }

    /// <summary>
    /// Persönliches Gespräch definieren
    /// </summary>
    [DisplayName(ResourceKey = "propname_SabotageSicherheitserklaerungModel_PersoenlichesGespraech")]
    IPersoenlichesGespraechModel PersoenlichesGespraech { get; }

    /// <summary>
    /// Erreichbarkeit der Firma definieren
    /// </summary>
    [DisplayName(ResourceKey = "propname_Ue23SicherheitserklaerungModel_Erreichbarkeit")]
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
