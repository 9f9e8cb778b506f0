/*
 * Extends PersonalienUe1Model with ID-card data: number, issuing authority and issue date. The
 * number is held in an IdCardId object created in the constructor and exposed as text through
 * AusweisNummerText. The copy attributes on the two point at each other, so copying goes through
 * the text form. The class declares its own AnzahlKinder, which hides the inherited one: code
 * typed as PersonalienUe1Model reads and writes a separate value. The static copy helper forwards
 * to PersonalienUe1Model's helper.
 */
using System;
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Types;

namespace Else.Model.Models
{
  [ViewModel()]
  public class PersonalienUe23Model
    : PersonalienUe1Model,
      IPersonalienUe23Model
  {
    #region ctor        
    public PersonalienUe23Model()
    {
      // AusweisNummer has a private setter and is assigned only here. AusweisNummerText reads and
      // writes through it without a null check, so it depends on this assignment.
      AusweisNummer = new IdCardId();
    }
    #endregion

    #region AusweisNummer

    /// <summary>
    /// The object itself is ignored by the view-model layer, and copies of it are redirected to
    /// AusweisNummerText.
    /// </summary>
    [ViewModelProperty(Ignore = true, CopyRedirectTo = "AusweisNummerText")]
    [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
    public IdCardId AusweisNummer { get; private set; }

    [DisplayName(ResourceKey = "propname_PersonalienUe23Model_AusweisNummerText")]
    [ViewModelProperty(CopyRedirectTo = "AusweisNummer")]
    [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
    public string AusweisNummerText
    {
      // Both the getter and the setter pass straight through to IdCardId.Text, with no state of
      // their own.
      get { return AusweisNummer.Text; }
      set { AusweisNummer.Text = value; }
    }

    #endregion

    #region AusstellendeBehoerde

    /// <summary>
    /// AusstellendeBehoerde
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
    [DisplayName(ResourceKey = "propname_PersonalienUe23Model_AusstellendeBehoerde")]
    public string AusstellendeBehoerde { get; set; }

    #endregion

    #region Ausstellungsdatum

    /// <summary>
    /// Ausstellungsdatum
    /// </summary>
    [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
    [DisplayName(ResourceKey = "propname_PersonalienUe23Model_Ausstellungsdatum")]
    public Date? Ausstellungsdatum { get; set; }

    #endregion

    #region AnzahlKinder

    /// <summary>
    /// AnzahlKinder
    /// </summary>
    [DisplayName(ResourceKey = "propname_PersonalienUe23Model_AnzahlKinder")]
    [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
    public int? AnzahlKinder { get; set; }

    #endregion

    #region CopyToAuftragsDaten
    public static void CopyToAuftragsDaten(
      IPersonalienUe23Model personalien,
      IAuftragSicherheitserklaerungModel auftragsdaten)
    {
      // Arguments are checked before forwarding. AusweisNummer, AusstellendeBehoerde and
      // Ausstellungsdatum are not copied by this method.
      if (personalien == null)
        throw new ArgumentNullException("personalien");
      if (auftragsdaten == null)
        throw new ArgumentNullException("auftragsdaten");
      PersonalienUe1Model.CopyToAuftragsDaten(personalien, auftragsdaten);
    }
    #endregion
  }
}
