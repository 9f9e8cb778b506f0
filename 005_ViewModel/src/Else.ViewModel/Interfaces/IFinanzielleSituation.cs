/*
 * Declares a screen, model container and IErgaenzendeAngabenProvider holding four nullable
 * answers, a remark with its follow-up flag, and a DocumentId.
 */
using Else.Base.Types;
using Else.ViewModel.Framework;
using Else.Base;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to FinanzielleSituationViewModel via IFinanzielleSituationView IoC
  /// </summary>
  public interface IFinanzielleSituation : Caliburn.Micro.IScreen, IModelContainer, IErgaenzendeAngabenProvider
  {
    bool? Verpflichtungen { get; set; }
    bool? Gespraech { get; set; }
    bool? Zwangsvollstreckungen { get; set; }
    string Bemerkungen { get; set; }
    bool BemerkungenNachbearbeitungErforderlich { get; set; }
    /// <summary>
    /// Distinct from Gespraech above, so each answer keeps its own value.
    /// </summary>
    bool? ZwangsvollstreckungenGespraech { get; set; }
    string DocumentId { get; set; }
  }
}
