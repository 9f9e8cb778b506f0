/*
 * Declares a screen and model container combining a settable AutomatischeErgaenzendeAngaben
 * sequence with a get-only ErgaenzendeAngabenItem collection, a Keine flag, four
 * LueckenPruefErgebnis values split by BP or MbP and warning or error, and YearMonthRanges.
 */
using System.Collections.Generic;
using Else.Base;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Scripting;
using Else.Model.WohnsitzRechner;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.ViewModel.Items;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to ErgaenzendeAngabenViewModel via ErgaenzendeAngabenView-IoC
  /// </summary>
  public interface IErgaenzendeAngaben : Caliburn.Micro.IScreen, IModelContainer
  {
    /// <summary>
    /// Settable here, while IErgaenzendeAngabenProvider declares it get-only; this interface
    /// extends neither that nor IErgaenzendeAngabenCollector.
    /// </summary>
    IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben { get; set; }
    bool? Keine { get; set; }
    ViewModelItemCollection<ErgaenzendeAngabenViewItem, ErgaenzendeAngabenItem, List<ErgaenzendeAngabenItem>> ErgaenzendeAngaben{get;}
    LueckenPruefErgebnis WohnsitzLueckenWarnungenBP { get; set; }
    LueckenPruefErgebnis WohnsitzLueckenWarnungenMbP { get; set; }
    LueckenPruefErgebnis WohnsitzLueckenFehlerBP { get; set; }
    LueckenPruefErgebnis WohnsitzLueckenFehlerMbP { get; set; }
    YearMonthRanges AusbildungsLuecken { get; set; }
    string DocumentId { get; set; }
  }
}
