/*
 * Aggregates sub-containers as settable references, among them IKinder, IGeschwister, two
 * IAuskunftspersonen and IErgaenzendeAngaben, plus a free-text ZusaetzlicheAngaben.
 */
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to IMADErgaenzendeAngabenViewModel via MADErgaenzendeAngabenView IoC
  /// </summary>
  public interface IMADErgaenzendeAngaben : IModelContainer
  {
    IKinder AngabenZuKindern { get; set; }      
    IGeschwister AngabenZuGeschwistern { get; set; }
    IAbgeschlosseneVerfahren AbgeschlosseneVerfahren { get; set; }     
    IMADKontakteNachrichtendienste KontakteNachrichtendiensteMAD { get; set; }    

    string ZusaetzlicheAngaben { get; set; }
    /// <summary>
    /// Both members have the same type, and nothing in the contract stops them referring to one
    /// instance.
    /// </summary>
    IAuskunftspersonen EigeneAuskunftsPersonen { get; set; }
    IAuskunftspersonen PartnerAuskunftsPersonen { get; set; }
    IErgaenzendeAngaben ErgaenzendeAngaben { get; set; }
    string DocumentId { get; set; }
  }
}
