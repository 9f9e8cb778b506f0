/*
 * Presents the foreign residence list (Wohnsitze) and the "Keine" flag of a WohnsitzAuslandModel
 * for editing, and keeps navigator validation, a related domestic residence view model and UI
 * enable/visibility rules in step with them. Assigning Model rebuilds the item collection in
 * LoadModelData, then OnModelLoaded builds the UI state rules and subscribes to the document's
 * birthday changes. Each collection edit goes from Wohnsitze_VMICollectionChanged to
 * OnCollectionChanged, which adjusts Keine, notifies the parent view model and revalidates
 * navigator entries. The commands change the collection under this.Lock, while the model-backed
 * properties read and write under Model.Lock. Which navigator entries are revalidated depends on
 * IstLebenspartnerWohnsitz.
 */
namespace Else.ViewModel.ViewModels
{
    using Else.Base.Model;
    using Else.Base.MessageBoxHandler;
    using Else.Base.Types;
    using Else.Base.Utils;
    using Else.Base.Validation;
    using Else.Model.Interfaces;
    using Else.Model.Items;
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
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Threading;

    /// <summary>
    /// Represented the view model for the 'WohnsitzAuslandViewModel' view.
    /// </summary>
    public class WohnsitzAuslandViewModel : ValidatableScreen, IWohnsitzAusland
    {
        #region Private fields

        /// <summary>
        /// The model's master data.
        /// </summary>
        private IModelMasterData md;
        /// <summary>
        /// The view model's model.
        /// </summary>
        private WohnsitzAuslandModel model;

        /// <summary>
        /// Turns UIStateKeys into context-specific keys for the UIStateKey properties; it is
        /// created with the instance, so the keys exist before any model is loaded.
        /// </summary>
        private UIStateContext uiStateContext = new UIStateContext();
        /// <summary>
        /// Shared rule, true while Keine is not true; the New, Remove and Detail state values all
        /// depend on it, and Dispose releases it.
        /// </summary>
        private StateRule stateEnabled;
        /// <summary>
        /// These state values are built in InitUIStateRules and stay null until a non-null model
        /// has been loaded, which is why Dispose checks each one for null.
        /// </summary>
        private UIStateValue uiEnabledNew;
        private UIStateValue uiEnabledRemove;
        private UIStateValue uiEnabledDetail;
        private UIStateValue uiVisibilityDetail;
        private UIStateValue uiVisibilityObsolete;

        #region Property backing fields

        /// <summary>
        /// Backing field for Wohnsitze; it stays null until a non-null model is assigned, and
        /// LoadModelData replaces it with a new collection rather than reusing the old one.
        /// </summary>
        private ViewModelItemCollection<WohnsitzAuslandViewItem, WohnsitzAuslandItem, List<WohnsitzAuslandItem>> _Wohnsitze;

        #endregion  // Property backing fields

        #endregion  // Private fields

        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="WohnsitzAuslandViewModel"/> class.
        /// </summary>
        public WohnsitzAuslandViewModel()
        {
            this.InitializeViewModel();

            // ViewModel Item Dependencies

            this.AddPropertyDependency(() => this.Keine,
                () => this.NotKeine);

            // Ties NotKeine and Wohnsitze to Keine, since NotKeine is computed from Keine and the
            // list is only usable while Keine is not true.
            this.AddPropertyDependency(() => this.Keine,
                () =>this.Wohnsitze);

            // Listens to its own PropertyChanged so that changes to Keine and
            // HasErrorsChangedByChange trigger navigator validation.
            this.PropertyChanged += this.Self_PropertyChanged;
        }

        /// <summary>
        /// Reentrancy counter; it is nonzero while the handler runs, so property changes raised
        /// during validation are ignored instead of starting validation again.
        /// </summary>
        private int ignoreSelfPropertyChangedCount;
        private void Self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.ignoreSelfPropertyChangedCount > 0)
                return;

            this.ignoreSelfPropertyChangedCount++;
            try
            {
                // HasErrorsChangedByChange is set at the end of NoResidence; when it changes, the
                // ErgAngaben navigator entry is validated.
                if (e.PropertyName == "HasErrorsChangedByChange")
                    DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.ErgAngaben);

                else if (e.PropertyName == CSUtils.PN(() => this.Keine))
                {
                    // A Keine change revalidates the domestic residence entry of the matching
                    // person: WohnsitzeD_mbP when the model is IstLebenspartnerWohnsitz, otherwise
                    // WohnsitzeD_bP.
                    if (this.Model.IstLebenspartnerWohnsitz)
                    {
                        DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.WohnsitzeD_mbP);

                    }
                    else
                    {
                        DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.WohnsitzeD_bP);
                    }
                }

            }
            finally
            {
                // Decrementing in finally restores the counter even when validation throws, so
                // later changes are still handled.
                this.ignoreSelfPropertyChangedCount--;
            }

        }



        /// <summary>
        /// Handles the collection modification event of a ViewModelItemCollection.
        /// </summary>
        /// <param name="propertyName">The name of the property that represents the collection.</param>
        /// <param name="itemPropertyName">The name of the item property that was modified, or null if the items itself changed.</param>
        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            // The base handling runs first; everything below only reacts to the Wohnsitze
            // collection.
            base.OnCollectionChanged(propertyName, itemPropertyName);

            if (propertyName.Equals(CSUtils.PN(() => this.Wohnsitze)))
            {
                // Adding an entry turns an unset Keine into false, but an explicit true is left
                // alone. Example: Keine null and one item added gives Keine false, while Keine
                // true with items stays true.
                if (this.Wohnsitze.Count > 0)
                {
                    if (this.Keine == null)
                    {
                        this.Keine = false;
                    }
                }

                // Raised even when Keine did not change, so bindings that depend on it, such as
                // NotKeine, refresh after every collection change.
                this.NotifyOfPropertyChange(() => this.Keine);


                // update related ViewModels (linked by properties)
                IWohnsitzDeutschland parentViewModel = null;
                // The parent view model is looked up through the accessor that matches the person;
                // without a model, or if the lookup returns null, no parent is notified.
                if (this.Model != null)
                {
                    if (this.Model.IstLebenspartnerWohnsitz)
                    {
                        parentViewModel = Accessors.GetViewModelObject<IWohnsitzDeutschland>(this, Accessors.LebenspartnerWohnsitzeDeutschland.Value);
                    }
                    else
                    {
                        parentViewModel = Accessors.GetViewModelObject<IWohnsitzDeutschland>(this, Accessors.WohnsitzeDeutschland.Value);
                    }
                }


                if (parentViewModel != null)
                {
                    // Lets the domestic residence view model react to changed foreign entries.
                    parentViewModel.OnWohnsitzChanged();
                }


                // Navigator revalidation runs only for structural changes (no item property name)
                // or for edits of an item's VonDatum or BisDatum; edits of other item properties
                // skip it.
                if (string.IsNullOrEmpty(itemPropertyName) ||
                    itemPropertyName.Equals(CSUtils.TPN<WohnsitzAuslandViewItem, object>(x => x.VonDatum)) ||
                    itemPropertyName.Equals(CSUtils.TPN<WohnsitzAuslandViewItem, object>(x => x.BisDatum))
                   )
                {
                    // Uses the null-safe IstLebenspartnerWohnsitz helper, so a missing model falls
                    // through to the second branch.
                    if (this.IstLebenspartnerWohnsitz)
                    {
                        DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.WohnsitzeD_mbP);

                        // The foreign residence entry to validate depends on the model's ancestry:
                        // WohnsitzeAus_mbP under an IBeziehungenInStaatenModel, otherwise
                        // P13WohnsitzeMbP.
                        if (ModelUtils.IsDescendantOf<IBeziehungenInStaatenModel>(this.Model))
                        {
                            DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.WohnsitzeAus_mbP);
                        }
                        else
                        {
                            DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.P13WohnsitzeMbP);
                        }

                    }
                    else
                    {
                        // The same two-step validation as above, using the entries for the other
                        // person (WohnsitzeD_bP, then WohnsitzeAus_bP or P13WohnsitzeBP).
                        DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.WohnsitzeD_bP);

                        if (ModelUtils.IsDescendantOf<IBeziehungenInStaatenModel>(this.Model))
                        {
                            DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.WohnsitzeAus_bP);
                        }
                        else
                        {
                            DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.P13WohnsitzeBP);
                        }

                    }

                }
            }

        }


        /// <summary>
        /// Called when a new model is loaded.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();


            // The Model setter calls this on every assignment, including null; without a model no
            // rules are built and nothing is subscribed.
            if (this.Model != null)
            {
                // The rules are built only now because their lambdas read Keine, SelectedItem and
                // IstLebenspartnerWohnsitz, and these come from the model.
                this.InitUIStateRules();

                // Subscribes to the owning document's birthday changes; Dispose removes this
                // handler for the model current at that time.
                DocumentModel.ApplyToDocument(this.Model, d => 
                {
                    d.GeburtstagChanged += this.GeburtstagChanged;
                });

            }

        }

        #endregion  // Initialization

        #region Private Helpers

        /// <summary>
        /// Reacts only when the birthday of this list's person changed: MbP for an
        /// IstLebenspartnerWohnsitz model, BP otherwise.
        /// </summary>
        private void GeburtstagChanged(object sender, GeburtstagChangedEventArgs e)
        {
            if ((this.Model.IstLebenspartnerWohnsitz && e.Person == PersonKind.MbP) ||
                (!this.Model.IstLebenspartnerWohnsitz && e.Person == PersonKind.BP))
            {
                // Keeps the earlier IgnoreChanges value so the finally block restores it instead
                // of forcing it to false.
                bool ignoreChanged = false;
                if (this.Wohnsitze != null)
                {
                    try
                    {
                        ignoreChanged = this.Wohnsitze.IgnoreChanges;
                        // IgnoreChanges is held on while the loop runs, and the finally block puts
                        // back the saved value even if a notification throws.
                        this.Wohnsitze.IgnoreChanges = true;

                        foreach (var item in this.Wohnsitze)
                        {
                            // Re-raises VonDatum on each item without changing data, so anything
                            // bound to or validating the start date sees the new birthday.
                            item.NotifyOfPropertyChange(CSUtils.TPN<WohnsitzAuslandViewItem, YearMonth?>(x => x.VonDatum));
                        }
                    }
                    finally
                    {
                        this.Wohnsitze.IgnoreChanges = ignoreChanged;
                    }
                }

                // The person on the event already matches this list because of the guard above, so
                // this picks that person's foreign residence navigator entry.
                if (e.Person == PersonKind.MbP)
                {
                    DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.WohnsitzeAus_mbP);
                }
                else if (e.Person == PersonKind.BP)
                {
                    DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.WohnsitzeAus_bP);
                }
            }
        }

        #endregion  // Private Helpers

        #region Authorization

        private void InitUIStateRules()
        {
            // GetValueOrDefault(false) treats an unset Keine as "not none". Example: Keine null
            // gives a rule value of true, so adding entries is allowed.
            this.stateEnabled = new StateRule()
            {
                Rule = () => !this.Keine.GetValueOrDefault(false)
            };
            // Observing Keine makes the rule recompute whenever the flag changes.
            this.stateEnabled.AddObservedProperty(this, () => this.Keine);

            // The New action is enabled exactly while stateEnabled holds.
            this.uiEnabledNew = new UIStateValue(this.UIStateKeyExternalResidenceNew, UIStateFlag.Enabled)
            {
                Rule = () => this.stateEnabled.Value
            };
            this.uiEnabledNew.AddStateValue(this.stateEnabled);

            // Remove also needs a selection, so it observes SelectedItem as well as stateEnabled.
            // Example: Keine false with nothing selected keeps Remove disabled.
            this.uiEnabledRemove = new UIStateValue(this.UIStateKeyExternalResidenceRemove, UIStateFlag.Enabled)
            {
                Rule = () => this.stateEnabled.Value && this.SelectedItem != null
            };
            this.uiEnabledRemove.AddStateValue(this.stateEnabled);
            this.uiEnabledRemove.AddObservedProperty(this, () => this.SelectedItem);

            // Detail uses the same condition as Remove: list enabled and an item selected.
            this.uiEnabledDetail = new UIStateValue(this.UIStateKeyExternalResidenceDetail, UIStateFlag.Enabled)
            {
                Rule = () => this.stateEnabled.Value && this.SelectedItem != null
            };
            this.uiEnabledDetail.AddStateValue(this.stateEnabled);
            this.uiEnabledDetail.AddObservedProperty(this, () => this.SelectedItem);

            // The list's visibility uses the same test as stateEnabled but observes Keine directly
            // instead of depending on the rule.
            this.uiVisibilityDetail = new UIStateValue(this.UIStateKeyExternalResidences, UIStateFlag.Visible)
            {
                Rule = () => !this.Keine.GetValueOrDefault(false)
            };
            this.uiVisibilityDetail.AddObservedProperty(this, () => this.Keine);

            // Registers no observed property; its rule reads IstLebenspartnerWohnsitz.
            this.uiVisibilityObsolete = new UIStateValue(this.UIStateKeyObsoleteResidence, UIStateFlag.Visible)
            {
                Rule = () => this.IstLebenspartnerWohnsitz
            };
        }

        /// <summary>
        /// Each key property maps a UIStateKeys constant through uiStateContext, and the
        /// UIStateValues above are created with these keys.
        /// </summary>
        public string UIStateKeyExternalResidenceNew => this.uiStateContext.GetContextKey(UIStateKeys.ExternalResidenceNew);

        public string UIStateKeyExternalResidenceRemove => this.uiStateContext.GetContextKey(UIStateKeys.ExternalResidenceRemove);

        public string UIStateKeyExternalResidenceDetail => this.uiStateContext.GetContextKey(UIStateKeys.ExternalResidenceDetail);

        public string UIStateKeyExternalResidences => this.uiStateContext.GetContextKey(UIStateKeys.ExternalResidences);

        public string UIStateKeyObsoleteResidence => this.uiStateContext.GetContextKey(UIStateKeys.ObsoleteResidence);

        #endregion  // Authorization

        #region Helper

        /// <summary>
        /// Gets a value indicating whether this model is based on one of the married couple partners.
        /// </summary>
        private bool IstLebenspartnerWohnsitz
        {
            // Null-safe wrapper that returns false when no model is loaded.
            get { return this.Model != null ? this.Model.IstLebenspartnerWohnsitz : false; }
        }

        #endregion // Helper

        #region ViewProperties

        private WohnsitzAuslandViewItem selectedItem;

        /// <summary>
        /// Gets/sets the selected item.
        /// </summary>
        public WohnsitzAuslandViewItem SelectedItem
        {
            get => this.selectedItem;
            set
            {
                // Uses a reference comparison, so assigning the already selected item raises no
                // notification.
                if (!object.ReferenceEquals(this.selectedItem, value))
                {
                    this.selectedItem = value;
                    this.NotifyOfPropertyChange(() => this.SelectedItem);
                }
            }
        }

        #endregion // ViewProperties

        #region Commands

        /// <summary>
        /// Adds a new residence.
        /// </summary>
        public void NewResidence()
        {
            // The parent model is set before adding, so the new item is linked to this model even
            // before any collection event.
            WohnsitzAuslandViewItem viewItem = new WohnsitzAuslandViewItem();
            viewItem.ModelItem.ParentModel = this.Model;

            // All changes to Wohnsitze go through this.Lock, the same as in RemoveResidence,
            // NoResidence and UpdateActivity.
            lock (this.Lock)
            {
                this.Wohnsitze.Add(viewItem);
            }

            // Selection waits until the dispatcher reaches ApplicationIdle, so the added row
            // exists in the view before it is selected.
            WpfUtils.InvokeDelayed<WohnsitzAuslandViewModel, WohnsitzAuslandViewItem>((t, i) => { this.SelectedItem = i; }, this, viewItem, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Removes the selected Wohnsitz.
        /// </summary>
        public async void RemoveResidence()
        {
            // The selection is captured before the await, so a selection change while the dialog
            // is open does not change which item is removed.
            var selItem = this.SelectedItem;

            if (selItem != null)
            {
                // Empty items are removed at once; an item holding data needs a Yes in the
                // confirmation dialog.
                if (!selItem.ModelItem.IsEmpty)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_selektierten_Wohnsitz_entfernen) == MBResult.No)
                    {
                        return;
                    }
                }

                // Removal raises the collection event, which clears the removed item's ParentModel
                // and runs OnCollectionChanged.
                lock (this.Lock)
                {
                    this.Wohnsitze.Remove(selItem);
                }
            }
        }

        /// <summary>
        /// Does the 'Wohnsitze e/b P Keine im letzten Kj.' / 'Keine im Zeitraum' job.
        /// </summary>
        public async void NoResidence()
        {
            // Only acts when entries exist; with an empty list only the final flag is set.
            if (this.Wohnsitze != null && this.Wohnsitze.Count > 0)
            {
                // Only Keine true clears the list; false or null leaves existing entries in place.
                if (this.Keine.GetValueOrDefault(false))
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_Wohnsitze_entfernen) == MBResult.No)
                    {
                        // On No, Keine is reset to false, so the kept entries and the flag do not
                        // contradict each other.
                        this.Keine = false;
                        return;
                    }

                    lock (this.Lock)
                    {
                        this.Wohnsitze.Clear();
                    }
                }
            }

            // Self_PropertyChanged reacts to this property name by validating the ErgAngaben
            // navigator entry; the No path returns before reaching it.
            this.HasErrorsChangedByChange = true;
        }

        #endregion  // Commands

        #region IHasActivityUpdater

        /// <summary>
        /// Gets the activity updater data.
        /// </summary>
        /// <param name="hasData">Indicates whether there is data that could be marked as inactive or not.</param>
        /// <param name="updater">The updater that marks the view model's data as inactive or active.</param>
        public void GetActivityUpdater(ref bool hasData, ref Action<bool?, bool> updater)
        {
            // hasData is true only when at least one entry exists, and the updater handed out is
            // UpdateActivity.
            hasData = this.Wohnsitze != null && this.Wohnsitze.Count > 0;
            updater = this.UpdateActivity;
        }

        private void UpdateActivity(bool? entfaellt, bool direct)
        {
            // When the model is inactive, all entries are cleared and Keine takes entfaellt, which
            // may be null. When active, Keine changes only for a direct update, and nothing
            // changes otherwise.
            if (!this.IstAktiv)
            {
                lock (this.Lock)
                {
                    if (this.Wohnsitze != null)
                        this.Wohnsitze.Clear();
                }

                this.Keine = entfaellt;
            }
            else if (direct)
            {
                this.Keine = entfaellt;
            }

            // The three notifications are raised in every case, so bindings refresh even when no
            // value changed.
            this.NotifyOfPropertyChange(() => this.IstAktiv);
            this.NotifyOfPropertyChange(() => this.Keine);
            this.NotifyOfPropertyChange(() => this.Wohnsitze);
        }

        #endregion  // IHasActivityUpdater

        #region IWohnsitzAusland

        /// <summary>
        /// Gets a value indicating whether 'Keine' is not set.
        /// </summary>
        public bool NotKeine
        {
            // An unset Keine counts as false, so NotKeine is true for null.
            get { return !this.Keine.GetValueOrDefault(false); }
        }

        /// <summary>
        /// Gets the model's master data.
        /// </summary>
        private IModelMasterData MD
        {
            // Master data is resolved through Caliburn.Micro's IoC on first access and cached in
            // md after that.
            get { return this.md ?? (this.md = Caliburn.Micro.IoC.Get<IModelMasterData>()); }
        }

        /// <summary>
        /// Gets the list of states.
        /// </summary>
        public IEnumerable<MDState> States
        {
            get
            {
                // Returns the master data states directly, as the choices for an entry's state.
                return this.MD.States;
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Releases the unmanaged and optionally the managed resources.
        /// </summary>
        /// <param name="disposing">Indicates whether to dispose both manged and unmanaged (true) or only unmanaged (false) resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Each rule object is disposed only if InitUIStateRules created it.
            if (this.stateEnabled != null)
                this.stateEnabled.Dispose();

            if (this.uiEnabledNew != null)
                this.uiEnabledNew.Dispose();

            if (this.uiEnabledRemove!= null)
                this.uiEnabledRemove.Dispose();

            if (this.uiEnabledDetail != null)
                this.uiEnabledDetail.Dispose();

            if (this.uiVisibilityDetail != null)
                this.uiVisibilityDetail.Dispose();

            if (this.uiVisibilityObsolete != null)
                this.uiVisibilityObsolete.Dispose();

            // Removes the birthday handler from the document of the current model only.
            if (this.Model != null)
            {
                DocumentModel.ApplyToDocument(this.Model, d => 
                {
                    d.GeburtstagChanged -= this.GeburtstagChanged;
                });
            }

            // Base disposal runs last, after the rules and the subscription are released.
            base.Dispose(disposing);
        }

        #endregion // Dispose

        #region IModelContainer

        /// <summary>
        /// Gets a value indicating whether the view model supports the requested property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>True or false.</returns>
        public static bool IsModelProperty(string propertyName)
        {
            // Null or empty names return false; only the four listed names return true. Example:
            // "Keine" gives true and "NotKeine" gives false.
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "IstAktiv":
                    case "Keine":
                    case "Wohnsitze":

                    case "DocumentId":
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets/sets the model.
        /// </summary>
        public WohnsitzAuslandModel Model
        {
            get { return this.model; }

            set
            {
                // Assigning the same reference does nothing. Otherwise the order is notify, mark
                // changed, rebuild the collection, then OnModelLoaded; a null model still marks
                // the view model changed but leaves the old Wohnsitze in place.
                if (!object.ReferenceEquals(this.model, value))
                {
                    this.model = value;
                    this.NotifyOfPropertyChange("Model");
                    this.IsChanged = true;
                    this.LoadModelData();
                    this.OnModelLoaded();
                }
            }
        }

        /// <summary>
        /// Gets/sets the model.
        /// </summary>
        IModel IModelContainer.Model
        {
            get { return this.Model; }
            // The explicit interface setter casts; a model of another type throws
            // InvalidCastException, while null passes through.
            set { this.Model = (WohnsitzAuslandModel)value; }
        }

        /// <summary>
        /// Gets/sets the parent view model.
        /// </summary>
        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Gets a list with the sub view models.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            // There are no sub view models; each call returns a new empty array.
            get { return new IModelContainer[0]; }
        }

        /// <summary>
        /// Gets/sets the collection modified count during a transaction.
        /// </summary>
        public int CollectionModifiedCount { get; set; }


        /// <summary>
        /// Gets the collections of the model.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                // Yields Wohnsitze as the only collection, even when it is still null.
                yield return this.Wohnsitze;
            }
        }

        #region Methods

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        private void InitializeViewModel()
        {
        }

        #endregion  // Methods

        /// <summary>
        /// Loads the model data.
        /// </summary>
        private void LoadModelData()
        {
            // Builds a collection bound to the model's list named "Wohnsitze" and subscribes to
            // its changes; with a null model the old collection stays.
            if (this.Model != null)
            {
                this.Wohnsitze = 
                    new ViewModelItemCollection<WohnsitzAuslandViewItem, WohnsitzAuslandItem, List<WohnsitzAuslandItem>>(this.Model, "Wohnsitze");
                this.Wohnsitze.VMICollectionChanged += this.Wohnsitze_VMICollectionChanged;
            }
        }

        /// <summary>
        /// Gets the IstAktiv status.
        /// </summary>
        public bool IstAktiv
        {
            get 
            {
                if (this.Model != null)
                {
                    // The model flag is read under Model.Lock; without a model the view model
                    // reports itself inactive.
                    lock (this.Model.Lock)
                    {
                        return this.Model.IstAktiv;
                    }
                }

                return false; 
            }
        }

        /// <summary>
        /// Gets/sets the 'Keine' status.
        /// </summary>
        public bool? Keine
        {
            get 
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        // Read under Model.Lock; the result is null when no model is loaded or
                        // when the model's own value is unset.
                        return this.Model.Keine;
                    }
                }

                return null; 
            }
            set
            {
                // Without a model the assignment is ignored; object.Equals compares the nullable
                // values, so null against null counts as unchanged.
                if (this.Model != null && !object.Equals(this.Model.Keine, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.Keine = value;
                    }

                    this.NotifyOfPropertyChange(() => this.Keine);
                    this.IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/sets the Wohnsitze property.
        /// </summary>
        public ViewModelItemCollection<WohnsitzAuslandViewItem, WohnsitzAuslandItem, List<WohnsitzAuslandItem>> Wohnsitze
        {
            get { return this._Wohnsitze; }

            private set
            {
                // The private setter marks the view model changed on every assignment, even with
                // the same reference.
                this._Wohnsitze = value;
                this.IsChanged = true;
                this.NotifyOfPropertyChange(() => this.Wohnsitze);
            }
        }

        /// <summary>
        /// Wohnsitze collection changed event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void Wohnsitze_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            // Removed items are detached first and added items are then attached, so each item's
            // ParentModel matches its membership after the event.
            this.Wohnsitze_DetachModel(e.OldItems);
            this.Wohnsitze_AttachModel(e.NewItems);

            // Structural changes and edits of item model properties mark the view model changed
            // and go to OnCollectionChanged with the item property name. Example: an added item
            // carries no property name and leads to full revalidation.
            if (WohnsitzAuslandViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                this.IsChanged = true;
                this.OnCollectionChanged(CSUtils.PN(() => this.Wohnsitze), e.ModifiedItemPropertyName);
            }
            else
            {
                // also notify about changes in the model
                if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    // Error-related names from items are passed on as this view model's own, so
                    // its error display follows the items without marking anything changed.
                    this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        /// <summary>
        /// Attaches the models of the given items to this view model's model.
        /// </summary>
        /// <param name="items">The items.</param>
        private void Wohnsitze_AttachModel(IEnumerable items)
        {
            // A null list is skipped; the typed foreach cast expects every element to be a
            // WohnsitzAuslandViewItem.
            if (items != null)
            {
                foreach (WohnsitzAuslandViewItem item in items)
                {
                    item.ModelItem.ParentModel = this.Model;
                }
            }
        }

        /// <summary>
        /// Detaches the models of the given items from their parent.
        /// </summary>
        /// <param name="items">The items.</param>
        private void Wohnsitze_DetachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (WohnsitzAuslandViewItem item in items)
                {
                    // Clearing ParentModel unlinks a removed item's model from this view model's
                    // model.
                    item.ModelItem.ParentModel = null;
                }
            }
        }

        /// <summary>
        /// Gets/sets the DocumentId.
        /// </summary>
        public string DocumentId
        {
            get 
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.DocumentId;
                    }
                }

                return null; 
            }
            set
            {
                // string.Equals is ordinal and handles null on both sides; an unchanged value
                // raises no notification.
                if (this.Model != null && !string.Equals(this.Model.DocumentId, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.DocumentId = value;
                    }

                    this.NotifyOfPropertyChange(() => this.DocumentId);
                    this.IsChanged = true;
                }
            }
        }


        #endregion  // IModelContainer

        #region Validation

        /// <summary>
        /// Called when validation of a model property is requested.
        /// </summary>
        /// <param name="propertyName">The name of the property to validate.</param>
        /// <returns>
        /// The result of the validation.
        /// </returns>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            // The result stays null when there is no model or when the name is not one of the four
            // model properties.
            ValidationResult result = null;

            if (this.Model != null)
            {
                // All four model property names go through the same validator call; any other name
                // returns null.
                switch (propertyName)
                {
                    case "IstAktiv":
                        result = this.Validator.ValidateProperty<WohnsitzAuslandModel>(this.Model, propertyName);
                        break;

                    case "Keine":
                        result = this.Validator.ValidateProperty<WohnsitzAuslandModel>(this.Model, propertyName);
                        break;

                    case "Wohnsitze":
                        result = this.Validator.ValidateProperty<WohnsitzAuslandModel>(this.Model, propertyName);
                        break;

                    case "DocumentId":
                        result = this.Validator.ValidateProperty<WohnsitzAuslandModel>(this.Model, propertyName);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Called when overall validation is requested.
        /// </summary>
        /// <returns>
        /// The result of the validation.
        /// </returns>
        protected override ValidationResult OnValidateModel()
        {
            // Validation of the whole model object; Model is passed through even when it is null.
            return this.Validator.ValidateObject<WohnsitzAuslandModel>(this.Model);
        }

        #endregion  // Validation
    }
}
