/*
 * Declares the screen contract that shows validation output as one settable
 * ValidatorResultCategory.
 */
using Else.Model.Interfaces;
using Else.Base.Validation;

namespace Else.ViewModel.Interfaces
{
    public interface IValidationResult : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx
        , Framework.IModelContainer
    {
        ValidatorResultCategory Results { get; set; }
    }

}
