namespace Else.Model.Interfaces
{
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
    [DisplayName(ResourceKey = "propname_PersonalienSaboModel_AusweisNummer")]
    string AusweisNummer { get; set; }

    /// <summary>
    /// Issuing Authority
    /// </summary>
    [DisplayName(ResourceKey = "propname_PersonalienSaboModel_AusstellendeBehoerde")]
    string AusstellendeBehoerde { get; set; }

    /// <summary>
    /// Issue date
    /// </summary>
    [DisplayName(ResourceKey = "propname_PersonalienSaboModel_Ausstellungsdatum")]
    Date? Ausstellungsdatum { get; set; }

    /// <summary>
    /// Number of children
    /// </summary>
    [DisplayName(ResourceKey = "propname_PersonalienSaboModel_AnzahlKinder")]
    int? AnzahlKinder { get; set; }

    #endregion
  }
}
