using Else.Base.Types;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.Base;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to KontakteNachrichtendiensteViewModel via KontakteNachrichtendiensteView IoC
  /// </summary>
  public interface IKontakteNachrichtendienste : Caliburn.Micro.IScreen, IModelContainer
  {
    /// <summary>
    /// Nullable answers: null is a third state next to yes and no, and Gespraech is kept apart from
    /// Kontakte.
    /// </summary>
    bool? Kontakte { get; set; }
    bool? Gespraech { get; set; }
    string DocumentId { get; set; }
  }
}
