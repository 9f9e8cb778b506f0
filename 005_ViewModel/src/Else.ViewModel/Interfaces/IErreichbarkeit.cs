using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.Base;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to ErreichbarkeitViewModel via ErreichbarkeitView IoC
  /// </summary>
  public interface IErreichbarkeit : IModelContainer
  {
    /// <summary>
    /// Both contacts share one type, and each can be replaced as a whole.
    /// </summary>
    ITelefonEmailKontakt KontaktBp  { get; set; }
    ITelefonEmailKontakt KontaktMbp { get; set; }
    string DocumentId { get; set; }
  }
}
