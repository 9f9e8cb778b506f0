namespace Else.Model.Interfaces
{
  using Else.Base.Localization;
  using Else.Base.Model;
  using Else.Base.Types;

  /// <summary>
  /// Interface for IPersonalienSaboModel
  /// </summary>
  public interface IPersonalienSaboModel : IPersonalienbPmbPCommonModel
  {
    #region Properties

    /// <summary>
    /// ID card number
    /// </summary>
    [DisplayNameLoc(nameof(GlobalStrings.GLOBAL_AUSWEIS_NUMMER_LBL), typeof(GlobalStrings), 20)]
    string AusweisNummer { get; set; }

    /// <summary>
    /// Issuing Authority
    /// </summary>
    [DisplayNameLoc(nameof(GlobalStrings.GLOBAL_AUSSTELLENDE_BEHOERDE_LBL), typeof(GlobalStrings), 30)]
    string AusstellendeBehoerde { get; set; }

    /// <summary>
    /// Issue date
    /// </summary>
    [DisplayNameLoc(nameof(GlobalStrings.GLOBAL_AUSSTELLUNGSDATUM_LBL), typeof(GlobalStrings), 40)]
    Date? Ausstellungsdatum { get; set; }

    /// <summary>
    /// Number of children
    /// </summary>
    [DisplayNameLoc(nameof(GlobalStrings.GLOBAL_ANZAHLKINDER_LBL), typeof(GlobalStrings), 50)]
    int? AnzahlKinder { get; set; }

    #endregion
  }
}
