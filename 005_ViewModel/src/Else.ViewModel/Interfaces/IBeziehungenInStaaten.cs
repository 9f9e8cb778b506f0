/*
 * Declares an IModelContainer and IErgaenzendeAngabenProvider grouping two IWohnsitzAusland
 * members, a travel flag with a get-only ReiseItem collection, and two nullable answers, each with
 * a remark string and its own follow-up flag.
 */
using System.Collections.Generic;
using Else.Base;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.ViewModel.Items;
using Else.ViewModel.ViewModels;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to BeziehungenInStaatenViewModel via BeziehungenInStaatenView IoC
  /// </summary>
  public interface IBeziehungenInStaaten : IModelContainer, IErgaenzendeAngabenProvider
  {
    ///
    /// Wohnsitze
    /// 
    IWohnsitzAusland WohnsitzeBP { get; set; }
    IWohnsitzAusland WohnsitzeMbP { get; set; }
    /// <summary>
    /// Get-only, so callers can ask whether WohnsitzeMbP applies but cannot set that here.
    /// </summary>
    bool CanHaveWohnsitzeMbPInStaaten { get; }

    ///
    /// Reisen
    /// 
    bool? ReisenInStaaten { get; set; }
    ViewModelItemCollection<ReiseViewItem, ReiseItem, List<ReiseItem>> Reisen { get; }

    ///
    /// Angehörige
    /// 
    bool? AngehoerigeInStaaten { get; set; }
    string BemerkungZuAngehoerigen { get; set; }
    /// <summary>
    /// Each remark has a plain bool NachbearbeitungErforderlich flag that is set separately from
    /// the text.
    /// </summary>
    bool BemerkungZuAngehoerigenNachbearbeitungErforderlich { get; set; }

    ///
    /// Sonstige Bindungen und Kontakte
    /// 
    bool? SonstigeBeziehungenZuStaaten { get; set; }
    string BemerkungZuSonstigeBeziehungen { get; set; }
    bool BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich { get; set; }
    string DocumentId { get; set; }
  }
}
