/*
 * Declares the screen contract for a single address. Street, house number, postcode, place and
 * Kreis are strings. The state is given both as an MDState master-data value and as free text in
 * StaatText, and Bundesland as an MDLocalizedText.
 */
using Else.Model.Models;
using Else.Model.MasterData;
using Else.Base.MasterData;

namespace Else.ViewModel.Interfaces
{
    public interface IWohnsitz : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, Framework.IModelContainer
    {
        string Strasse { get; set; }
        string Hausnummer { get; set; }
        string Postleitzahl { get; set; }
        string Ort { get; set; }
        string Kreis { get; set; }
        MDState Staat { get; set; }
        string StaatText { get; set; }
        MDLocalizedText Bundesland { get; set; }
        string DocumentId { get; set; }

    }
}
