/*
 * Declares the screen contract for the list of further persons. It holds a tri-state Entfaellt
 * flag and a get-only ViewModelModelCollection pairing WeiterePersonViewModel with
 * WeiterePersonModel. It also implements IErgaenzendeAngabenProvider.
 */
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
    public interface IWeiterePersonalien : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, IModelContainer, IErgaenzendeAngabenProvider
    {
        System.Nullable<bool> Entfaellt { get; set; }
        ViewModelModelCollection<Else.ViewModel.ViewModels.WeiterePersonViewModel, Else.Model.Models.WeiterePersonModel, System.Collections.Generic.List<Else.Model.Models.WeiterePersonModel>> WeiterePersonen { get; }
        string DocumentId { get; set; }
    }
}
