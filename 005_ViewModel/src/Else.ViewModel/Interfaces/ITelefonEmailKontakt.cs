/*
 * Declares the screen contract for a contact page. It holds free-text strings for time window,
 * phone, mobile and email, each in a Beruf and a Privat variant, plus WeitereEmailPrivat and a
 * document id. Every member is a settable string, so this contract expresses no format or
 * validation rule.
 */
namespace Else.ViewModel.Interfaces
{
    public interface ITelefonEmailKontakt : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, Framework.IModelContainer
    {

        string UhrzeitVonBisBeruf { get; set; }
        string TelefonnummerBeruf { get; set; }
        string MobilfunknummerBeruf { get; set; }
        string EmailBeruf { get; set; }
        string UhrzeitVonBisPrivat { get; set; }
        string TelefonnummerPrivat { get; set; }
        string MobilfunknummerPrivat { get; set; }
        string EmailPrivat { get; set; }
        string WeitereEmailPrivat { get; set; }
        string DocumentId { get; set; }
    }
}
