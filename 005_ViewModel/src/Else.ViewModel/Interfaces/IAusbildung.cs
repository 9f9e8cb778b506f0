/*
 * Declares an IModelContainer that is also an IErgaenzendeAngabenProvider, holding a nullable
 * YearMonth and a get-only collection typed by AusbildungViewItem, AusbildungItem and
 * List<AusbildungItem>.
 */
using System.Collections.Generic;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Models;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.ViewModel.Items;
using Else.ViewModel.ViewModels;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to AusbildungViewModel via AusbildungView-IoC
  /// </summary>
  public interface IAusbildung : IModelContainer, IErgaenzendeAngabenProvider
  {
    YearMonth? Schulentlassung { get; set; }


    ViewModelItemCollection<AusbildungViewItem, AusbildungItem, List<AusbildungItem>> Ausbildungen { get; }
    string DocumentId { get; set; }
  }
}
