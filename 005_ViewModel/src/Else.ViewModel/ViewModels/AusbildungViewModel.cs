/*
 * Presents an AusbildungModel to the view: its school-leaving date, document id and list of
 * education and activity items, and it drives which commands are enabled or visible. Assigning
 * Model runs LoadModelData, which wraps the model's list in a view-item collection, and then
 * OnModelLoaded. OnModelLoaded builds the UI state rules, starts loading zip and city tries from
 * master data, and subscribes to the document's birthday changes. Structural list changes, date
 * edits and Schulentlassung changes clear the gap confirmation and tell parent collectors that the
 * generated remarks changed. When the model reports gaps, this class supplies one such remark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Caliburn.Micro;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using System.Windows.Threading;
using static Else.ResourceLib.Properties.Resources;
using System.Windows;

namespace Else.ViewModel.ViewModels
{
    public class AusbildungViewModel : ValidatableScreen, IAusbildung, IModelContainer, IErgaenzendeAngabenProvider
    {
        #region Fields

        /// <summary>
        /// Produces the context-specific keys exposed through the UIStateKey* properties, which the
        /// state values below are registered under.
        /// </summary>
        private UIStateContext uiStateContext = new UIStateContext();

        private StateRule stateEnabled;
        private UIStateValue uiActivityNew;
        private UIStateValue uiActivityRemove; 
        private UIStateValue uiActivityDetail; 
        private UIStateValue uiVisibilityActivityDetail;
        /// <summary>
        /// Loads the zip trie from master data and hands it to Zips. Its Value is one input of
        /// stateEnabled.
        /// </summary>
        private AsyncUIStateValue<StringTrie> stateZips;
        private AsyncUIStateValue<StringTrie> stateCities;
        /// <summary>
        /// Only read in Self_PropertyChanged. While true, that handler returns at once.
        /// </summary>
        private bool ignoreSelfPropertyChanged;
        private AusbildungViewItem selectedItem;
        private IModelMasterData md;
        /// <summary>
        /// Last loaded tries, guarded by lockZips and lockCities. The public getters expose them
        /// only for a selected item whose state is Germany.
        /// </summary>
        private StringTrie zips;
        private StringTrie cities;
        private AusbildungModel model;
        private ViewModelItemCollection<AusbildungViewItem, AusbildungItem, List<AusbildungItem>> _Ausbildungen;
        private object lockZips = new object();
        private object lockCities = new object();
        /// <summary>
        /// One shared remark instance, overwritten and yielded on every enumeration of
        /// AutomatischeErgaenzendeAngaben and disposed in Dispose.
        /// </summary>
        private ErgaenzendeAngabenViewItem eaBemerkungen = new ErgaenzendeAngabenViewItem();

        #endregion

        #region Construction & Destruction

        public AusbildungViewModel() : base()
        {
            #region Property Dependencies

            // Registers a dependency between Schulentlassung and Ausbildungen with the base
            // class's property-dependency mechanism.
            AddPropertyDependency(() => Schulentlassung, () => Ausbildungen, false);

            #endregion

            // Listens to this object's own notifications so that a Schulentlassung change,
            // including one re-raised by GeburtstagChanged, resets the gap confirmation.
            this.PropertyChanged += Self_PropertyChanged;
        }
        #endregion

        #region UIStateContexts

        public string UIStateKeyZips => uiStateContext.GetContextKey(UIStateKeys.Zips);
        public string UIStateKeyCities => uiStateContext.GetContextKey(UIStateKeys.Cities);
        public string UIStateKeyActivityNew => uiStateContext.GetContextKey(UIStateKeys.ActivityNew);
        public string UIStateKeyActivityRemove => uiStateContext.GetContextKey(UIStateKeys.ActivityRemove);
        public string UIStateKeyActivityDetail => uiStateContext.GetContextKey(UIStateKeys.ActivityDetail);
        public string UIStateKeyActivities => uiStateContext.GetContextKey(UIStateKeys.Activities);

        #endregion

        #region Events

        #region Overrides for IModelContainer
        /// <summary>
        /// Called from the Model setter after LoadModelData, so Ausbildungen already holds the new
        /// collection. The state rules must be built before Start is called on stateZips and
        /// stateCities, because InitUIStateRules creates them.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();

            if (Model != null)
            {
                InitUIStateRules();

                // Second handler on the freshly created collection. The first, added in
                // LoadModelData, keeps parent links and the change flag; this one handles the gap
                // confirmation.
                Ausbildungen.VMICollectionChanged += Ausbildungen_VMICollectionChanged2;
                stateZips.Start();
                stateCities.Start();

                DocumentModel.ApplyToDocument(Model, d =>
                {
                    d.GeburtstagChanged += GeburtstagChanged;
                });
            }
        }
        #endregion

        private void Ausbildungen_VMICollectionChanged2(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            // Fires for every action other than an item modification, and for modifications of
            // VonDatum or BisDatum only. Editing Staat, for example, leaves the confirmation
            // alone. The short-circuit means ModifiedItemPropertyName is never dereferenced for
            // non-modification actions.
            if (e.Action != NotifyVMICollectionChangedAction.ItemModified || (e.ModifiedItemPropertyName.Equals(CSUtils.TPN<AusbildungViewItem, object>(x => x.VonDatum)) || e.ModifiedItemPropertyName.Equals(CSUtils.TPN<AusbildungViewItem, object>(x => x.BisDatum))))
            {
                Model.AusbildungslueckenConfirmed.Confirmed = false;
                // Tells each IErgaenzendeAngabenCollector parent that the automatic remarks may
                // have changed, because gaps depend on the item dates.
                this.ApplyToParent<IErgaenzendeAngabenCollector>((eac, ud) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; });
            }
        }

        /// <summary>
        /// Only the birthday of PersonKind.BP matters. Re-raising Schulentlassung also runs
        /// Self_PropertyChanged, which clears the confirmation, and the Werdegang navigator entry
        /// is then revalidated.
        /// </summary>
        private void GeburtstagChanged(object sender, GeburtstagChangedEventArgs e)
        {
            if(e.Person == PersonKind.BP)
            {
                NotifyOfPropertyChange(() => Schulentlassung);
                DocumentModel.ValidateNavigator(Model, Navigator.NavigatorItemId.Werdegang);
            }
        }

        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);

            // Zips and Cities depend on the selected item's Staat, so a state change on any item
            // re-raises both.
            if (string.Equals(itemPropertyName, CSUtils.TPN<AusbildungViewItem, MDState>(x => x.Staat)))
            {
                NotifyOfPropertyChange(() => Zips);
                NotifyOfPropertyChange(() => Cities);
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Self control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        void Self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ignoreSelfPropertyChanged)
            {
                return;
            }

            if (e.PropertyName.Equals(CSUtils.PN(() => Schulentlassung)))
            {
                if (Model != null)
                {
                    // Model can be null here when Schulentlassung is raised before a model is
                    // assigned.
                    Model.AusbildungslueckenConfirmed.Confirmed = false;
                }

                this.ApplyToParent<IErgaenzendeAngabenCollector>((eac, ud) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; });
            }
        }

        #region UI-State
        /// <summary>
        /// Builds a small dependency graph. Both tries feed stateEnabled, which gates ActivityNew.
        /// ActivityRemove and ActivityDetail also need a selection, and Activities visibility is
        /// fixed to true. This runs on every model load.
        /// </summary>
        private void InitUIStateRules()
        {
            // The first delegate fetches the trie from master data. The second stores it through
            // the Zips setter, which raises the change notification.
            stateZips = new AsyncUIStateValue<StringTrie>(UIStateKeyZips, UIStateFlag.Enabled,
                                                       (ud) => MD.Zips,
                                                    (data, ud) => Zips = data);


            stateCities = new AsyncUIStateValue<StringTrie>(UIStateKeyCities, UIStateFlag.Enabled,
                                                       (ud) => MD.Cities,
                                                    (data, ud) => Cities = data);

            // Enabled only when both the zip and the city state values report true.
            stateEnabled = new StateRule()
            {
                Rule = () => stateZips.Value && stateCities.Value,
            };

            stateEnabled.AddStateValue(stateZips);
            stateEnabled.AddStateValue(stateCities);

            uiActivityNew = new UIStateValue(UIStateKeyActivityNew)
            {
                Rule = () => stateEnabled.Value
            };

            uiActivityNew.AddStateValue(stateEnabled);

            uiActivityRemove = new UIStateValue(UIStateKeyActivityRemove)
            {
                Rule = () => stateEnabled.Value && (SelectedItem != null)
            };

            // Observing SelectedItem makes the rule re-evaluate whenever the selection changes,
            // not only when stateEnabled changes.
            uiActivityRemove.AddObservedProperty(this, () => SelectedItem);
            uiActivityRemove.AddStateValue(stateEnabled);

            uiActivityDetail = new UIStateValue(UIStateKeyActivityDetail)
            {
                Rule = () => stateEnabled.Value && (SelectedItem != null)
            };

            uiActivityDetail.AddObservedProperty(this, () => SelectedItem);
            uiActivityDetail.AddStateValue(stateEnabled);


            uiVisibilityActivityDetail = new UIStateValue(UIStateKeyActivities, UIStateFlag.Visible)
            {
                Rule = () => true
            };
        }
        #endregion
        #endregion

        #region Interface Implementations

        #region IAusbildung

        #region UI-Properties

        #region Ausbildung/Tätigkeiten/Beschäftigungen
        /// <summary>
        /// Zips and Cities are re-raised because their getters depend on the selected item's Staat.
        /// </summary>
        public AusbildungViewItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem != value)
                {
                    selectedItem = value;
                    NotifyOfPropertyChange(() => SelectedItem);
                    NotifyOfPropertyChange(() => Zips);
                    NotifyOfPropertyChange(() => Cities);
                }
            }
        }

        /// <summary>
        /// Creates an item already linked to Model and marked as a real activity, then adds it
        /// under Lock.
        /// </summary>
        public void NewActivity()
        {
            AusbildungViewItem ai = new AusbildungViewItem();
            ai.ModelItem.ParentModel = Model;
            ai.NichtBeschaeftigung = false;

            lock (Lock)
            {
                Ausbildungen.Add(ai);
            }

            // Selection is deferred to ApplicationIdle priority, so it is applied only after the
            // dispatcher has processed higher-priority work triggered by the add.
            WpfUtils.InvokeDelayed<AusbildungViewModel, AusbildungViewItem>
            ((t, i) => SelectedItem = i,
            this, ai, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// The selection is copied into SelItem because the awaited dialog lets SelectedItem change
        /// before the removal runs.
        /// </summary>
        public async void RemoveActivity()
        {
            AusbildungViewItem SelItem = SelectedItem;

            if (SelItem != null)
            {
                EmptyCheckContext c = new EmptyCheckContext();

                // For a non-employment entry, a NameBezeichnung equal to const_nicht_beschaeftigt
                // counts as empty, so that text alone does not trigger the confirmation prompt.
                if (SelItem.NichtBeschaeftigung)
                {
                    c.OverwriteCheck(() => SelItem.ModelItem.NameBezeichnung, v => const_nicht_beschaeftigt.Equals(v));
                }

                // Only items with content ask for confirmation. Answering No aborts, and empty
                // items are removed without asking.
                if (!SelItem.ModelItem.CheckEmpty(c))
                {
                    if (await IoC.Get<IMessageBoxHandler>(null).AskYesNo(null,
                        const_selektierte_Beschäftingung_entfernen) == MBResult.No)
                        return;
                }

                // Removal raises VMICollectionChanged, whose handler detaches the item's
                // ParentModel.
                lock (Lock)
                {
                    Ausbildungen.Remove(SelItem);
                }
            }
        }
        #endregion
        #endregion

        #region foreight Properties
        /// <summary>
        /// Resolved from IoC on first use and cached in md.
        /// </summary>
        private IModelMasterData MD
        {
            get
            {
                if (md == null)
                {
                    md = IoC.Get<IModelMasterData>();
                }

                return md;
            }
        }

        public IEnumerable<MDState> States => MD.States;

        public StringTrie Zips
        {
            get
            {
                lock (lockZips)
                {
                    // Returns null when nothing is selected or the selected state is not Germany,
                    // even if a trie has been loaded.
                    return (SelectedItem != null && MDState.IstDeutschland(SelectedItem.Staat)) ? zips : null;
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

        public StringTrie Cities
        {
            get
            {
                lock (lockCities)
                {
                    return (SelectedItem != null && MDState.IstDeutschland(SelectedItem.Staat)) ? cities : null;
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
        #endregion

        #endregion
        #endregion

        #region Interface Implementations

        #region IErgaenzendeAngabenProvider

        /// <summary>
        /// Lazy iterator yielding at most one remark, and only while Model.Luecken has entries.
        /// Nummer carries DocumentId, and Bemerkung formats DocumentId and the gap ranges into
        /// const_Ausbildungsluecken.
        /// </summary>
        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
        {
            get
            {
                if (Model != null)
                {
                    YearMonthRanges l = Model.Luecken;

                    if(l != null && l.Count > 0)
                    {
                        eaBemerkungen.Generiert = true;
                        eaBemerkungen.Nummer = string.Format("{0}", DocumentId);
                        eaBemerkungen.Bemerkung = string.Format(Else.ResourceLib.Properties.Resources.const_Ausbildungsluecken, DocumentId, l.ToString());

                        yield return eaBemerkungen;
                    }
                }
            }
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Null-conditional calls cover a view model whose Model was never set, so InitUIStateRules
        /// never ran. The birthday handler is detached here, mirroring OnModelLoaded.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // dispose stuff...
            stateEnabled?.Dispose();
            uiActivityNew?.Dispose();
            uiActivityRemove?.Dispose();
            uiActivityDetail?.Dispose();
            uiVisibilityActivityDetail?.Dispose();
            stateZips?.Dispose();
            stateCities?.Dispose();
            eaBemerkungen?.Dispose();

            if (Model != null)
            {
                DocumentModel.ApplyToDocument(Model, d =>
                {
                    d.GeburtstagChanged -= GeburtstagChanged;
                });
            }

            base.Dispose(disposing);
        }

        #endregion

        #region IModelContainer

        /// <summary>
        /// Lists the same three names that OnValidateModelProperty validates against the model.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Schulentlassung":
                    case "Ausbildungen":
                    case "DocumentId":
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Assigning the same instance does nothing. Otherwise the order matters: LoadModelData
        /// must create Ausbildungen before OnModelLoaded subscribes to it and starts the state
        /// values.
        /// </summary>
        public AusbildungModel Model
        {
            get { return model; }
            set
            {
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange("Model");
                    IsChanged = true;
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }

        IModel IModelContainer.Model
        {
            get { return Model; }
            // Casting throws InvalidCastException when a different IModel type is assigned.
            set { Model = (AusbildungModel)value; }
        }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Always empty, with a new array on each read, because this view model has no children.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels => new IModelContainer[0];

        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Yields only the Ausbildungen collection.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                yield return Ausbildungen;
            }
        }

        private void LoadModelData()
        {
            if (Model != null)
            {
                // The collection wraps the model's list named "Ausbildungen"; a new wrapper
                // replaces the old one on each load.
                Ausbildungen = new ViewModelItemCollection<AusbildungViewItem, AusbildungItem, List<AusbildungItem>>(Model, "Ausbildungen");
                Ausbildungen.VMICollectionChanged += Ausbildungen_VMICollectionChanged;
            }
        }

        /// <summary>
        /// Reads and writes go through Model.Lock. It returns null without a model, and the setter
        /// does nothing without a model or when the value is unchanged.
        /// </summary>
        public YearMonth? Schulentlassung
        {
            get
            {
                if (Model == null)
                {
                    return null;
                }

                lock (Model.Lock)
                {
                    return Model.Schulentlassung;
                }
            }
            set
            {
                if (Model != null && !Equals(Model.Schulentlassung, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Schulentlassung = value;
                    }

                    NotifyOfPropertyChange("Schulentlassung");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Replacing the collection marks the view model changed and notifies bindings.
        /// </summary>
        public ViewModelItemCollection<AusbildungViewItem, AusbildungItem, List<AusbildungItem>> Ausbildungen
        {
            get { return _Ausbildungen; }
            private set
            {
                _Ausbildungen = value;
                IsChanged = true;
                NotifyOfPropertyChange("Ausbildungen");
            }
        }

        /// <summary>
        /// Old items are detached before new ones are attached. If the same item appears in both
        /// lists, it therefore ends up linked to Model.
        /// </summary>
        private void Ausbildungen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            Ausbildungen_DetachModel(e.OldItems);
            Ausbildungen_AttachModel(e.NewItems);

            // Structural changes and edits to model-backed item properties mark the view model
            // dirty. The collection is then passed to OnCollectionChanged, which checks for Staat.
            if (AusbildungViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("Ausbildungen", e.ModifiedItemPropertyName);
                return;
            }

            // Error-state changes of items are forwarded under the same name without marking
            // anything changed.
            if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
            {
                NotifyOfPropertyChange(e.ModifiedItemPropertyName);
            }
        }

        private void Ausbildungen_AttachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (AusbildungViewItem item in items)
                {
                    item.ModelItem.ParentModel = Model;
                }
            }
        }

        private void Ausbildungen_DetachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (AusbildungViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }

        /// <summary>
        /// Same locking and no-op rules as Schulentlassung.
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (Model == null)
                {
                    return null;
                }

                lock (Model.Lock)
                {
                    return Model.DocumentId;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.DocumentId, value))
                {
                    lock (Model.Lock)
                    {
                        Model.DocumentId = value;
                    }

                    NotifyOfPropertyChange("DocumentId");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Only the three model properties are validated. Any other name, or a missing Model,
        /// yields null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;

            if (Model != null)
            {
                switch (propertyName)
                {
                    case "Schulentlassung":
                    case "Ausbildungen":
                    case "DocumentId":
                        result = Validator.ValidateProperty<AusbildungModel>(Model, propertyName);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Validates the whole AusbildungModel, not just single properties.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject<AusbildungModel>(Model);
        }

        #endregion

        #endregion
    }
}
