/*
 * Pairs a get-only sequence of ErgaenzendeAngabenViewItem with a parameterless change
 * notification; the contract fixes no call order.
 */
using System.Collections.Generic;
using Else.ViewModel.Items;

namespace Else.ViewModel.Interfaces
{
  public interface IErgaenzendeAngabenCollector
  {
    IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben { get; }

    void AutomatischeErgaenzendeAngabenChanged();
  }
}
