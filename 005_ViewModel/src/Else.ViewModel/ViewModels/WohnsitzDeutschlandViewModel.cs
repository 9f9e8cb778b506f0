/*
 * Backs a form section that records residences in Germany for one person, plus an optional second
 * list of GDR residences, a "none" answer for each list and a current address that is computed
 * from the residences unless the user typed it. Setting Model rebuilds both item collections and
 * then OnModelLoaded builds the enable and visibility rules, starts loading the zip and city tries
 * from master data, subscribes to birthday changes and schedules the address update. Collection
 * events flow through the VMICollectionChanged handlers into OnCollectionChanged, which settles
 * the "none" flags, recomputes the address and revalidates navigator entries. The view model reads
 * and writes every model field under Model.Lock, and Dispose releases the rules and the birthday
 * subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using Else.Base;
using Else.Base.MasterData;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.ViewModel.Navigator;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using BaseModel = Else.Model.Models.ModelBase;
using static Else.ViewModel.Framework.Accessors;

namespace Else.ViewModel.ViewModels
{
    public class WohnsitzDeutschlandViewModel : ValidatableScreen, IWohnsitzDeutschland
    {
        /// <summary>
        /// Scopes the UI state keys so that each instance gets its own keys for its rules.
        /// </summary>
        private UIStateContext uiStateContext = new UIStateContext();
        /// <summary>
        /// Separate lock objects for the two master data tries, so a zip update and a city update
        /// never wait on each other or on Model.Lock.
        /// </summary>
        private object lockZips = new object();
        private object lockCities = new object();


        #region Constructor
        public WohnsitzDeutschlandViewModel()
        {
            InitializeViewModel();
            #region verzögertes Ereignis von Anschrift
            //Anschrift immer gleich setzen, wenn DerzeitigeAnschrift sich ändert
            this.AddPropertyDependency(() => UIAnschrift,
                                         () => DerzeitigeAnschrift,
                                         true);

            //Anschrift immer erst später setzen, wenn BberechnetDerzeitigeAnschrift sich ändert, und das auch nur, wenn es nicht vom Anwender sondern berechnet wurde
            this.AddPropertyDependency(() => UIAnschrift,
                                         () => DerzeitigeAnschriftBerechnet);
            #endregion verzögertes Ereignis von Anschrift

            #region verzögertes Ereignis von Wohnsitze und WohnsitzeDDR
            // Keine is re-announced whenever the Wohnsitze collection changes, so bindings on the
            // "none" answer see the state set in OnCollectionChanged.
            this.AddPropertyDependency(() => Keine,
                                       () => Wohnsitze);
            this.AddPropertyDependency(() => KeineDDR,
                                       () => WohnsitzeDDR);
            #endregion

            // The handler watches this instance's own notifications; it needs a Model, because it
            // passes Model to the navigator validation.
            PropertyChanged += Self_PropertyChanged;
        }

        /// <summary>
        /// Re-entrancy depth of Self_PropertyChanged; above zero, nested notifications are ignored.
        /// </summary>
        private int ignoreSelfPropertyChangedCount;
        /// <summary>
        /// Revalidates the ErgAngaben navigator entry when HasErrorsChangedByChange is notified.
        /// The counter, raised before the work and lowered in finally, makes any PropertyChanged
        /// raised on this instance during that validation return at once instead of recursing, and
        /// an exception still leaves the counter at zero.
        /// </summary>
        private void Self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ignoreSelfPropertyChangedCount > 0)
                return;
            ignoreSelfPropertyChangedCount++;
            try
            {
                if (e.PropertyName == nameof(HasErrorsChangedByChange))
                {
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.ErgAngaben);
                }
            }
            finally
            {
                ignoreSelfPropertyChangedCount--;
            }
        }

        /// <summary>
        /// Called by both collection handlers with the collection name and, for item edits, the
        /// name of the changed item property; an empty item name means a structural change such as
        /// add, remove or clear.
        /// </summary>
        protected override void OnCollectionChanged(string propertyName,
                                                    string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);
            // Property names are compared as strings, so the branch is chosen by the name passed
            // in, not by the sender.
            if(propertyName.Equals(CSUtils.PN(() => Wohnsitze)))
            {
                // An unanswered "none" (null) becomes false once a residence exists; an explicit
                // true is left alone. Example: Keine null, one item added, Keine becomes false.
                if (Wohnsitze.Count > 0)
                {
                    if (!Keine.HasValue)
                        Keine = false;
                }
                NotifyOfPropertyChange(() => Keine);
                OnWohnsitzChanged();

                // Only structural changes and edits of VonDatum, BisDatum or Hauptwohnung
                // revalidate the residence navigator entries, because other item fields do not
                // affect them.
                if(String.IsNullOrEmpty(itemPropertyName) ||
                   itemPropertyName.Equals(CSUtils.TPN<WohnsitzDeutschlandViewItem, object>(x => x.VonDatum)) ||
                   itemPropertyName.Equals(CSUtils.TPN<WohnsitzDeutschlandViewItem, object>(x => x.BisDatum)) ||
                   itemPropertyName.Equals(CSUtils.TPN<WohnsitzDeutschlandViewItem, object>(x => x.Hauptwohnung)))
                {
                    // The partner's data and the main person's data feed different navigator
                    // entries, so the model's IstLebenspartnerWohnsitz decides which pair is
                    // checked.
                    if (Model.IstLebenspartnerWohnsitz)
                    {
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeAus_mbP);
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.P13WohnsitzeMbP);
                    }
                    else
                    {
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeAus_bP);
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.P13WohnsitzeBP);
                    }
                }
            }
            else if (propertyName.Equals(CSUtils.PN(() => WohnsitzeDDR)))
            {
                // Same rule as for Wohnsitze: only a null KeineDDR is turned into false when GDR
                // entries exist, and the address is not recomputed for GDR changes.
                if (WohnsitzeDDR.Count > 0)
                {
                    if (!KeineDDR.HasValue)
                        KeineDDR = false;
                }
                NotifyOfPropertyChange(() => KeineDDR);
            }
        }
        /// <summary>
        /// Runs after the Model setter has rebuilt the collections; with a null Model nothing is
        /// set up, so the rule fields stay null and Dispose must check them.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();
            if (Model != null)
            {
                // The rules must exist before Start is called on stateZips and stateCities, since
                // InitUIStateRules creates those objects.
                InitUIStateRules();
                stateZips.Start(null);
                stateCities.Start(null);

                // The handler is attached to the owning document, and Dispose detaches it the same
                // way, so the two calls must stay paired.
                DocumentModel.ApplyToDocument(Model, d => {
                    d.GeburtstagChanged += GeburtstagChanged;
                });

                // Computes the current address once for the loaded data; the work itself is
                // deferred to dispatcher idle time.
                OnWohnsitzChanged();
            }
        }

        /// <summary>
        /// Reacts only when the birthday belongs to the person this model describes: the partner
        /// (MbP) for a partner residence model, otherwise the main person (BP). Item rules for
        /// VonDatum can depend on the birthday, so each item re-announces VonDatum and the person's
        /// residence navigator entry is revalidated.
        /// </summary>
        private void GeburtstagChanged(object sender, Model.Types.GeburtstagChangedEventArgs e)
        {
            if ((Model.IstLebenspartnerWohnsitz && e.Person == PersonKind.MbP) ||
                (!Model.IstLebenspartnerWohnsitz && e.Person == PersonKind.BP))
            {
                var ignoreChanges = false;
                if (Wohnsitze != null)
                {
                    try
                    {
                        // IgnoreChanges is set while the items re-notify, so these notifications
                        // do not come back as item edits through the collection handler; the
                        // earlier value is restored in finally, so an outer suspension that was
                        // already active stays in effect.
                        ignoreChanges = Wohnsitze.IgnoreChanges;
                        Wohnsitze.IgnoreChanges = true;
                        foreach (var wohnsitz in Wohnsitze)
                        {
                            wohnsitz.NotifyOfPropertyChange(CSUtils.TPN<WohnsitzDeutschlandViewItem, YearMonth?>(x => x.VonDatum));
                        }
                    }
                    finally
                    {
                        Wohnsitze.IgnoreChanges = ignoreChanges;
                    }
                    // Validation happens only when Wohnsitze exists; e.Person here is already
                    // known to match this model's person.
                    if (e.Person == PersonKind.MbP)
                    {
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeD_mbP);
                    }
                    else if (e.Person == PersonKind.BP)
                    {
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeD_bP);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the dependency graph of UI states: each rule re-evaluates when one of its
        /// observed properties or state values changes.
        /// </summary>
        private void InitUIStateRules()
        {
            // The zip and city tries are fetched from master data and written to Zips and Cities
            // when ready; the Enabled value of each stays false until loading succeeds, which
            // holds back every command of the residence list.
            stateZips = new AsyncUIStateValue<StringTrie>(
                UIStateKeyZips,
                UIStateFlag.Enabled,
                ud => MD.Zips,
                (data, ud) => Zips = data);

            stateCities = new AsyncUIStateValue<StringTrie>(
                UIStateKeyCities,
                UIStateFlag.Enabled,
                ud => MD.Cities,
                (data, ud) => Cities = data);

            // Shared enable condition for the residence list: "none" is not true and both tries
            // are loaded. Example: Keine null, zips loaded, cities still loading, so the condition
            // is false.
            stateEnabled = new StateRule();
            stateEnabled.Rule = () => !Keine.GetValueOrDefault(false) &&
                                    stateZips.Value &&
                                    stateCities.Value;
            stateEnabled.AddObservedProperty(this, () => Keine);
            stateEnabled.AddStateValue(stateZips);
            stateEnabled.AddStateValue(stateCities);
            uiEnabledNew = new UIStateValue(UIStateKeyInternalResidenceNew, UIStateFlag.Enabled);
            uiEnabledNew.Rule = () => stateEnabled.Value;
            uiEnabledNew.AddStateValue(stateEnabled);
            // Remove and Detail also need a selected item, so they observe SelectedItem in
            // addition to the shared condition.
            uiEnabledRemove = new UIStateValue(UIStateKeyInternalResidenceRemove, UIStateFlag.Enabled);
            uiEnabledRemove.Rule = () => stateEnabled.Value && SelectedItem != null;
            uiEnabledRemove.AddStateValue(stateEnabled);
            uiEnabledRemove.AddObservedProperty(this, () => SelectedItem);
            uiEnabledDetail = new UIStateValue(UIStateKeyInternalResidenceDetail, UIStateFlag.Enabled);
            uiEnabledDetail.Rule = () => stateEnabled.Value && SelectedItem != null;
            uiEnabledDetail.AddStateValue(stateEnabled);
            uiEnabledDetail.AddObservedProperty(this, () => SelectedItem);
            // The list is shown unless "none" is true, regardless of whether the tries have
            // loaded.
            uiVisibilityDetail = new UIStateValue(UIStateKeyInternalResidences, UIStateFlag.Visible);
            uiVisibilityDetail.Rule = () => !Keine.GetValueOrDefault(false);
            uiVisibilityDetail.AddObservedProperty(this, () => Keine);

            // The GDR rules follow the same pattern but are gated by AuskunftWohnsitzDDR instead
            // of the master data tries; the GDR commands do not wait for zips or cities.
            stateEnabledGDR = new StateRule();
            stateEnabledGDR.Rule = () => !KeineDDR.GetValueOrDefault(false) &&
                                        AuskunftWohnsitzDDR;
            stateEnabledGDR.AddObservedProperty(this, () => KeineDDR);
            stateEnabledGDR.AddObservedProperty(this, () => AuskunftWohnsitzDDR);
            uiEnabledGDRNew = new UIStateValue(UIStateKeyGDRResidenceNew, UIStateFlag.Enabled);
            uiEnabledGDRNew.Rule = () => stateEnabledGDR.Value;
            uiEnabledGDRNew.AddStateValue(stateEnabledGDR);
            uiEnabledGDRRemove = new UIStateValue(UIStateKeyGDRResidenceRemove, UIStateFlag.Enabled);
            uiEnabledGDRRemove.Rule = () => stateEnabledGDR.Value && SelectedGDRItem != null;
            uiEnabledGDRRemove.AddStateValue(stateEnabledGDR);
            uiEnabledGDRRemove.AddObservedProperty(this, () => SelectedGDRItem);
            uiEnabledGDRDetail = new UIStateValue(UIStateKeyGDRResidenceDetail, UIStateFlag.Enabled);
            uiEnabledGDRDetail.Rule = () => stateEnabledGDR.Value && SelectedGDRItem != null;
            uiEnabledGDRDetail.AddStateValue(stateEnabledGDR);
            uiEnabledGDRDetail.AddObservedProperty(this, () => SelectedGDRItem);
            // The GDR list is visible whenever the GDR question applies, even when KeineDDR is
            // true; only its commands are disabled then.
            uiVisibilityGDRDetail = new UIStateValue(UIStateKeyGDRResidences, UIStateFlag.Visible);
            uiVisibilityGDRDetail.Rule = () => AuskunftWohnsitzDDR;
            uiVisibilityGDRDetail.AddObservedProperty(this, () => AuskunftWohnsitzDDR);
        }

        #region Properties binding for easier access
        #endregion

        #region Properties for UI States
        /// <summary>
        /// Each key passes the shared UIStateKeys name through uiStateContext, and the rules are
        /// registered under the resulting key.
        /// </summary>
        public string UIStateKeyZips => uiStateContext.GetContextKey(UIStateKeys.Zips);
        public string UIStateKeyCities => uiStateContext.GetContextKey(UIStateKeys.Cities);
        public string UIStateKeyInternalResidenceNew => uiStateContext.GetContextKey(UIStateKeys.InternalResidenceNew);
        public string UIStateKeyInternalResidenceRemove => uiStateContext.GetContextKey(UIStateKeys.InternalResidenceRemove);
        public string UIStateKeyInternalResidenceDetail => uiStateContext.GetContextKey(UIStateKeys.InternalResidenceDetail);
        public string UIStateKeyInternalResidences => uiStateContext.GetContextKey(UIStateKeys.InternalResidences);
        public string UIStateKeyGDRResidenceNew => uiStateContext.GetContextKey(UIStateKeys.GDRResidenceNew);
        public string UIStateKeyGDRResidenceRemove => uiStateContext.GetContextKey(UIStateKeys.GDRResidenceRemove);
        public string UIStateKeyGDRResidenceDetail => uiStateContext.GetContextKey(UIStateKeys.GDRResidenceDetail);
        public string UIStateKeyGDRResidences => uiStateContext.GetContextKey(UIStateKeys.GDRResidences);
        #endregion
        #endregion

        #region Additional Properties and methods
        /// <summary>
        /// Selection of the residence list; the change check avoids redundant notifications, which
        /// the Remove and Detail rules observe.
        /// </summary>
        public WohnsitzDeutschlandViewItem SelectedItem
        {
            get => selectedItem;
            set
            {
                if (selectedItem != value)
                {
                    selectedItem = value;
                    NotifyOfPropertyChange(() => SelectedItem);
                }
            }
        }

        /// <summary>
        /// Creates an empty residence, links it to the model, adds it under Lock and then selects
        /// it.
        /// </summary>
        public void NewResidence()
        {
            var newItem = new WohnsitzDeutschlandViewItem();
            // The parent link is set before the add; the attach handler sets it again when the
            // collection reports the new item.
            newItem.ModelItem.ParentModel = Model;
            lock (Lock)
            {
                Wohnsitze.Add(newItem);
            }
            // Selection is deferred until the dispatcher reaches ApplicationIdle priority, after
            // pending higher-priority work for the added item has run.
            WpfUtils.InvokeDelayed((t, i) =>
                                   {
                                       SelectedItem = i;
                                   },
                                   this,
                                   newItem,
                                   DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// async void: exceptions escape to the dispatcher rather than to the caller, and the
        /// caller cannot await the removal.
        /// </summary>
        public async void RemoveResidence()
        {
            // The selection is captured before the dialog is awaited, so the item confirmed is the
            // item removed even if the selection changes meanwhile.
            var selItem = SelectedItem;
            if (selItem != null)
            {
                // Empty items are removed without asking; only items holding data need a Yes from
                // the user.
                if (!selItem.ModelItem.IsEmpty)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_selektierten_Wohnsitz_entfernen) == MBResult.No)
                        return;
                }
                lock (Lock)
                {
                    Wohnsitze.Remove(selItem);
                }
            }
        }

        /// <summary>
        /// Applies a changed "none" answer: when it is true and residences exist, the user must
        /// confirm deleting them all; No resets Keine to false and returns early, without touching
        /// HasErrorsChangedByChange.
        /// </summary>
        public async void NoResidence()
        {
            if (Wohnsitze != null && Wohnsitze.Count > 0)
            {
                // With Keine false or null, nothing is deleted; the entries simply stay.
                if (Keine.GetValueOrDefault(false))
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_Wohnsitze_entfernen) == MBResult.No)
                    {
                        Keine = false;
                        return;
                    }
                    lock (Lock)
                    {
                        Wohnsitze.Clear();
                    }
                }
            }
            // Reached on every path except a declined dialog; Self_PropertyChanged revalidates
            // ErgAngaben when this property is notified.
            HasErrorsChangedByChange = true;
        }

        public WohnsitzDDRViewItem SelectedGDRItem
        {
            get => selectedGDRItem;
            set
            {
                if (selectedGDRItem != value)
                {
                    selectedGDRItem = value;
                    NotifyOfPropertyChange(() => SelectedGDRItem);
                }
            }
        }

        /// <summary>
        /// GDR counterpart of NewResidence: add under Lock, then select at idle priority.
        /// </summary>
        public void NewGDRResidence()
        {
            var newItem = new WohnsitzDDRViewItem();
            newItem.ModelItem.ParentModel = Model;
            lock (Lock)
            {
                WohnsitzeDDR.Add(newItem);
            }
            WpfUtils.InvokeDelayed((t, i) =>
                                   {
                                       SelectedGDRItem = i;
                                   },
                                   this,
                                   newItem,
                                   DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// GDR counterpart of RemoveResidence, with the same confirmation rule for items that hold
        /// data.
        /// </summary>
        public async void RemoveGDRResidence()
        {
            var selItem = SelectedGDRItem;
            if (selItem != null)
            {
                if (!selItem.ModelItem.IsEmpty)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_selektierten_Wohnsitz_entfernen) == MBResult.No)
                        return;
                }
                lock (Lock)
                {
                    WohnsitzeDDR.Remove(selItem);
                }
            }
        }

        /// <summary>
        /// GDR counterpart of NoResidence, with its own confirmation text; No resets KeineDDR to
        /// false.
        /// </summary>
        public async void NoGDRResidence()
        {
            if (WohnsitzeDDR != null && WohnsitzeDDR.Count > 0)
            {
                if (KeineDDR.GetValueOrDefault(false))
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_DDR_Anschriften_entfernen) == MBResult.No)
                    {
                        KeineDDR = false;
                        return;
                    }
                    lock (Lock)
                    {
                        WohnsitzeDDR.Clear();
                    }
                }
            }
            HasErrorsChangedByChange = true;
        }

        /// <summary>
        /// Applies a changed answer to the GDR question. When it no longer applies, GDR entries and
        /// a typed address are discarded after confirmation; returning false means the user
        /// declined and nothing changed. When it applies, KeineDDR gets a false default and the
        /// address is recomputed. Either way the person's residence navigator entry is revalidated.
        /// </summary>
        public async Task<bool> UpdateWohnsitzeDDR()
        {
            if (!AuskunftWohnsitzDDR)
            {
                /// Warnung falls bestehende Daten verworfen
                bool hasDDR = false;
                if (WohnsitzeDDR != null && WohnsitzeDDR.Count > 0)
                {
                    foreach (var dt in WohnsitzeDDR)
                    {
                        if (dt.ModelItem != null && !dt.ModelItem.IsEmpty)
                        {
                            hasDDR = true;
                            break;
                        }
                    }
                }
                // A null DerzeitigeAnschriftBerechnet counts as computed, so only an address
                // explicitly marked as not computed and not empty counts as user data. Example:
                // Berechnet false, address filled, so the user is asked even with no GDR items.
                hasDDR |= (!DerzeitigeAnschriftBerechnet.GetValueOrDefault(true) && !String.IsNullOrEmpty(DerzeitigeAnschrift));
                if (hasDDR)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_DDR_Anschriften_entfernen) == MBResult.No)
                        return false;
                }

                /// Löschen aller bestehenden DDR-Daten
                if (WohnsitzeDDR != null && WohnsitzeDDR.Count > 0)
                {
                    lock (Lock)
                    {
                        WohnsitzeDDR.Clear();
                    }
                    HasErrorsChangedByChange = true;
                }
                // KeineDDR returns to null (unanswered), and the address is reset to an empty
                // computed value.
                KeineDDR = default;
                DerzeitigeAnschrift = "";
                DerzeitigeAnschriftBerechnet = true;
            }
            else
            {
                // Only an unanswered KeineDDR is set; an existing answer is kept.
                if (KeineDDR == null)
                    KeineDDR = false;
                OnWohnsitzChanged();
            }
            NotifyOfPropertyChange(() => AuskunftWohnsitzDDR);
            NotifyOfPropertyChange(() => UIAnschrift);
            // The address depends on the GDR answer, so the navigator entry of the person this
            // model describes is revalidated.
            if (Model.IstLebenspartnerWohnsitz)
            {
                DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeD_mbP);
            }
            else
            {
                DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeD_bP);
            }
            return true;
        }

        /// <summary>
        /// Tells the caller whether the section already holds data (any residence, any GDR entry or
        /// an address) and hands back UpdateActivity for applying a later activity change.
        /// </summary>
        public void GetActivityUpdater(ref bool hasData, ref Action<bool?, bool> updater)
        {
            hasData =
                (Wohnsitze != null && Wohnsitze.Count > 0) ||
                (WohnsitzeDDR != null && WohnsitzeDDR.Count > 0) ||
                !String.IsNullOrEmpty(DerzeitigeAnschrift);
            updater = UpdateActivity;
        }

        /// <summary>
        /// When the section is not active, all entries and the address are wiped and both "none"
        /// flags take entfaellt. When active, the flags change only if direct is true. Example:
        /// IstAktiv false, entfaellt true, so both lists are cleared and Keine and KeineDDR become
        /// true.
        /// </summary>
        private void UpdateActivity(bool? entfaellt, bool direct)
        {
            // IstAktiv is read from the model, so the caller must have updated the model's
            // activity first.
            if (!IstAktiv)
            {
                lock (Lock)
                {
                    Wohnsitze?.Clear();
                    WohnsitzeDDR?.Clear();
                }
                Keine = entfaellt;
                KeineDDR = entfaellt;
                DerzeitigeAnschrift = "";
            }
            else if (direct)
            {
                Keine = entfaellt;
                KeineDDR = entfaellt;
            }
            // Everything is re-announced on every path, so bindings refresh even when no value
            // changed.
            NotifyOfPropertyChange(() => IstAktiv);
            NotifyOfPropertyChange(() => Keine);
            NotifyOfPropertyChange(() => Wohnsitze);
            NotifyOfPropertyChange(() => KeineDDR);
            NotifyOfPropertyChange(() => WohnsitzeDDR);
            NotifyOfPropertyChange(() => UIAnschrift);
            NotifyOfPropertyChange(() => AuskunftWohnsitzDDR);
        }

        /// <summary>
        /// Recomputes the current address from the model's computed residence at ApplicationIdle
        /// priority, so several quick changes have settled by then; each call schedules its own
        /// run.
        /// </summary>
        public void OnWohnsitzChanged()
        {
            WpfUtils.InvokeDelayed(UpdateDerzeitigeAnschrift, DispatcherPriority.ApplicationIdle);
            void UpdateDerzeitigeAnschrift()
            {
                if (Model != null)
                {
                    var derzeitigerWohnsitz = BerechneterDerzeitigerWohnsitz;
                    // Change tracking is suspended while the computed address is written, so
                    // derived values do not count as user edits.
                    using (new ChangeTrackingSuspender(this))
                    {
                        // A non-empty formatted residence wins and is marked as computed.
                        // Otherwise a previously computed address is cleared, but a typed one is
                        // kept and the flag becomes false. Example: the last residence is removed
                        // while Berechnet is true, so the address becomes empty and Berechnet
                        // false.
                        var berechnet = derzeitigerWohnsitz?.FormatC15();
                        if (!string.IsNullOrEmpty(berechnet))
                        {
                            DerzeitigeAnschrift = berechnet;
                            DerzeitigeAnschriftBerechnet = true;
                        }
                        else
                        {
                            if (DerzeitigeAnschriftBerechnet.GetValueOrDefault(false))
                                DerzeitigeAnschrift = "";
                            DerzeitigeAnschriftBerechnet = false;
                        }
                        NotifyOfPropertyChange(() => UIAnschrift);
                    }
                    // Only the main person's address is passed on to the children's section,
                    // together with whether it was computed.
                    if (!Model.IstLebenspartnerWohnsitz)
                    {
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeD_bP);
                        var kindviewmodel = this.GetViewModelObject<IKinder>(Accessors.Kinder.Value);
                        if (kindviewmodel != null && kindviewmodel.Model != null)
                        {
                            // The children's view model receives Format() of the residence, not
                            // the FormatC15 text stored here.
                            kindviewmodel.OnBPWohnsitzChanged(derzeitigerWohnsitz?.Format(), DerzeitigeAnschriftBerechnet.GetValueOrDefault(false));
                        }
                    }
                    else
                    {
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.WohnsitzeD_mbP);
                    }
                }
            }
        }
        #endregion 

        #region Model Properties

        #region local properties

        #region Properties for MasterData
        /// <summary>
        /// Master data service resolved through the IoC container on first use and cached in md.
        /// </summary>
        private IModelMasterData MD
        {
            get
            {
                if (md == null)
                {
                    md = Caliburn.Micro.IoC.Get<IModelMasterData>(); 
                }
                return md;
            }
        }

        public IEnumerable<MDLocalizedText> FederalStates => MD.FederalStatesDEU;

        /// <summary>
        /// Written by the zip loader's callback; the lock keeps reads and writes of the reference
        /// ordered if that callback runs on another thread, and the notification is raised while
        /// holding the lock.
        /// </summary>
        public StringTrie Zips
        {
            get
            {
                lock (lockZips)
                {
                    return zips;
                }
            }
            set
            {
                lock (lockZips)
                {
                    zips = value;
                    NotifyOfPropertyChange(() => Zips);
                }
            }
        }

        /// <summary>
        /// Same locking scheme as Zips, with its own lock object.
        /// </summary>
        public StringTrie Cities
        {
            get
            {
                lock (lockCities)
                {
                    return cities;
                }
            }
            set
            {
                lock (lockCities)
                {
                    cities = value;
                    NotifyOfPropertyChange(() => Cities);
                }
            }
        }
        #endregion Properties for MasterData

        #region UI state rules
        /// <summary>
        /// Combined enable condition of the residence list, shared by its New, Remove and Detail
        /// states.
        /// </summary>
        private StateRule stateEnabled;

        private UIStateValue uiEnabledNew;
        private UIStateValue uiEnabledRemove;
        private UIStateValue uiEnabledDetail;
        private UIStateValue uiVisibilityDetail;

        private StateRule stateEnabledGDR;

        private UIStateValue uiEnabledGDRNew;
        private UIStateValue uiEnabledGDRRemove;
        private UIStateValue uiEnabledGDRDetail;
        private UIStateValue uiVisibilityGDRDetail;

        /// <summary>
        /// Asynchronous loaders of the tries; their values are inputs of stateEnabled.
        /// </summary>
        private AsyncUIStateValue<StringTrie> stateZips;
        private AsyncUIStateValue<StringTrie> stateCities;
        #endregion

        private WohnsitzDeutschlandViewItem selectedItem;

        private WohnsitzDDRViewItem selectedGDRItem;

        private IModelMasterData md;

        private StringTrie zips;
        private StringTrie cities;
        #endregion

        /// <summary>
        /// Releases every rule built by InitUIStateRules and the birthday subscription before the
        /// base cleanup; the null checks cover a view model that never had a model loaded.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (stateEnabled != null)
                stateEnabled.Dispose();

            if (uiEnabledNew != null)
                uiEnabledNew.Dispose();
            if (uiEnabledRemove != null)
                uiEnabledRemove.Dispose();
            if (uiEnabledDetail != null)
                uiEnabledDetail.Dispose();
            if (uiVisibilityDetail != null)
                uiVisibilityDetail.Dispose();

            if (stateEnabledGDR != null)
                stateEnabledGDR.Dispose();

            if (uiEnabledGDRNew != null)
                uiEnabledGDRNew.Dispose();
            if (uiEnabledGDRRemove != null)
                uiEnabledGDRRemove.Dispose();
            if (uiEnabledGDRDetail != null)
                uiEnabledGDRDetail.Dispose();
            if (uiVisibilityGDRDetail != null)
                uiVisibilityGDRDetail.Dispose();

            if (stateZips != null)
                stateZips.Dispose();
            if (stateCities != null)
                stateCities.Dispose();

            // Detaches from the document of the current Model; a model replaced earlier is not
            // reached here.
            if (Model != null)
            {
                DocumentModel.ApplyToDocument(Model, d => {
                    d.GeburtstagChanged -= GeburtstagChanged;
                });
            }
            base.Dispose(disposing);
        }

        #region Structs/Classes

        #endregion Structs/Classes
        #endregion Model Properties

        #region Must-Have Properties/Methods
        /// <summary>
        /// Names of the properties that mirror the model; the list matches the cases of
        /// OnValidateModelProperty. Null, empty or unknown names return false.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!String.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Keine": return true;
                    case "Wohnsitze": return true;
                    case "IstAktiv": return true;
                    case "AuskunftBetroffenePersonWohnsitzDDR": return true;
                    case "AuskunftLebenspartnerWohnsitzDDR": return true;
                    case "AuskunftWohnsitzDDR": return true;
                    case "KeineDDR": return true;
                    case "WohnsitzeDDR": return true;
                    case "DerzeitigeAnschrift": return true;
                    case "DerzeitigeAnschriftBerechnet": return true;
                    case "BerechneterDerzeitigerWohnsitz": return true;
                    case "UIAnschrift": return true;
                    case "DocumentId": return true;
                }
            }
            return false;
        }
        private WohnsitzDeutschlandModel model;
        /// <summary>
        /// Replacing the model marks the view model changed, rebuilds the item collections and then
        /// runs OnModelLoaded; the order matters because OnModelLoaded relies on the new
        /// collections. Setting the same instance again does nothing.
        /// </summary>
        public WohnsitzDeutschlandModel Model
        {
            get { return model; }
            set
            {
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange(nameof(Model));
                    IsChanged = true;
                    // With a null model, LoadModelData leaves the previous collections in place.
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }

        /// <summary>
        /// Interface access to the model; the setter casts, so an IModel of another type throws
        /// InvalidCastException.
        /// </summary>
        IModel IModelContainer.Model
        {
            get { return Model; }
            set { Model = (WohnsitzDeutschlandModel)value; }
        }
        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// This section has no child view models, so the sequence is always empty.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get { yield break; }
        }
        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Yields both lists in a fixed order; each is null until a model has been loaded.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                yield return Wohnsitze;
                yield return WohnsitzeDDR;
            }
        }
        #endregion

        #region private data
        private void InitializeViewModel()
        {
        }

        /// <summary>
        /// Each collection is bound to the model list with the same property name and reports its
        /// changes through its own handler.
        /// </summary>
        private void LoadModelData()
        {
            if (Model != null)
            {
                Wohnsitze = new ViewModelItemCollection<WohnsitzDeutschlandViewItem, Model.Items.WohnsitzDeutschlandItem, List<Model.Items.WohnsitzDeutschlandItem>>(Model, nameof(Wohnsitze));
                Wohnsitze.VMICollectionChanged += Wohnsitze_VMICollectionChanged;
                WohnsitzeDDR = new ViewModelItemCollection<WohnsitzDDRViewItem, Model.Items.WohnsitzDDRItem, List<Model.Items.WohnsitzDDRItem>>(Model, nameof(WohnsitzeDDR));
                WohnsitzeDDR.VMICollectionChanged += WohnsitzeDDR_VMICollectionChanged;
            }
        }
        #endregion private data

        #region Model property access
        /// <summary>
        /// The "none" answer stored in the model: null when unanswered or when there is no model.
        /// The setter compares before locking and ignores writes while Model is null.
        /// </summary>
        public bool? Keine
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Keine;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null)
                {
                    if (!Object.Equals(Model.Keine, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.Keine = value;
                        }
                        NotifyOfPropertyChange(nameof(Keine));
                        IsChanged = true;
                    }
                }
            }
        }
        private ViewModelItemCollection<WohnsitzDeutschlandViewItem, Model.Items.WohnsitzDeutschlandItem, List<Model.Items.WohnsitzDeutschlandItem>> _Wohnsitze;
        /// <summary>
        /// The private setter always notifies and marks changed, even when the same instance is set
        /// again.
        /// </summary>
        public ViewModelItemCollection<WohnsitzDeutschlandViewItem, Model.Items.WohnsitzDeutschlandItem, List<Model.Items.WohnsitzDeutschlandItem>> Wohnsitze
        {
            get => _Wohnsitze;
            private set
            {
                // Assigned only by LoadModelData.
                _Wohnsitze = value;
                IsChanged = true;
                NotifyOfPropertyChange(nameof(Wohnsitze));
            }
        }
        /// <summary>
        /// Keeps the item parent links in step with membership, then forwards the change.
        /// Structural changes and edits of model-backed item properties mark the view model changed
        /// and run OnCollectionChanged; error-state changes are only re-announced under the same
        /// name; any other item property is ignored.
        /// </summary>
        private void Wohnsitze_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            // Removed items are detached before added items are attached, so an item that appears
            // in both lists ends up linked to the model.
            Wohnsitze_DetachModel(e.OldItems);
            Wohnsitze_AttachModel(e.NewItems);

            //auf gleiche Eigenschaft im ViewItem reagieren
            if (WohnsitzDeutschlandViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
                e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                // Example: an item's BisDatum edit arrives as ItemModified with that name and
                // passes here only if the item type reports it as a model property; an added item
                // passes because its action is not ItemModified.
                IsChanged = true;
                OnCollectionChanged(nameof(Wohnsitze), e.ModifiedItemPropertyName);
            }
            //auf Fehlerinformationen im ViewModelItem reagieren
            else if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
            {
                // The item's error state is re-raised under the same name so bindings on this view
                // model's errors refresh.
                NotifyOfPropertyChange(e.ModifiedItemPropertyName);
            }
        }
        /// <summary>
        /// Links each newly added item to the current model; items must be
        /// WohnsitzDeutschlandViewItem, or the cast in the loop throws.
        /// </summary>
        private void Wohnsitze_AttachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (WohnsitzDeutschlandViewItem item in items)
                {
                    item.ModelItem.ParentModel = this.Model;
                }
            }
        }

        /// <summary>
        /// Unlinks removed items so they no longer point to this model.
        /// </summary>
        private void Wohnsitze_DetachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (WohnsitzDeutschlandViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }

        /// <summary>
        /// Read-only view of the model's activity; false without a model.
        /// </summary>
        public bool IstAktiv
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.IstAktiv;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Answer for the main person's GDR question as stored in the model; false without a model.
        /// </summary>
        public bool AuskunftBetroffenePersonWohnsitzDDR
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AuskunftBetroffenePersonWohnsitzDDR;
                    }
                }
                return false;
            }
        }

        public bool AuskunftLebenspartnerWohnsitzDDR
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AuskunftLebenspartnerWohnsitzDDR;
                    }
                }
                return false;
            }
        }

        public bool AuskunftWohnsitzDDR
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AuskunftWohnsitzDDR;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// GDR counterpart of Keine; null means unanswered, and UpdateWohnsitzeDDR and
        /// UpdateActivity set it as well as the user.
        /// </summary>
        public bool? KeineDDR
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.KeineDDR;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null)
                {
                    if (!Object.Equals(Model.KeineDDR, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.KeineDDR = value;
                        }
                        NotifyOfPropertyChange(nameof(KeineDDR));
                        IsChanged = true;
                    }
                }
            }
        }
        private ViewModelItemCollection<WohnsitzDDRViewItem, Model.Items.WohnsitzDDRItem, List<Model.Items.WohnsitzDDRItem>> _WohnsitzeDDR;
        public ViewModelItemCollection<WohnsitzDDRViewItem, Model.Items.WohnsitzDDRItem, List<Model.Items.WohnsitzDDRItem>> WohnsitzeDDR
        {
            get => _WohnsitzeDDR;
            private set
            {
                _WohnsitzeDDR = value;
                IsChanged = true;
                NotifyOfPropertyChange(nameof(WohnsitzeDDR));
            }
        }
        /// <summary>
        /// Same flow as the Wohnsitze handler, applied to the GDR list and its item type.
        /// </summary>
        private void WohnsitzeDDR_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            WohnsitzeDDR_DetachModel(e.OldItems);
            WohnsitzeDDR_AttachModel(e.NewItems);

            //auf gleiche Eigenschaft im ViewItem reagieren
            if (WohnsitzDDRViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
                e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged(nameof(WohnsitzeDDR), e.ModifiedItemPropertyName);
            }
            //auf Fehlerinformationen im ViewModelItem reagieren
            else if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
            {
                NotifyOfPropertyChange(e.ModifiedItemPropertyName);
            }
        }
        private void WohnsitzeDDR_AttachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (WohnsitzDDRViewItem item in items)
                {
                    item.ModelItem.ParentModel = this.Model;
                }
            }
        }

        private void WohnsitzeDDR_DetachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (WohnsitzDDRViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }

        /// <summary>
        /// Current address text; it is written both by OnWohnsitzChanged and by the user, and
        /// DerzeitigeAnschriftBerechnet tells the two apart.
        /// </summary>
        public string DerzeitigeAnschrift
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DerzeitigeAnschrift;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null)
                {
                    // String.Equals compares ordinally, so a change in case alone still counts as
                    // a change.
                    if (!String.Equals(Model.DerzeitigeAnschrift, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.DerzeitigeAnschrift = value;
                        }
                        NotifyOfPropertyChange(nameof(DerzeitigeAnschrift));
                        IsChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// True when the address came from the residences, false when the user owns it; the code
        /// treats null as computed in UpdateWohnsitzeDDR and as not computed in OnWohnsitzChanged.
        /// </summary>
        public bool? DerzeitigeAnschriftBerechnet
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DerzeitigeAnschriftBerechnet;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null)
                {
                    if (!Object.Equals(Model.DerzeitigeAnschriftBerechnet, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.DerzeitigeAnschriftBerechnet = value;
                        }
                        NotifyOfPropertyChange(nameof(DerzeitigeAnschriftBerechnet));
                        IsChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Residence the model selects as current; OnWohnsitzChanged formats it into the address.
        /// </summary>
        public Model.Types.WohnsitzDaten BerechneterDerzeitigerWohnsitz
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.BerechneterDerzeitigerWohnsitz;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Address text shown in the UI, taken from the model and re-announced whenever
        /// DerzeitigeAnschrift or DerzeitigeAnschriftBerechnet changes.
        /// </summary>
        public string UIAnschrift
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.UIAnschrift;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null)
                {
                    if (!String.Equals(Model.UIAnschrift, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.UIAnschrift = value;
                        }
                        NotifyOfPropertyChange(nameof(UIAnschrift));
                        IsChanged = true;
                    }
                }
            }
        }
        /// <summary>
        /// Document identifier stored in the model; null without a model.
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DocumentId;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null)
                {
                    if (!String.Equals(Model.DocumentId, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.DocumentId = value;
                        }
                        NotifyOfPropertyChange(nameof(DocumentId));
                        IsChanged = true;
                    }
                }
            }
        }
        #endregion Model property access

        #region Validation

        /// <summary>
        /// Each model-backed name is validated against the model with the same property name.
        /// Unknown names and a missing model return null, meaning no result.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;
            if (Model != null)
            {
                switch (propertyName)
                {
                    case "Keine":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "Wohnsitze":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "IstAktiv":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "AuskunftBetroffenePersonWohnsitzDDR":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "AuskunftLebenspartnerWohnsitzDDR":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "AuskunftWohnsitzDDR":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "KeineDDR":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "WohnsitzeDDR":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "DerzeitigeAnschrift":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "DerzeitigeAnschriftBerechnet":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "BerechneterDerzeitigerWohnsitz":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "UIAnschrift":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }

                    case "DocumentId":
                        {
                            result = Validator.ValidateProperty(Model, propertyName);
                            break;
                        }
                }
            }
            // Null when no case matched or there is no model.
            return result;
        }

        /// <summary>
        /// Validates the whole model object; Model is passed as it is, even when null.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            ValidationResult result = Validator.ValidateObject(Model);
            return result;
        }
        #endregion Validation
    }
}
