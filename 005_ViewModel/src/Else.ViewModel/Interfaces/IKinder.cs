/*
 * Declares a model container and IMADErgaenzendeAngabenProvider holding a get-only KindViewModel
 * collection over KindModel, an Entfaellt flag, and the BP residence with its berechnet flag.
 */
using System.Collections.Generic;
using Else.Base;
using Else.Model.Models;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.ViewModel.ViewModels;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to KinderViewModel via KinderView IoC
  /// </summary>
  public interface IKinder : IModelContainer, IMADErgaenzendeAngabenProvider
  {
    /// <summary>
    /// BPWohnsitz and BPWohnsitzBerechnet are get-only, so through this interface this method is
    /// the only way to pass in new values for them.
    /// </summary>
    void OnBPWohnsitzChanged(string wohnsitz, bool berechnet);

    string BPWohnsitz { get; }
    bool BPWohnsitzBerechnet { get; }
    bool? Entfaellt { get; set; }
    ViewModelModelCollection<KindViewModel, KindModel, List<KindModel>> Kinder { get; }
    string DocumentId { get; set; }
  }
}
