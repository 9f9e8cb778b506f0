/*
 * Screen contract that is also an IModelContainer and an IErgaenzendeAngabenProvider; each of its
 * two bool? answers is followed by a remarks string and a plain bool flag for that string.
 */
using Caliburn.Micro;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces 
{
    public interface IAnhaengigeVerfahren : IScreen, IModelContainer, IErgaenzendeAngabenProvider
    {
        bool? Verfahren { get; set; }    
        string Bemerkungen { get; set; }
        bool BemerkungenNachbearbeitungErforderlich { get; set; }

        bool? AuslandsVerurteilungen { get; set; }
        string BemerkungenZuAuslandsVerurteilungen { get; set; }
        bool BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich { get; set; }

        string DocumentId { get; set; }
    }
}
