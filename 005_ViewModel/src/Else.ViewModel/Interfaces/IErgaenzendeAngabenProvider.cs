/*
 * Exposes one get-only ErgaenzendeAngabenViewItem sequence; IAusbildung, IBeziehungenInStaaten and
 * IFinanzielleSituation extend it.
 */
using System.Collections.Generic;
using Else.ViewModel.Items;

namespace Else.ViewModel.Interfaces
{
  public interface IErgaenzendeAngabenProvider
  {
    IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben{ get; }
  }
}
