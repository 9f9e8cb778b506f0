/*
 * Declares the screen contract for residences in Germany. It holds a tri-state Keine flag with a
 * Wohnsitze collection, a separate DDR residence list with its own KeineDDR flag and three
 * read-only Auskunft flags, and current-address fields. Every member of IWohnsitzeDDR is also
 * declared here, but this interface does not inherit from it, so the two are changed separately.
 */
using Else.ViewModel.Framework;
using Else.ViewModel.Items;
using System;
using System.Collections.Generic;

namespace Else.ViewModel.Interfaces
{
    public interface IWohnsitzDeutschland : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, Framework.IModelContainer
    {
        /// <summary>
        /// Same signature as IWohnsitzAusland.GetActivityUpdater; the ref parameters let an
        /// implementation update the caller's hasData flag and delegate directly.
        /// </summary>
        void GetActivityUpdater(ref bool hasData, ref Action<System.Nullable<bool>, bool> updater);
        /// <summary>
        /// A public notification method, so code outside the screen can call it after residence
        /// data has changed.
        /// </summary>
        void OnWohnsitzChanged();
        System.Nullable<bool> Keine { get; set; }
        ViewModelItemCollection<Else.ViewModel.Items.WohnsitzDeutschlandViewItem, Else.Model.Items.WohnsitzDeutschlandItem, System.Collections.Generic.List<Else.Model.Items.WohnsitzDeutschlandItem>> Wohnsitze { get; }
        bool IstAktiv { get; }
        bool AuskunftBetroffenePersonWohnsitzDDR { get; }
        bool AuskunftLebenspartnerWohnsitzDDR { get;  }
        bool AuskunftWohnsitzDDR { get; }
        System.Nullable<bool> KeineDDR { get; set; }
        ViewModelItemCollection<Else.ViewModel.Items.WohnsitzDDRViewItem, Else.Model.Items.WohnsitzDDRItem, System.Collections.Generic.List<Else.Model.Items.WohnsitzDDRItem>> WohnsitzeDDR { get; }
        string DerzeitigeAnschrift { get; set; }
        /// <summary>
        /// Nullable flag paired with the get-only BerechneterDerzeitigerWohnsitz below.
        /// DerzeitigeAnschrift and UIAnschrift stay separately settable strings.
        /// </summary>
        System.Nullable<bool> DerzeitigeAnschriftBerechnet { get; set; }
        Else.Model.Types.WohnsitzDaten BerechneterDerzeitigerWohnsitz { get; }
        string UIAnschrift { get; set; }
        string DocumentId { get; set; }
    }
}
