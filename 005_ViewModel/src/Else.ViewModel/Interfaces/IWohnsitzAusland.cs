/*
 * Declares the screen contract for foreign residences: a tri-state Keine flag, a get-only
 * Wohnsitze item collection and a read-only IstAktiv.
 */
using Else.ViewModel.Framework;
using Else.ViewModel.Items;
using System;
using Else.Model.Models;

namespace Else.ViewModel.Interfaces
{
    public interface IWohnsitzAusland : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, Framework.IModelContainer
    {
        /// <summary>
        /// Both parameters are passed by ref, so an implementation can change the caller's hasData
        /// flag and updater delegate in place; the delegate takes a nullable bool and a bool.
        /// </summary>
        void GetActivityUpdater(ref bool hasData, ref Action<System.Nullable<bool>, bool> updater);
        bool IstAktiv { get; }
        System.Nullable<bool> Keine { get; set; }
        ViewModelItemCollection<Else.ViewModel.Items.WohnsitzAuslandViewItem, Else.Model.Items.WohnsitzAuslandItem, System.Collections.Generic.List<Else.Model.Items.WohnsitzAuslandItem>> Wohnsitze { get; }
        string DocumentId { get; set; }
    }

}
