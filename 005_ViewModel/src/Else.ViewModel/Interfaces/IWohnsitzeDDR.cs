/*
 * Declares the screen contract for DDR residences alone. It has read-only IstAktiv and three
 * Auskunft flags, a tri-state KeineDDR flag, the WohnsitzeDDR item collection and current-address
 * fields. Every member here is also declared on IWohnsitzDeutschland, which does not inherit this
 * interface, so editing one leaves the other unchanged.
 */
using Else.ViewModel.Framework;
using Else.ViewModel.Items;
using System;

namespace Else.ViewModel.Interfaces
{
    public interface IWohnsitzeDDR : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, Framework.IModelContainer
    {
        bool IstAktiv { get; }
        bool AuskunftBetroffenePersonWohnsitzDDR { get; }
        bool AuskunftLebenspartnerWohnsitzDDR { get;  }
        bool AuskunftWohnsitzDDR { get; }
        System.Nullable<bool> KeineDDR { get; set; }
        ViewModelItemCollection<Else.ViewModel.Items.WohnsitzDDRViewItem, Else.Model.Items.WohnsitzDDRItem, System.Collections.Generic.List<Else.Model.Items.WohnsitzDDRItem>> WohnsitzeDDR { get; }
        string DerzeitigeAnschrift { get; set; }
        System.Nullable<bool> DerzeitigeAnschriftBerechnet { get; set; }
        Else.Model.Types.WohnsitzDaten BerechneterDerzeitigerWohnsitz { get; }
        string UIAnschrift { get; set; }
        string DocumentId { get; set; }
    }
}
