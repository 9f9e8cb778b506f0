/*
 * View-model class that adds an optional number of children (AnzahlKinder) to
 * PersonalienbPmbPCommonModel. It also provides a static copy helper that checks its arguments and
 * then hands the copy on to the base class helper.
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
  public class PersonalienUe1Model
    : PersonalienbPmbPCommonModel,
      IPersonalienUe1Model
  {
    public PersonalienUe1Model()
    {
    }

    #region AnzahlKinder
    /// <summary>
    /// AnzahlKinder
    /// </summary>
    [DisplayName(ResourceKey = "propname_PersonalienUe1Model_AnzahlKinder")]
    [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
    public int? AnzahlKinder { get; set; }
    #endregion

    #region CopyToAuftragsDaten

    /// <summary>
    /// Both arguments are checked here before delegating. AnzahlKinder is not copied by this method
    /// itself; what the delegated call copies is decided by PersonalienbPmbPCommonModel.
    /// </summary>
    public static void CopyToAuftragsDaten(
      IPersonalienUe1Model personalien, 
      IAuftragSicherheitserklaerungModel auftragsdaten)
    {
      if (personalien == null)
        throw new ArgumentNullException("personalien");
      if (auftragsdaten == null)
        throw new ArgumentNullException("auftragsdaten");
      PersonalienbPmbPCommonModel.CopyToAuftragsDaten(personalien, auftragsdaten);
    }

    #endregion
  }
}
