/*
 * Declares a container for two IAuskunftsperson entries and an Entfaellt answer with its remark;
 * as an IMADErgaenzendeAngabenProvider it also supplies AutomatischeMADErgaenzendeAngaben.
 */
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
  /// Provides access to AuskunftspersonenViewModel via AuskunftspersonenView-IoC, Resource: Text 
  /// </summary>
  public interface IAuskunftspersonen : IModelContainer, IMADErgaenzendeAngabenProvider
  {
    void OnAuskunftspersonDatenUpdated();
    bool IstAktiv { get; }
    bool EntfaelltBermerkungErforderlich { get; }
    bool? Entfaellt { get; set; }
    string EntfaelltBemerkung { get; set; }
    bool EntfaelltBemerkungNachbearbeitungErforderlich { get; set; }
    /// <summary>
    /// Settable as whole references, so a caller can swap either entry rather than only edit its
    /// fields.
    /// </summary>
    IAuskunftsperson ErsteAuskunftsPerson { get; set; }
    IAuskunftsperson ZweiteAuskunftsPerson { get; set; }
    string DocumentId { get; set; }
  }
}
