using Else.Base.Types;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.Base;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to BeziehungenKriminelleVereinigungenViewModel via BeziehungenKriminelleVereinigungenView IoC
  /// </summary>
  public interface IBeziehungenKriminelleVereinigungen : Caliburn.Micro.IScreen, IModelContainer
  {
    /// <summary>
    /// Nullable, so null stays apart from an explicit false. Gespraech is a separate answer.
    /// </summary>
    bool? Beziehungen { get; set; }
    bool? Gespraech { get; set; }
    string DocumentId { get; set; }
  }
}
