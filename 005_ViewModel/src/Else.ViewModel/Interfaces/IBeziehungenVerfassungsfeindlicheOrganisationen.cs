/*
 * Declares a Caliburn.Micro screen and model container with two nullable answers and a settable
 * DocumentId, the same member set as IBeziehungenKriminelleVereinigungen.
 */
using Else.Base.Types;
using Else.ViewModel.Framework;
using Else.Base;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to BeziehungenExtremistischBestrebterOrganisationenViewModel via BeziehungenExtremistischBestrebterOrganisationenView IoC
  /// </summary>
  public interface IBeziehungenVerfassungsfeindlicheOrganisationen : Caliburn.Micro.IScreen, IModelContainer
  {
    bool? Beziehungen { get; set; }
    bool? Gespraech { get; set; }
    string DocumentId { get; set; }
  }
}
