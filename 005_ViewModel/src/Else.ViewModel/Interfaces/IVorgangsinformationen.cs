/*
 * Declares the screen contract for process information. It holds the check kind and person kind as
 * model enums, three tri-state flags, a barcode and a document id.
 */
using Else.Base.Validation;

using Else.Model.Types;

namespace Else.ViewModel.Interfaces
{
    public interface IVorgangsinformationen : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, Framework.IModelContainer
    {

        DeclarationCheckKind InspectionType { get; set; }
        DeclarationPersonKind InspectionPerson { get; set; } 
        /// <summary>
        /// These three flags are nullable bools, so each can also stay unanswered (null) in
        /// addition to true or false.
        /// </summary>
        System.Nullable<bool> Anfrage { get; set; }
        System.Nullable<bool> Durchsicht { get; set; }
        System.Nullable<bool> DurchsichtSiBe { get; set; }

        string Barcode { get; set; }
        string DocumentId { get; set; }
    }

}
