/*
 * Declares an IModelContainer and IMADErgaenzendeAngabenProvider with a nullable Entfaellt flag
 * and a get-only collection of WeiterePersonViewModel over WeiterePersonModel entries.
 */
using System.Collections.Generic;
using Else.Base.Types;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.ViewModel.ViewModels;
using Else.Base;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to GeschwisterViewModel via GeschwisterView IoC
  /// </summary>
  public interface IGeschwister : IModelContainer, IMADErgaenzendeAngabenProvider
  {
    
    bool? Entfaellt { get; set; }
    /// <summary>
    /// Get-only, so callers change entries through the collection, not by replacing it.
    /// </summary>
    ViewModelModelCollection<WeiterePersonViewModel, WeiterePersonModel, List<WeiterePersonModel>> WeiterePersonen  { get; }
    string DocumentId { get; set; }
  }
}
