/*
 * Acts as the view model for the GDR residence section: it wraps a WohnsitzeDDRModel, exposes its
 * values under Model.Lock, and mirrors its residence list as a ViewModelItemCollection. Assigning
 * Model rebuilds that collection and subscribes to its change events in LoadModelData, then builds
 * the enable and visibility rules in OnModelLoaded. Collection events pass through
 * WohnsitzeDDR_VMICollectionChanged into OnCollectionChanged, which defaults KeineDDR and
 * recomputes the current address in OnWohnsitzChanged. The commands change the list under Lock and
 * ask for confirmation through IMessageBoxHandler before discarding residences that hold data.
 */
using Caliburn.Micro;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Items;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Else.Base.Validation;
using Else.ResourceLib.Properties;
using Else.ViewModel.Items;
using System.Linq.Expressions;
using Else.Model.Types;

namespace Else.ViewModel.ViewModels
{
    public class WohnsitzeDDRViewModel : ValidatableScreen, IWohnsitzeDDR
    {
        public WohnsitzeDDRViewModel()
        {
            InitializeViewModel();
            // Registers UIAnschrift as dependent on DerzeitigeAnschrift and on
            // DerzeitigeAnschriftBerechnet, each registration with its own flag value.
            AddPropertyDependency(() => UIAnschrift, () => DerzeitigeAnschrift, true);
            AddPropertyDependency(() => UIAnschrift, () => DerzeitigeAnschriftBerechnet, false);
        }

        /// <summary>
        /// Each instance owns its own context, and the four UIStateKey properties below take their
        /// keys from it.
        /// </summary>
        private UIStateContext uiStateContext = new UIStateContext();

        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);
            // Only changes to the residence list matter here; other collections are left to the
            // base class.
            if (propertyName.Equals(CSUtils.PN(() => WohnsitzeDDR)))
            {
                // A non-empty list settles an unanswered (null) KeineDDR to false, but an explicit
                // true is kept; e.g. null with one residence becomes false, while true with one
                // residence stays true.
                if (WohnsitzeDDR.Count > 0)
                    if (!KeineDDR.HasValue)
                        KeineDDR = false;
                NotifyOfPropertyChange(() => KeineDDR);
                OnWohnsitzChanged();
            }
        }

        protected override void OnModelLoaded()
        {
            // With a null model no rules are built, so rules created for an earlier model stay in
            // the fields.
            base.OnModelLoaded();
            if (Model != null)
                InitUIStateRules();
        }

        /// <summary>
        /// The rule objects are held in fields so they live as long as the view model;
        /// InitUIStateRules replaces them on each model load.
        /// </summary>
        private StateRule stateEnabledGDR;
        private UIStateValue uiEnabledGDRNew;
        private UIStateValue uiEnabledGDRRemove;
        private UIStateValue uiEnabledGDRDetail;
        private UIStateValue uiVisibilityGDRDetail;

        private void InitUIStateRules()
        {
            // Rule that defines the enabled state of UI elements
            // forming the residence area of GDR

            // Rule
            stateEnabledGDR = new StateRule()
            {
                Rule = () =>
                {
                    // Example: KeineDDR null and AuskunftWohnsitzDDR true gives enabled; KeineDDR
                    // true disables the area whatever AuskunftWohnsitzDDR says.
                    return !KeineDDR.GetValueOrDefault(false) && AuskunftWohnsitzDDR;
                }
            };
            stateEnabledGDR.AddObservedProperty(this, () => KeineDDR);
            stateEnabledGDR.AddObservedProperty(this, () => AuskunftWohnsitzDDR);

            // New state rule
            uiEnabledGDRNew = new UIStateValue(UIStateKeyGDRResidenceNew)
            {
                Rule = () => stateEnabledGDR.Value
            };
            // The base rule is added as an input, so this value follows stateEnabledGDR.
            uiEnabledGDRNew.AddStateValue(stateEnabledGDR);

            // Remove state rule
            uiEnabledGDRRemove = new UIStateValue(UIStateKeyGDRResidenceRemove)
            {
                Rule = () =>
                {
                    // Remove needs both the enabled area and a selected residence.
                    return stateEnabledGDR.Value && SelectedGDRItem != null;
                }
            };
            uiEnabledGDRRemove.AddStateValue(stateEnabledGDR);
            uiEnabledGDRRemove.AddObservedProperty(this, () => SelectedGDRItem);

            // Detail state rule
            uiEnabledGDRDetail = new UIStateValue(UIStateKeyGDRResidenceDetail)
            {
                Rule = () =>
                {
                    // Detail uses the same condition as Remove.
                    return stateEnabledGDR.Value && SelectedGDRItem != null;
                }
            };
            uiEnabledGDRDetail.AddStateValue(stateEnabledGDR);
            uiEnabledGDRDetail.AddObservedProperty(this, () => SelectedGDRItem);

            // Visibility depends only on AuskunftWohnsitzDDR, so the list stays visible with
            // KeineDDR checked while its buttons are disabled.
            uiVisibilityGDRDetail = new UIStateValue(UIStateKeyGDRResidences, UIStateFlag.Visible)
            {
                Rule = () => AuskunftWohnsitzDDR
            };
            uiVisibilityGDRDetail.AddObservedProperty(this, () => AuskunftWohnsitzDDR);
        }

        /// <summary>
        /// Key of the UIState context 'residence (GDR)'
        /// </summary>
        public string UIStateKeyGDRResidenceNew
        {
            // Each key is resolved through this instance's context rather than used as a bare
            // constant.
            get { return uiStateContext.GetContextKey(UIStateKeys.GDRResidenceNew); }
        }

        public string UIStateKeyGDRResidenceRemove
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.GDRResidenceRemove); }
        }

        public string UIStateKeyGDRResidenceDetail
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.GDRResidenceDetail); }
        }

        public string UIStateKeyGDRResidences
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.GDRResidences); }
        }

        private WohnsitzDDRViewItem selectedGDRItem;
        public WohnsitzDDRViewItem SelectedGDRItem
        {
            get { return selectedGDRItem; }
            set
            {
                // The identity check stops reassigning the same item from raising a notification;
                // the notification feeds the observed property of the Remove and Detail rules.
                if (!ReferenceEquals(selectedGDRItem, value))
                {
                    selectedGDRItem = value;
                    NotifyOfPropertyChange(() => SelectedGDRItem);
                }
            }
        }

        /// <summary>
        /// Creates a new residence element in the Wohnsitz UI-Element.
        /// </summary>
        public void NewGDRResidence()
        {
            // The new item is linked to the current model before it is added; the collection
            // handler links added items again.
            WohnsitzDDRViewItem newItem = new WohnsitzDDRViewItem();
            newItem.ModelItem.ParentModel = Model;
            lock (Lock)
            {
                WohnsitzeDDR.Add(newItem);
            }

            // Selecting at ApplicationIdle priority lets the dispatcher handle the addition first,
            // so the selection is set only after that work is done.
            WpfUtils.InvokeDelayed<WohnsitzeDDRViewModel, WohnsitzDDRViewItem>(
                (t, i) => { SelectedGDRItem = i; },
                this, newItem, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Removes the selected residence from the Wohnsitz UI-element.
        /// </summary>
        public async void RemoveGDRResidence()
        {
            // Captured locally so a selection change during the awaited dialog does not alter
            // which item is removed.
            var selItem = SelectedGDRItem;
            if (selItem != null)
            {
                // Empty residences are removed without asking; only those with data need a Yes.
                if (!selItem.ModelItem.IsEmpty)
                {
                    MBResult result = await Else.Base.Utils.IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, Else.ResourceLib.Properties.Resources.const_selektierten_Wohnsitz_entfernen);
                    if (result == MBResult.No) return;
                }

                lock (Lock)
                {
                    WohnsitzeDDR.Remove(selItem);
                }
            }
        }

        /// <summary>
        /// Removes all GDR residences after confirmation
        /// when the KeineDDR checkbox gets checked.
        /// </summary>
        public async void NoGDRResidence()
        {
            // Confirmation and clearing happen only when the list has entries and KeineDDR is
            // true; with an empty list the method just flags the error state for refresh.
            if (WohnsitzeDDR != null && WohnsitzeDDR.Count > 0)
            {
                if (KeineDDR.GetValueOrDefault(false))
                {
                    // Ask if all residences shall be cleared
                    MBResult result = await Else.Base.Utils.IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, Else.ResourceLib.Properties.Resources.const_alle_DDR_Anschriften_entfernen);
                    if (result == MBResult.No)
                    {
                        // Declining reverts the checkbox to false, so KeineDDR never stays true
                        // while residences remain.
                        KeineDDR = false;
                        return;
                    }

                    lock (Lock)
                    {
                        WohnsitzeDDR.Clear();
                    }
                }
            }
            // Reached on every path except the declined dialog, including when nothing was
            // cleared.
            HasErrorsChangedByChange = true;
        }

        /// <summary>
        /// Returns false only when the user declines the dialog; every other path returns true
        /// after notifying AuskunftWohnsitzDDR and UIAnschrift.
        /// </summary>
        public async Task<bool> UpdateWohnsitzeDDR()
        {
            // When WohnsitzeDDR is not selected, check some conditions and/or reset WohnsitzeDDR 
            if (!AuskunftWohnsitzDDR)
            {
                // Example: two empty residences and an empty address leave q false, so the list is
                // cleared without a question.
                bool q = false;
                if (WohnsitzeDDR != null && WohnsitzeDDR.Count > 0)
                {
                    foreach (var WohnsitzDDR in WohnsitzeDDR)
                    {
                        if (WohnsitzDDR.ModelItem != null && !WohnsitzDDR.ModelItem.IsEmpty)
                        {
                            q = true;
                            break;
                        }
                    }
                }
                // A typed current address alone is enough to require confirmation.
                q = q || !string.IsNullOrEmpty(DerzeitigeAnschrift);
                if (q)
                {
                    MBResult result = await Else.Base.Utils.IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, Else.ResourceLib.Properties.Resources.const_alle_DDR_Anschriften_entfernen);
                    if (result == MBResult.No)
                        return false;
                }
                if (WohnsitzeDDR != null && WohnsitzeDDR.Count > 0)
                {
                    lock (Lock)
                    {
                        WohnsitzeDDR.Clear();
                    }

                    HasErrorsChangedByChange = true;
                }
                // Resetting to null marks the question as unanswered rather than answered with no.
                KeineDDR = null;
                DerzeitigeAnschrift = "";
                // With the address emptied it is marked as computed, so a later OnWohnsitzChanged
                // may overwrite it.
                DerzeitigeAnschriftBerechnet = true;
            }
            else
            {
                // so the mandatory checking gets active
                if (!KeineDDR.HasValue)
                    KeineDDR = false;
                OnWohnsitzChanged();
            }
            NotifyOfPropertyChange(() => AuskunftWohnsitzDDR);
            NotifyOfPropertyChange(() => UIAnschrift);
            return true;
        }

        public void OnWohnsitzChanged()
        {
            if (Model != null)
            {
                // The computed residence is formatted with FormatC15; a null residence or empty
                // result takes the else branch.
                var WohnsitzDDR = BerechneterDerzeitigerWohnsitz;
                string neuerZuletztGDR = WohnsitzDDR?.FormatC15();
                if (!string.IsNullOrEmpty(neuerZuletztGDR))
                {
                    // A computed address always replaces the stored one and marks it as computed.
                    DerzeitigeAnschrift = neuerZuletztGDR;
                    DerzeitigeAnschriftBerechnet = true;
                }
                else
                {
                    // Only an address that was computed is cleared; a typed address (flag false or
                    // null) is kept. Example: flag true and no residence gives "" and false; flag
                    // false with typed text keeps the text.
                    if (DerzeitigeAnschriftBerechnet != null && (bool)DerzeitigeAnschriftBerechnet)
                        DerzeitigeAnschrift = "";
                    DerzeitigeAnschriftBerechnet = false;
                }
                NotifyOfPropertyChange(() => UIAnschrift);
            }
        }

        /// <summary>
        /// Returns true for exactly the eleven names listed; any other name, including null, falls
        /// through to false.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IstAktiv):
                case nameof(AuskunftBetroffenePersonWohnsitzDDR):
                case nameof(AuskunftLebenspartnerWohnsitzDDR):
                case nameof(AuskunftWohnsitzDDR):
                case nameof(KeineDDR):
                case nameof(WohnsitzeDDR):
                case nameof(DerzeitigeAnschrift):
                case nameof(DerzeitigeAnschriftBerechnet):
                case nameof(BerechneterDerzeitigerWohnsitz):
                case nameof(UIAnschrift):
                case nameof(DocumentId):
                    return true;
            }
            return false;
        }

        private WohnsitzeDDRModel model;
        public WohnsitzeDDRModel Model
        {
            get { return model; }
            set
            {
                // Reassigning the same instance does nothing; a new one, even null, is marked
                // changed before the data is loaded.
                if (!ReferenceEquals(model, value))
                {
                    model = value;
                    NotifyOfPropertyChange("Model");
                    IsChanged = true;
                    // Load data from Model
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }

        IModel IModelContainer.Model
        {
            get { return Model; }
            // The cast accepts null but throws InvalidCastException for any IModel that is not a
            // WohnsitzeDDRModel.
            set { Model = (WohnsitzeDDRModel)value; }
        }

        /// <summary>
        /// Coupled parent or owner objekt
        /// </summary>
        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Child object
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            // A new empty array on each call: this view model has no children.
            get { return new IModelContainer[] { }; }
        }

        /// <summary>
        /// Container to track changes of 'Collections'
        /// </summary>
        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// List of collections, for change tracking...
        /// </summary>
        public IEnumerable<IList> Collections
        {
            // Yields only the residence list, which is null until a non-null model has been
            // assigned.
            get
            {
                yield return WohnsitzeDDR;
            }
        }

        #region Constructor, destructor
        private void InitializeViewModel()
        {
        }
        #endregion

        /// <summary>
        /// Lädt die Daten aus dem Model in die ViewModelItems und die Model-Items
        /// </summary>
        private void LoadModelData()
        {
            if (Model != null)
            {
                // A fresh collection is built for every loaded model, bound to the model's
                // WohnsitzeDDR list by name.
                WohnsitzeDDR = new ViewModelItemCollection<WohnsitzDDRViewItem, WohnsitzDDRItem, List<WohnsitzDDRItem>>(
                        Model, "WohnsitzeDDR");
                WohnsitzeDDR.VMICollectionChanged += WohnsitzeDDR_VMICollectionChanged;
            }
        }

        #region Binding properties


        public bool IstAktiv
        {
            get
            { 
                // Each read-only pass-through reads the model under its lock and yields false when
                // no model is assigned.
                if (Model != null)
                    lock (Model.Lock) return Model.IstAktiv;
                return false;
            }
        }

        public bool AuskunftBetroffenePersonWohnsitzDDR
        {
            get
            { 
                if (Model != null)
                    lock (Model.Lock) return Model.AuskunftBetroffenePersonWohnsitzDDR;
                return false;
            }
        }

        public bool AuskunftLebenspartnerWohnsitzDDR
        {
            get
            { 
                if (Model != null)
                    lock (Model.Lock) return Model.AuskunftLebenspartnerWohnsitzDDR;
                return false;
            }
        }

        public bool AuskunftWohnsitzDDR
        {
            get
            { 
                if (Model != null)
                    lock (Model.Lock) return Model.AuskunftWohnsitzDDR;
                return false;
            }
        }

        /// <summary>
        /// Tri-state value: null means unanswered, false means there are residences to enter, true
        /// means none.
        /// </summary>
        public bool? KeineDDR
        {
            get
            { 
                if (Model != null)
                    lock (Model.Lock) return Model.KeineDDR;
                return default(bool?);
            }
            set
            {
                // Without a model the setter does nothing; Equals compares nullable values so null
                // and false count as different.
                if (Model != null && !Equals(Model.KeineDDR, value))
                {
                    lock (Model.Lock) Model.KeineDDR = value;
                    NotifyOfPropertyChange("KeineDDR");
                    IsChanged = true;
                }
            }
        }

        private ViewModelItemCollection<WohnsitzDDRViewItem, WohnsitzDDRItem, List<WohnsitzDDRItem>> _WohnsitzeDDR;
        public ViewModelItemCollection<WohnsitzDDRViewItem, WohnsitzDDRItem, List<WohnsitzDDRItem>> WohnsitzeDDR
        {
            get { return _WohnsitzeDDR; }
            // The private setter marks the view model changed and notifies on every assignment,
            // even of the same collection.
            private set
            {
                _WohnsitzeDDR = value;
                IsChanged = true;
                NotifyOfPropertyChange("WohnsitzeDDR");
            }
        }

        private void WohnsitzeDDR_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            // Detaching before attaching means an item that is both removed and added ends up
            // linked to the model.
            WohnsitzeDDR_DetachModel(e.OldItems);
            WohnsitzeDDR_AttachModel(e.NewItems);

            // Nur Action NotifyVMICollectionChangedAction.ItemModified gibt an, dass
            // die Property im Model eines Items der Sammlung geändert wurde
            if (WohnsitzDDRViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("WohnsitzeDDR", e.ModifiedItemPropertyName);
            }
            else if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
                     "AllErrors".Equals(e.ModifiedItemPropertyName) ||
                     "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                NotifyOfPropertyChange(e.ModifiedItemPropertyName);
        }

        private void WohnsitzeDDR_AttachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                // The foreach casts each element to WohnsitzDDRViewItem, so elements of another
                // type throw InvalidCastException.
                foreach (WohnsitzDDRViewItem item in items)
                {
                    item.ModelItem.ParentModel = Model;
                }
            }
        }

        private void WohnsitzeDDR_DetachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (WohnsitzDDRViewItem item in items)
                {
                    // Removed items lose their link to the model.
                    item.ModelItem.ParentModel = null;
                }
            }
        }


        public string DerzeitigeAnschrift
        {
            get
            { 
                if (Model != null)
                    lock (Model.Lock) return Model.DerzeitigeAnschrift;
                return default(string);
            }
            set
            {
                // Comparison is ordinal, and null and "" differ, so setting "" over a null value
                // still raises a change.
                if (Model != null && !string.Equals(Model.DerzeitigeAnschrift, value))
                {
                    lock (Model.Lock) Model.DerzeitigeAnschrift = value;
                    NotifyOfPropertyChange("DerzeitigeAnschrift");
                    IsChanged = true;
                }
            }
        }

        public bool? DerzeitigeAnschriftBerechnet
        {
            get
            { 
                if (Model != null)
                    lock (Model.Lock) return Model.DerzeitigeAnschriftBerechnet;
                return default(bool?);
            }
            set
            {
                // Null, true and false are distinct values here, each raising its own change.
                if (Model != null && !Equals(Model.DerzeitigeAnschriftBerechnet, value))
                {
                    lock (Model.Lock) Model.DerzeitigeAnschriftBerechnet = value;
                    NotifyOfPropertyChange("DerzeitigeAnschriftBerechnet");
                    IsChanged = true;
                }
            }
        }

        public WohnsitzDaten BerechneterDerzeitigerWohnsitz
        {
            get
            { 
                // Read-only: this residence comes from the model and has no setter here.
                if (Model != null)
                    lock (Model.Lock) return Model.BerechneterDerzeitigerWohnsitz;
                return default(WohnsitzDaten);
            }
        }

        public string UIAnschrift
        {
            get
            { 
                if (Model != null)
                    lock (Model.Lock) return Model.UIAnschrift;
                return default(string);
            }
            set
            {
                // Same guard as the other setters: no model or an equal value leaves the model and
                // IsChanged untouched.
                if (Model != null && !string.Equals(Model.UIAnschrift, value))
                {
                    lock (Model.Lock) Model.UIAnschrift = value;
                    NotifyOfPropertyChange("UIAnschrift");
                    IsChanged = true;
                }
            }
        }

        public string DocumentId
        {
            get
            { 
                if (Model != null)
                    lock (Model.Lock) return Model.DocumentId;
                return default(string);
            }
            set
            {
                // Follows the same pattern as UIAnschrift: ordinal comparison, locked write,
                // notification, then IsChanged.
                if (Model != null && !string.Equals(Model.DocumentId, value))
                {
                    lock (Model.Lock) Model.DocumentId = value;
                    NotifyOfPropertyChange("DocumentId");
                    IsChanged = true;
                }
            }
        }

        #endregion Binding properties

        #region Validation
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            // Names outside the listed cases, or a missing model, yield a null result.
            ValidationResult result = null;
            if (Model != null)
            {
                // Each case matches a name from IsModelProperty and hands the whole model and the
                // name to Validator.ValidateProperty.
                switch (propertyName)
                {
                    case "IstAktiv":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "AuskunftBetroffenePersonWohnsitzDDR":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "AuskunftLebenspartnerWohnsitzDDR":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "AuskunftWohnsitzDDR":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "KeineDDR":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "WohnsitzeDDR":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DerzeitigeAnschrift":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DerzeitigeAnschriftBerechnet":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "BerechneterDerzeitigerWohnsitz":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "UIAnschrift":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DocumentId":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                }
            }
            return result;
        }

        protected override ValidationResult OnValidateModel()
        {
            // Whole-object validation runs on Model without a null check, unlike the per-property
            // path.
            return Validator.ValidateObject<WohnsitzeDDRModel>(Model);
        }
        #endregion Validation
    }
}
