/*
 * Exposes one get-only sequence; IKinder, IGeschwister and IAuskunftspersonen extend it.
 */
using System.Collections.Generic;
using Else.ViewModel.Items;

namespace Else.ViewModel.Interfaces
{
  public interface IMADErgaenzendeAngabenProvider
  {
    IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeMADErgaenzendeAngaben { get; }
  }
}
