/*
 * Presents a list of sibling persons stored in a GeschwisterModel. Assigning Model builds the
 * WeiterePersonen collection around the model's list and subscribes to its change event.
 * OnModelLoaded then builds the UI state rules and starts background loads of postal code and city
 * lookups; the editing controls stay disabled until both loads have finished and Entfaellt is not
 * true. Changes to items flow through WeiterePersonen_VMMCollectionChanged into
 * OnCollectionChanged, which keeps Entfaellt consistent and asks a parent
 * IMADErgaenzendeAngabenCollector to re-read AutomatischeMADErgaenzendeAngaben. Collection edits
 * happen under Lock, and model fields are read and written under Model.Lock.
 */
using Caliburn.Micro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Else.ViewModel.Framework;
using Else.Base.Model;
using Else.Model.Models;
using Else.ViewModel.Interfaces;
using Else.Base.Utils;
using Else.WpfBase.Authorization;
using Else.Base.MasterData;
using Else.Model.MasterData;
using Else.WpfBase.Utils;
using System.Windows.Threading;
using Else.Base.MessageBoxHandler;
using Else.ViewModel.Items;
using b = Else.Base.Validation;
using Else.ResourceLib;
using Else.Base.Validation;
namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Each new item gets IstGeschwister set, and each item in the list has its parent links
    /// pointed back at this view model and its model.
    /// </summary>
    public class GeschwisterViewModel : ValidatableScreen, IGeschwister, IModelContainer, IMADErgaenzendeAngabenProvider
    {
        #region Local fields

        //UI-States
        private StateRule stateEnabled;
        /// <summary>
        /// UI state values built in InitUIStateRules, each bound to a UIStateKeys key and one
        /// UIStateFlag.
        /// </summary>
        private UIStateValue uiEnabledNew;
        private UIStateValue uiEnabledRemove;
        private UIStateValue uiEnabledDetail;
        private UIStateValue uiVisibilityDetail;
        /// <summary>
        /// Each of these turns true once its background lookup load has finished; both feed
        /// stateEnabled.
        /// </summary>
        private StateValue stateZips;
        private StateValue stateCities;

        //The selected item of a collection
        private WeiterePersonViewModel selectedItem;

        /// <summary>
        /// Cache for the master data service, filled on first access through MD.
        /// </summary>
        private IModelMasterData md;

        /// <summary>
        /// Lookup tree of postal codes, assigned from the continuation of LoadZipsAsync; lockZips
        /// guards reads and writes.
        /// </summary>
        private StringTrie zips;
        private object lockZips = new object();

        /// <summary>
        /// Lookup tree of city names, guarded by lockCities in the same way as zips.
        /// </summary>
        private StringTrie cities;
        private object lockCities = new object();

        #endregion

        #region Constructors

        public GeschwisterViewModel() : base()
        {
            // Runs before any model exists, and the dependency between Entfaellt and
            // WeiterePersonen is registered once here rather than per model.
            InitializeViewModel();
            AddPropertyDependency(() => Entfaellt, () => WeiterePersonen, false);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Called with propertyName "WeiterePersonen" and the item property that changed, or with a
        /// null item property name for adds, removes and resets. Decides whether the automatic
        /// supplementary entries must be rebuilt.
        /// </summary>
        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);

            bool updateAutomatischeMADEA = false;

            if (propertyName.Equals(CSUtils.PN(() => WeiterePersonen)))
            {
                // A non-empty list means the flag for "not applicable" should read as unchecked,
                // so an unset flag becomes false; an explicit true is left alone.
                if (WeiterePersonen.Count > 0)
                {
                    //Falls eine weitere Person hinzugefügt wird, setze das Flag auf "not checked"
                    if (!Entfaellt.HasValue)
                    {
                        Entfaellt = false;
                    }
                }

                // Raised every time, even if Entfaellt did not change, so bindings re-read it
                // after any list change.
                NotifyOfPropertyChange(() => Entfaellt);

                //Falls die Liste der Staatsangehoerigkeiten geändert wird:
                if ((itemPropertyName == null) || (itemPropertyName.Equals(CSUtils.TPN<WeiterePersonViewModel, object>(x => x.Staatsangehoerigkeiten))))
                {
                    // A null item property name means a structural change, which can shift the
                    // per-person letter suffixes and the set of remarks.
                    updateAutomatischeMADEA = true;
                }
            }

            //Falls der Name oder Rufname geändert wird:
            if (   (itemPropertyName != null) 
                && (   (itemPropertyName.Equals(CSUtils.TPN<WeiterePersonViewModel, object>(x => x.Name)))
                    || (itemPropertyName.Equals(CSUtils.TPN<WeiterePersonViewModel, object>(x => x.Rufname)))  )  )
            {
                // Name and Rufname changes also trigger a rebuild, and this check does not look at
                // propertyName.
                updateAutomatischeMADEA = true;
            }

            if (updateAutomatischeMADEA)
            {
                // Notifies the nearest parent that implements IMADErgaenzendeAngabenCollector,
                // which then re-reads the automatic entries.
                ViewModelUtils.ApplyToParent<IMADErgaenzendeAngabenCollector>(this, (eac, userData) =>
                {
                    eac.AutomatischeMADErgaenzendeAngabenChanged();
                    return true;
                }, null);
            }
        }

        /// <summary>
        /// Reached from the Model setter after LoadModelData, so WeiterePersonen already exists.
        /// The state rules are rebuilt and both lookups are reloaded each time a new non-null model
        /// is assigned.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();

            if (Model != null)
            {
                InitUIStateRules();
                LoadZipsAsync();
                LoadCitiesAsync();
            }
        }

        #endregion

        #region UI-States

        private void InitUIStateRules()
        {
            // Both start false, so every editing control stays disabled until both lookups have
            // arrived.
            stateZips = new StateValue { Value = false };
            stateCities = new StateValue { Value = false };

            // Example: Entfaellt null (treated as false), zips loaded, cities still loading gives
            // false; once cities load it becomes true, and setting Entfaellt to true turns it
            // false again.
            stateEnabled = new StateRule
            {
                Rule = () => (!Entfaellt.GetValueOrDefault(false) && (stateZips.Value) && stateCities.Value)
            };

            // Entfaellt and the two load flags are registered as the inputs of the rule.
            stateEnabled.AddObservedProperty(this, () => Entfaellt);
            stateEnabled.AddStateValue(stateZips);
            stateEnabled.AddStateValue(stateCities);

            uiEnabledNew = new UIStateValue(UIStateKeys.MorePersonsNew, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value
            };
            uiEnabledNew.AddStateValue(stateEnabled);

            // Remove and detail additionally need a selected person, so SelectedItem is observed
            // as well.
            uiEnabledRemove = new UIStateValue(UIStateKeys.MorePersonsRemove, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && (SelectedItem != null)
            };
            uiEnabledRemove.AddStateValue(stateEnabled);
            uiEnabledRemove.AddObservedProperty(this, () => SelectedItem);

            uiEnabledDetail = new UIStateValue(UIStateKeys.MorePersonsDetail, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && (SelectedItem != null)
            };
            uiEnabledDetail.AddStateValue(stateEnabled);
            uiEnabledDetail.AddObservedProperty(this, () => SelectedItem);

            // Visibility depends only on Entfaellt and not on loading, so the list can be shown
            // while it is still disabled.
            uiVisibilityDetail = new UIStateValue(UIStateKeys.MorePersons, UIStateFlag.Visible)
            {
                Rule = () => !Entfaellt.GetValueOrDefault(false)
            };
            uiVisibilityDetail.AddObservedProperty(this, () => Entfaellt);
        }

        #endregion

        #region ItemsControl

        public WeiterePersonViewModel SelectedItem
        {
            get { return this.selectedItem; }

            set
            {
                // Compares references, so assigning the same item again raises no notification.
                if (!ReferenceEquals(this.selectedItem, value))
                {
                    this.selectedItem = value;
                    NotifyOfPropertyChange(() => SelectedItem);
                }
            }
        }

        public void NewPerson()
        {
            // The parent links are set before the add. The collection event sets them again
            // through WeiterePersonen_AttachModel.
            var item = new WeiterePersonViewModel() { Model = new WeiterePersonModel() { IstGeschwister = true } };
            item.Model.ParentModel = this.Model;
            item.ParentViewModel = this;

            // Lock comes from the base class and serialises changes to the collection.
            lock (Lock)
            {
                WeiterePersonen.Add(item);
            }

            //Der Trick wird hier angewendet, dass man remote aufs SelectedItem schreibt, da
            //andernfalls der zugehörige View nie von CaliBurn aufgelöst wird. 
            WpfUtils.InvokeDelayed((t, i) => SelectedItem = i, this, item, DispatcherPriority.ApplicationIdle);
        }

        public async void RemovePerson()
        {
            // The selection is captured before the dialog is awaited, so a selection change while
            // the dialog is open does not change which item gets removed.
            var selItem = SelectedItem;

            if (selItem != null)
            {
                //Wenn die zu löschende Weitere Person nicht leer ist, dann frage nach Sicherheit
                var c = new EmptyCheckContext();
                // CheckEmpty returns false when the person holds data, and only then is the user
                // asked. An empty person is removed at once.
                if (!selItem.Model.CheckEmpty(c))
                {
                    if (await (IoC.Get<IMessageBoxHandler>().AskYesNo(null, Else.ResourceLib.Properties.Resources.const_selektiertes_Geschwister_entfernen)) == MBResult.No)
                    {
                        return;
                    }
                }

                lock (Lock)
                {
                    WeiterePersonen.Remove(selItem);
                }
            }
        }

        /// <summary>
        /// Acts only when the list is non-empty and Entfaellt is true. Answering No resets
        /// Entfaellt to false and keeps the persons; Yes clears the list. With Entfaellt false or
        /// null nothing happens.
        /// </summary>
        public async void RemoveAll()
        {
            if ((WeiterePersonen != null) && (WeiterePersonen.Count > 0))
            {
                if (Entfaellt.GetValueOrDefault(false))
                {
                    if (await (IoC.Get<IMessageBoxHandler>().AskYesNo(null, Else.ResourceLib.Properties.Resources.const_alle_Geschwister_entfernen)) == MBResult.No)
                    {
                        Entfaellt = false;
                        return;
                    }

                    lock (Lock)
                    {
                        WeiterePersonen.Clear();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Read only property to access the master data interface
        /// </summary>
        private IModelMasterData MD
        {
            // Resolves the service from the IoC container on first use and returns the cached
            // instance afterwards.
            get
            {
                if (md == null)
                {
                    md = IoC.Get<IModelMasterData>();
                }
                return md;
            }
        }

        #region Wohnort

        public IEnumerable<MDLocalizedText> FederalStates
        {
            // Reads the federal state list for Germany straight from master data on each access.
            get { return MD.FederalStatesDEU; }
        }

        public StringTrie Zips
        {
            get
            {
                // The lock only guards the field. The change notification in the setter is raised
                // while the lock is held.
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

        async private void LoadZipsAsync()
        {
            // Reading MD.Zips runs on a pool thread. The await resumes on the captured context,
            // which then assigns Zips and sets stateZips, which can enable the controls.
            var t1 = new System.Threading.Tasks.Task<StringTrie>(() => MD.Zips);
            t1.Start();
            Zips = await t1;
            stateZips.Value = true;
        }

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

        async private void LoadCitiesAsync()
        {
            // Same sequence as LoadZipsAsync, for city names and stateCities.
            var t1 = new System.Threading.Tasks.Task<StringTrie>(() => MD.Cities);
            t1.Start();
            Cities = await t1;
            stateCities.Value = true;
        }

        #endregion

        /// <summary>
        /// Built lazily on each enumeration. For every nationality with a non-empty Bemerkung, it
        /// sets Nummer to DocumentId and a suffix letter from the person's position on the object
        /// from EABemerkung, then yields it.
        /// </summary>
        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeMADErgaenzendeAngaben
        {
            get
            {
                int index = 0;

                foreach(var vm in WeiterePersonen)
                {
                    foreach(var na in vm.Staatsangehoerigkeiten)
                    {
                        if (!string.IsNullOrEmpty(na.Bemerkung))
                        {
                            var e = na.EABemerkung;
                            e.Nummer = this.DocumentId;
                            // The index counts persons, not entries: person 0 gets "a", 1 "b", 2
                            // "c", and the fourth and later persons get "". Example: if the first
                            // person has no remarks and the second has one, that entry gets "b".
                            e.Suffix = (index < 3) ? (((char)('a' + index)).ToString()) : "";
                            yield return e;
                        }
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Tests if a given property name is a property of the model.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static bool IsModelProperty(string propertyName)
        {
            // Only the three model-backed names return true; null, empty and any other name return
            // false.
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Entfaellt" :
                        return true;
                    case "WeiterePersonen" :
                        return true;
                    case "DocumentId" :
                        return true;
                }
            }
            return false;
        }


	    #region Model und IModelContainer

        public GeschwisterModel Model
        {
            get
            {
                return this.model;
            }
            // Order matters: store, notify, mark changed, LoadModelData builds the collection,
            // then OnModelLoaded uses it. Assigning null skips both loads, so the previous
            // WeiterePersonen stays in place.
            set
            {
                if (!ReferenceEquals(this.model, value))
                {
                    this.model = value;
                    NotifyOfPropertyChange("Model");
                    IsChanged = true;
                    LoadModelData();      // Load own model here
                    OnModelLoaded();      // Raise a virtual method (after the model is loaded)
                }
            }
        }

        private GeschwisterModel model = null;

        Else.Base.Model.IModel IModelContainer.Model
        {
            get
            {
                return this.Model;
            }
            set
            {

                // Passing an IModel of another type throws an InvalidCastException at the cast;
                // null passes through.
                this.Model = (GeschwisterModel)value;

            }
        }

        public IModelContainer ParentViewModel { get; set; }
        /// <summary>
        /// Has no child containers; each call returns a new empty array.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                return new IModelContainer[] { };
            }
        }

        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Yields the WeiterePersonen collection only, which is null until a model has been
        /// assigned.
        /// </summary>
        public IEnumerable<System.Collections.IList> Collections
        {
            get
            {
                yield return WeiterePersonen;
            }
        }
        #region Initialization
        /// <summary>
        /// Initialize the viewmodel, e.g. set some enums (SelectionLists)
        /// </summary>
        void InitializeViewModel()
        {
        }

        /// <summary>
        /// Creates a fresh collection wrapper bound to the model's "WeiterePersonen" list, and the
        /// private setter marks the view model as changed.
        /// </summary>
        void LoadModelData()
        {
            if (Model != null)
            {
                WeiterePersonen = new ViewModelModelCollection<WeiterePersonViewModel, WeiterePersonModel, List<WeiterePersonModel>>(this, Model, "WeiterePersonen");
                    WeiterePersonen.VMMCollectionChanged += WeiterePersonen_VMMCollectionChanged;
                
            }

        }


        #endregion // initialization

        #region Read write properties
        /// <summary>
        /// Returns null when no model is set. The setter does nothing without a model or when the
        /// value is unchanged, and it notifies outside the model lock.
        /// </summary>
        public System.Nullable<bool> Entfaellt
        {
            get
            {
                if (Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return Model.Entfaellt;
                    }
                }
                else
                {
                    return default(System.Nullable<bool>);
                }
            }

            set
            {
                if ((Model != null) && (!Equals(Model.Entfaellt, value)))
                {
                    lock (this.Model.Lock)
                    {
                        Model.Entfaellt = value;
                    }
                    NotifyOfPropertyChange("Entfaellt");
                    IsChanged = true;
                }
            }
        }

        private ViewModelModelCollection<WeiterePersonViewModel, WeiterePersonModel, List<WeiterePersonModel>> _WeiterePersonen;

        public ViewModelModelCollection<WeiterePersonViewModel, WeiterePersonModel, List<WeiterePersonModel>> WeiterePersonen
        {
            get
            {

                return _WeiterePersonen;
            }

            private set
            {
                _WeiterePersonen = value;
                IsChanged = true;
                NotifyOfPropertyChange("WeiterePersonen");
            }
        }
        /// <summary>
        /// Old models are detached before new ones are attached, so an item that appears in both
        /// lists ends up attached.
        /// </summary>
        private void WeiterePersonen_VMMCollectionChanged(object sender, NotifyVMMCollectionChangedEventArgs e)
        {
            WeiterePersonen_DetachModel(e.OldModels);
            WeiterePersonen_AttachModel(e.NewModels);

            // Structural actions, or modifications of a property that
            // WeiterePersonViewModel.IsModelProperty accepts, mark the data as changed and go
            // through OnCollectionChanged.
            if (WeiterePersonViewModel.IsModelProperty(e.ModifiedModelPropertyName) || (e.Action != NotifyVMMCollectionChangedAction.ModelModified))
            {
                IsChanged = true;
                // Only set value of the complete collection, as notification of single items
                // in the collection will throw new exceptions.
                // The single items should not be bound directly via xaml.
                OnCollectionChanged("WeiterePersonen", e.ModifiedModelPropertyName);
            }
            else
            {
                // Other item changes are ignored unless they concern validation errors, which are
                // re-raised under the same name on this view model.
                if (
                       "HasErrors".Equals(e.ModifiedModelPropertyName)
                    || "AllErrors".Equals(e.ModifiedModelPropertyName)
                    || "AllErrorsSorted".Equals(e.ModifiedModelPropertyName)
                   )
                {
                    NotifyOfPropertyChange(e.ModifiedModelPropertyName);
                }

            }
        }
        void WeiterePersonen_AttachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                // The foreach casts each element, so an element of another type throws an
                // InvalidCastException.
                foreach (WeiterePersonViewModel item in items)
                {
                    item.Model.ParentModel = this.Model;
                    item.ParentViewModel = this;
                }
            }
        }
        void WeiterePersonen_DetachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (WeiterePersonViewModel item in items)
                {
                    // Clears both links so a removed person no longer points at this list.
                    item.Model.ParentModel = null;
                    item.ParentViewModel = null;
                }
            }
        }

        /// <summary>
        /// Read under the model lock and null without a model. It is also copied into Nummer of
        /// each automatic entry.
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return Model.DocumentId;
                    }
                }
                else
                {
                    return null;
                }
            }

            set
            {
                // string.Equals compares ordinally, so a change of case counts as a change.
                if ((Model != null) && (!string.Equals(Model.DocumentId, value)))
                {
                    lock (this.Model.Lock)
                    {
                        Model.DocumentId = value;
                    }
                    NotifyOfPropertyChange("DocumentId");
                    IsChanged = true;
                }
            }
        }




        #endregion

        #region Validation

        /// <summary>
        /// Only the three model-backed names are validated, each against the model via Validator;
        /// any other name yields null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult ret = null;
            if (Model != null)
            {
                switch (propertyName)
                {
                    case "Entfaellt":
                        ret = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "WeiterePersonen":
                        ret = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DocumentId":
                        ret = Validator.ValidateProperty(Model, propertyName);
                        break;
                }
            }
            return ret;
        }

        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(Model);
        }
        #endregion // Validation
        #endregion //Model und IModelContainer
    }
}
