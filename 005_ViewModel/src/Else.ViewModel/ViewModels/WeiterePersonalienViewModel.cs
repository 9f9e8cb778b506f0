/*
 * Edits the list of additional persons for one document, together with a nullable "Entfaellt" flag
 * and a document id, all held in a WeiterePersonalienModel. Setting Model rebuilds the
 * WeiterePersonen collection wrapper and then calls OnModelLoaded, which builds the UI state rules
 * and starts loading zip and city master data asynchronously. Collection events arrive in
 * WeiterePersonen_VMMCollectionChanged, which re-parents added and removed persons, marks the view
 * model changed and forwards to OnCollectionChanged, which may ask a parent
 * IErgaenzendeAngabenCollector to refresh. The commands NewPerson, RemovePerson and Obsolete
 * change the collection under Lock, while model values are read and written under Model.Lock.
 */
using System;
using System.Collections.Generic;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using CM = Caliburn.Micro;
using RES = Else.ResourceLib.Properties.Resources;
using static Else.Base.Utils.CSUtils;
using System.Windows.Threading;
using Caliburn.Micro;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Class WeiterePersonalienViewModel - In der ElsterWebshell: "Fo.I 3 - Weitere Personalien"
    /// </summary>
    public class WeiterePersonalienViewModel : ValidatableScreen, IWeiterePersonalien, IModelContainer, IErgaenzendeAngabenProvider
    {
        #region Private Members

        /// <summary>
        /// Source of the context-specific keys returned by the UIStateKey properties; every state
        /// value below is registered under one of these keys.
        /// </summary>
        private UIStateContext uiStateContext = new UIStateContext();
        /// <summary>
        /// Zips and Cities each have their own lock object, so reading or replacing one trie does
        /// not wait on the other or on Lock.
        /// </summary>
        private object lockZips = new object();
        private object lockCities = new object();

        // StateRules
        private StateRule stateEnabled;
        // UIStateRules
        private UIStateValue uiEnabledNew;
        private UIStateValue uiEnabledRemove;
        private UIStateValue uiEnabledDetail;
        private UIStateValue uiVisibilityDetail;

        // StateValues
        private AsyncUIStateValue<StringTrie> stateZips;
        /// <summary>
        /// Fetch MD.Zips and MD.Cities in the background; stateEnabled reads their Value, so
        /// editing stays disabled until both report true.
        /// </summary>
        private AsyncUIStateValue<StringTrie> stateCities;


        // normale Member
        private WeiterePersonViewModel selectedItem; // SelectedItem
        /// <summary>
        /// Filled on first access of MD from the IoC container and reused afterwards.
        /// </summary>
        private IModelMasterData md;                // angezogene Stammdaten
        private StringTrie zips;                     // angeforderte Stammdaten PLZ
        private StringTrie cities;                   // angeforderte Stammdaten Orte


        #endregion

        #region Ctor

        /// <summary>
        /// Constructor of ViewModel
        /// </summary>
        public WeiterePersonalienViewModel()
        {
            // InitializeViewModel has an empty body; the model-dependent setup runs in
            // OnModelLoaded once Model is assigned.
            InitializeViewModel();

            // Declares a dependency between Entfaellt and the WeiterePersonen collection in the
            // base class.
            AddPropertyDependency<bool?, ViewModelModelCollection<WeiterePersonViewModel, WeiterePersonModel, List<WeiterePersonModel>>>(() => Entfaellt, () => WeiterePersonen);

        }

        #endregion

        #region protected Methods

        // wird aufgerufen, wenn ein NotifyCollectionChanged für Collections auftrehrt (alleinig oder auch für Item-Properties!)
        // wird derzeit nur für die Collection WeiterePersonen verwendet
        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            // The base handling runs first, before Entfaellt is touched or the parent is notified.
            base.OnCollectionChanged(propertyName, itemPropertyName);

            bool raise = false;

            if (propertyName.Equals(PN(() => WeiterePersonen)))
            {
                // Adding persons while Entfaellt is still unset (null) resolves it to false; an
                // explicit true or false is left alone, but Entfaellt is notified on every change
                // of the collection.
                if (WeiterePersonen.Count > 0)
                {
                    if (!this.Entfaellt.HasValue) this.Entfaellt = false;
                }
                NotifyOfPropertyChange(() => Entfaellt);
                // A null item property name stands for a change of the collection itself (add,
                // remove, clear); that, or a change of a person's nationalities, can alter the
                // derived supplementary notes.
                if (itemPropertyName == null || itemPropertyName.Equals(TPN<WeiterePersonViewModel>(x => x.Staatsangehoerigkeiten)))
                {
                    raise = true;
                }
            }

            // Name and Rufname changes are checked for any collection name, not only
            // WeiterePersonen.
            if (itemPropertyName != null)
            {
                if (itemPropertyName.Equals(TPN<WeiterePersonViewModel>(x => x.Name)) ||
                    itemPropertyName.Equals(TPN<WeiterePersonViewModel>(x => x.Rufname)))
                {
                    raise = true;
                }
            }


            // One notification per call, however many conditions matched; the parent then re-reads
            // AutomatischeErgaenzendeAngaben.
            if (raise)
            {
                // auch ein Property von IErgaenzendeAngabenCollector hat sich geaendert
                this.ApplyToParent<IErgaenzendeAngabenCollector>((eac, userData) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; });
            }
        }

        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();

            // With a null model no state values are created or started, so stateZips and
            // stateCities stay as they were.
            if (this.Model != null)
            {
                // Creates fresh rule objects on every model load; this must run before Start,
                // which is called on the newly created values.
                InitUIStateRules();

                this.stateZips.Start();
                this.stateCities.Start();
            }
        }

        private void InitUIStateRules()
        {
            // The loader reads the master data through MD; the result goes through the Zips
            // setter, which raises the change notification.
            stateZips = new AsyncUIStateValue<StringTrie>(UIStateKeyZips, UIStateFlag.Enabled, (ud) => MD.Zips, (data, ud) => this.Zips = data);

            stateCities = new AsyncUIStateValue<StringTrie>(UIStateKeyCities, UIStateFlag.Enabled, (ud) => MD.Cities, (data, ud) => this.Cities = data);

            stateEnabled = new StateRule();
            // Example: Entfaellt null, zips loaded, cities still pending gives false; once cities
            // arrive the rule yields true; Entfaellt true gives false whatever the master data
            // state.
            stateEnabled.Rule = () =>
            {
                return this.Entfaellt != true &&
                       stateZips.Value == true &&
                       stateCities.Value == true;
            };
            // Entfaellt and both async values are registered as inputs, so the rule is tied to
            // each of them.
            stateEnabled.AddObservedProperty(this, () => Entfaellt);
            stateEnabled.AddStateValue(stateZips);
            stateEnabled.AddStateValue(stateCities);

            // Adding a person depends only on the shared enabled state.
            uiEnabledNew = new UIStateValue(UIStateKeyMorePersonsNew, UIStateFlag.Enabled);
            uiEnabledNew.Rule = () => { return stateEnabled.Value; };
            uiEnabledNew.AddStateValue(stateEnabled);

            uiEnabledRemove = new UIStateValue(UIStateKeyMorePersonsRemove, UIStateFlag.Enabled);
            // Remove and Detail additionally need a selection, which is why SelectedItem is
            // registered as an observed property too.
            uiEnabledRemove.Rule = () => { return stateEnabled.Value && this.SelectedItem != null; };
            uiEnabledRemove.AddStateValue(stateEnabled);
            uiEnabledRemove.AddObservedProperty(this, () => this.SelectedItem);

            uiEnabledDetail = new UIStateValue(UIStateKeyMorePersonsDetail, UIStateFlag.Enabled);
            uiEnabledDetail.Rule = () => { return stateEnabled.Value && this.SelectedItem != null; };
            uiEnabledDetail.AddStateValue(stateEnabled);
            uiEnabledDetail.AddObservedProperty(this, () => this.SelectedItem);

            // Visibility depends on Entfaellt alone, so the section stays visible while master
            // data is still loading, only disabled.
            uiVisibilityDetail = new UIStateValue(UIStateKeyMorePersons, UIStateFlag.Visible);
            uiVisibilityDetail.Rule = () => { return this.Entfaellt != true; };
            uiVisibilityDetail.AddObservedProperty(this, () => Entfaellt);

        }

        #endregion

        #region Custom Props and Commands

        public string UIStateKeyZips
        {
            // The key is computed from the context on every get and not cached.
            get { return uiStateContext.GetContextKey(UIStateKeys.Zips); }
        }


        public string UIStateKeyCities
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.Cities); }
        }

        public string UIStateKeyMorePersonsNew
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.MorePersonsNew); }
        }

        public string UIStateKeyMorePersonsRemove
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.MorePersonsRemove); }
        }

        public string UIStateKeyMorePersonsDetail
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.MorePersonsDetail); }
        }

        public string UIStateKeyMorePersons
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.MorePersons); }
        }


        #endregion

        #region own Properties

        public WeiterePersonViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Reference comparison; assigning the same instance again raises no notification.
                if (selectedItem != value)
                {
                    selectedItem = value;
                    NotifyOfPropertyChange(() => SelectedItem);
                }
            }
        }

        #endregion

        #region Commands
        public void NewPerson()
        {
            // Parent links are set before the person enters the collection; the collection-changed
            // handler sets the same links again on add.
            var person = new WeiterePersonViewModel() { Model = new WeiterePersonModel() };
            person.Model.ParentModel = this.Model;
            person.ParentViewModel = this;
            lock (Lock)
            {
                WeiterePersonen.Add(person);
            }
            // delayed da erst sicher die ItemsControls auf die neuen Personen reagieren können
            WpfUtils.InvokeDelayed<WeiterePersonalienViewModel, WeiterePersonViewModel>((t, i) =>
                {
                    // SelectedItem points to the new person only once the dispatcher reaches idle,
                    // not when NewPerson returns.
                    this.SelectedItem = i;
                }, this, person, DispatcherPriority.ApplicationIdle);
        }

        public async void RemovePerson()
        {
            // The selection is captured before any dialog, so the person removed is the one
            // selected when the command started, even if the selection changes meanwhile.
            WeiterePersonViewModel delItem = this.SelectedItem;
            if (delItem != null)
            {
                EmptyCheckContext c = new EmptyCheckContext();
                // A person with no entered data is removed without asking; only a non-empty one
                // triggers the confirmation.
                if (delItem.Model.CheckEmpty(c) == false)
                {
                    // Only an explicit No cancels; any other result goes on to remove the person.
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, RES.const_selektierte_Person_entfernen) == MBResult.No) return;
                }

                lock (Lock)
                {
                    this.WeiterePersonen.Remove(delItem);
                }
            }
        }

        public async void Obsolete()
        {
            // With no persons there is nothing to discard, and Entfaellt is kept as set.
            if (this.WeiterePersonen != null && this.WeiterePersonen.Count > 0)
            {
                // Runs when Entfaellt is true while persons exist; declining the dialog resets
                // Entfaellt to false and keeps the list.
                if (this.Entfaellt == true)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, RES.const_alle_Personen_entfernen) == MBResult.No)
                    {
                        this.Entfaellt = false;
                        return;
                    }

                    lock (Lock)
                    {
                        // Clearing goes through the collection wrapper, whose change event
                        // detaches the removed persons.
                        this.WeiterePersonen.Clear();
                    }
                }
            }
        }
        #endregion

        #region own public Properties
        private IModelMasterData MD
        {
            get
            {
                // Not synchronized; two first calls at the same moment could both resolve the
                // service from IoC.
                if (md == null)
                {
                    md = IoC.Get<IModelMasterData>();
                }
                return md;
            }
        }

        #region Enumerationen


        /// <summary>
        /// Enumeration States (Bundesländer)
        /// 
        /// </summary>
        public IEnumerable<MDState> States
        {
            get { return MD.States; }
        }

        #endregion

        /// <summary>
        /// property Zips (Postleitzahlen)
        /// </summary>
        public StringTrie Zips
        {
            get { lock (lockZips) return zips; }
            set
            {
                lock (lockZips)
                {
                    zips = value;
                    // The notification is raised while lockZips is still held.
                    NotifyOfPropertyChange(() => Zips);
                }
            }
        }

        /// <summary>
        /// property Cities (Orte)
        /// </summary>
        public StringTrie Cities
        {
            get { lock (lockCities) return cities; }
            set
            {
                lock (lockCities)
                {
                    cities = value;
                    // The notification is raised while lockCities is still held.
                    NotifyOfPropertyChange(() => Cities);
                }
            }
        }

        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
        {
            get
            {
                // Deferred iterator: each enumeration walks the current persons and nationalities
                // again. Example: two persons, one with two nationalities of which one has a
                // Bemerkung, yields one entry.
                foreach (var person in WeiterePersonen)
                {
                    foreach (var nat in person.Staatsangehoerigkeiten)
                    {
                        if (string.IsNullOrEmpty(nat.Bemerkung) == false)
                        {
                            var ea = nat.EABemerkung;
                            // The entry from EABemerkung gets the current DocumentId as its number
                            // each time it is yielded.
                            ea.Nummer = DocumentId;
                            yield return ea;
                        }
                    }
                }
            }
        }

        #endregion


        #region IModelContainer

        /// <summary>
        /// prüft ob der angegebene Propertyname zum Model gehört und eine PropertyDependency hat.
        /// PropertyDependencies für VM-Properties und SubModels werden dabei nicht geprüft.
        /// Wird von OnValidateProperty verwendet.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static bool IsModelProperty(string propertyName)
        {
            // Null or empty names return false; the match is exact and case-sensitive against the
            // three model property names.
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Entfaellt":
                        return true;
                    case "WeiterePersonen":
                        return true;
                    case "DocumentId":
                        return true;
                }
            }
            return false;
        }

        // ViewModel for WeiterePersonalienModel-Objects
        public WeiterePersonalienModel Model
        {
            get { return model; }
            set
            {
                // Only a different reference triggers the reload. The order matters: LoadModelData
                // builds the collection wrapper that OnModelLoaded's rules rely on; assigning null
                // runs both, and both then skip their work.
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange("Model");
                    this.IsChanged = true;
                    this.LoadModelData();
                    this.OnModelLoaded();
                }
            }
        }
        IModel IModelContainer.Model
        {
            get
            {
                return this.Model;
            }
            set
            {
                // The cast throws InvalidCastException for any other IModel type.
                Model = (WeiterePersonalienModel)value;
            }
        }

        public IModelContainer ParentViewModel { get; set; }

        public IEnumerable<IModelContainer> SubViewModels
        {
            // Returns a new empty array on each get; this container has no sub view models.
            get { return new IModelContainer[] { }; }
        }

        public int CollectionModifiedCount
        {
            get;
            set;
        }

        public IEnumerable<System.Collections.IList> Collections
        {
            get
            {
                // WeiterePersonen is the only collection exposed.
                yield return WeiterePersonen;
            }
        }

        #endregion

        #region Methods

        private WeiterePersonalienModel model;

        private void InitializeViewModel()
        {
        }
        private void LoadModelData()
        {
            if (this.Model != null)
            {
                // The wrapper is bound to the model's "WeiterePersonen" property by name; its
                // events are the only route by which person changes reach this view model.
                WeiterePersonen = new ViewModelModelCollection<WeiterePersonViewModel, WeiterePersonModel, List<WeiterePersonModel>>(this, this.Model, "WeiterePersonen");
                WeiterePersonen.VMMCollectionChanged += WeiterePersonen_VMMCollectionChanged;
            }
        }

        #endregion


        #region Properties
        /// <summary>
        /// property Entfaellt (Entfällt)
        /// </summary>
        public bool? Entfaellt
        {
            get
            {
                // Without a model Entfaellt reads as null; with one the value is read under the
                // model's lock.
                if (this.Model == null) return null;
                lock (this.Model.Lock)
                {
                    return this.Model.Entfaellt;
                }
            }

            set
            {
                // Object.Equals compares the nullable values, so setting an equal value raises no
                // notification and does not mark changes.
                if (this.Model != null && !Object.Equals(this.Model.Entfaellt, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.Entfaellt = value;
                    }
                    NotifyOfPropertyChange(() => Entfaellt);
                    this.IsChanged = true;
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
            // Assigning the wrapper marks the view model changed, including on the initial load
            // from LoadModelData.
            private set
            {
                _WeiterePersonen = value;
                this.IsChanged = true;
                this.NotifyOfPropertyChange("WeiterePersonen");
            }
        }

        private void WeiterePersonen_VMMCollectionChanged(object sender, NotifyVMMCollectionChangedEventArgs e)
        {
            // Detach runs before attach, so on a replace the old persons lose their parents before
            // the new ones receive them.
            WeiterePersonen_DetachModel(e.OldModels);
            WeiterePersonen_AttachModel(e.NewModels);

            // Add or remove (any action other than ModelModified) or a change of a person's model
            // property counts as a real data change. Example: Add marks changes and calls
            // OnCollectionChanged with the event's modified property name.
            if (WeiterePersonViewModel.IsModelProperty(e.ModifiedModelPropertyName) || e.Action != NotifyVMMCollectionChangedAction.ModelModified)
            {
                // IsModelProperty trifft zu: 
                // ist eine ModelProperty die das Changed erzwingt und die VM muss im VMM-Cache 
                // ein Update geholt bekommen 
                //  --> Changed auch für die Collection notifizieren
                // Sonst bei Add oder Remove von Objecten auch dieses an der VM-collection notifizieren 
                // dies setzt implizit OnPropertyChange("") des Models!
                this.IsChanged = true;
                this.OnCollectionChanged("WeiterePersonen", e.ModifiedModelPropertyName);
                return;
            }

            // sonst andere Dinge...
            if ("HasErrors".Equals(e.ModifiedModelPropertyName) || "AllErrors".Equals(e.ModifiedModelPropertyName) || "AllErrorsSorted".Equals(e.ModifiedModelPropertyName))
            {
                NotifyOfPropertyChange(e.ModifiedModelPropertyName);
            }
        }

        private void WeiterePersonen_AttachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                // Each item is cast to WeiterePersonViewModel; any other element type throws
                // InvalidCastException.
                foreach (WeiterePersonViewModel item in items)
                {
                    item.Model.ParentModel = this.Model;
                    item.ParentViewModel = this;
                }
            }
        }

        private void WeiterePersonen_DetachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (WeiterePersonViewModel item in items)
                {
                    // Clearing both links leaves a removed person with no path back to this model
                    // or view model.
                    item.Model.ParentModel = null;
                    item.ParentViewModel = null;
                }
            }
        }


        /// <summary>
        /// property DocumentId (Vorgangsnummer)
        /// </summary>
        public string DocumentId
        {
            get
            {
                // Without a model DocumentId reads as null; with one it is read under the model's
                // lock.
                if (this.Model == null) return null;
                lock (this.Model.Lock)
                {
                    return this.Model.DocumentId;
                }
            }

            set
            {
                // String.Equals compares ordinally; an unchanged id raises no notification.
                if (this.Model != null && !String.Equals(this.Model.DocumentId, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.DocumentId = value;
                    }
                    NotifyOfPropertyChange(() => DocumentId);
                    this.IsChanged = true;
                }
            }
        }

        #endregion

        #region Validatation

        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;
            if (this.Model != null)
            {
                // Only the three model properties are validated; any other name, or a missing
                // model, returns null.
                switch (propertyName)
                {
                    case "Entfaellt":
                        // The property name passed to the validator comes from PN, so it matches
                        // the model property name.
                        result = Validator.ValidateProperty(this.Model, PN(() => Entfaellt));
                        break;
                    case "WeiterePersonen":
                        result = Validator.ValidateProperty(this.Model, PN(() => WeiterePersonen));
                        break;
                    case "DocumentId":
                        result = Validator.ValidateProperty(this.Model, PN(() => DocumentId));
                        break;
                }
            }
            return result;
        }

        protected override ValidationResult OnValidateModel()
        {
            // Validates the whole model object rather than single properties.
            return Validator.ValidateObject(this.Model);
        }

        #endregion


    }
}
