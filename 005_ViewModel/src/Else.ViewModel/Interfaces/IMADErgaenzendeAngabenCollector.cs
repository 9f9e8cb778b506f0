/*
 * Mirrors IErgaenzendeAngabenCollector for the MAD sequence: a get-only sequence plus a
 * parameterless change notification.
 */
using System.Collections.Generic;
using Else.ViewModel.Items;

namespace Else.ViewModel.Interfaces
{
  public interface IMADErgaenzendeAngabenCollector
  {
    IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeMADErgaenzendeAngaben { get; }

    void AutomatischeMADErgaenzendeAngabenChanged();
  }
}
