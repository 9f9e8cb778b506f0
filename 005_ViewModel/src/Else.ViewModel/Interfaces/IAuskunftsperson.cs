/*
 * Declares the settable data of one person entry as both a Caliburn.Micro IScreen and an
 * IModelContainer, so implementations take part in Caliburn.Micro screen activation.
 */
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.Base;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to AuskunftspersonViewModel via AuskunftspersonView IoC
  /// </summary>
  public interface IAuskunftsperson : Caliburn.Micro.IScreen, IModelContainer
  {
    string Name { get; set; }
    string Vornamen { get; set; }
    string Beziehung { get; set; }
    string Anschrift { get; set; }
    string Telefon { get; set; }
    Date? GeburtsDatum { get; set; }
    string Geburtsort { get; set; }
    string Geburtskreis { get; set; }
    MDLocalizedText Geburtsbundesland { get; set; }
    /// <summary>
    /// Geburtsstaat and GeburtsstaatText are separate members, so the contract lets them hold
    /// differing values.
    /// </summary>
    MDState Geburtsstaat { get; set; }
    string GeburtsstaatText { get; set; }
    string DocumentId { get; set; }
  }
}
