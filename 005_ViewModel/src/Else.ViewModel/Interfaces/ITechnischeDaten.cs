/*
 * Declares the screen contract for document metadata: a barcode, an optional save timestamp, two
 * version strings and a document id. It sits on top of Caliburn.Micro's screen lifecycle
 * interfaces and IModelContainer.
 */
namespace Else.ViewModel.Interfaces
{
    public interface ITechnischeDaten : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, Framework.IModelContainer
    {
        string Barcode { get; set; }

        System.Nullable<System.DateTime> SpeicherZeitpunkt { get; set; }
        string VersionElse { get; set; }
        string bPApplicationVersion { get; set; }
        string DocumentId { get; set; }
    }
}
