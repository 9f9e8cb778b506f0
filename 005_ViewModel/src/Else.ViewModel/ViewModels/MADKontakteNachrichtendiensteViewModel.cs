/*
 * Exposes a MADKontakteNachrichtendiensteModel to the view: its contact list plus its nullable
 * Kontakte, Gespraech and DocumentId values. Each scalar read and write passes through Model.Lock
 * and raises a change notification. Assigning Model drives everything. It marks the view model
 * changed, wraps the model's list in a new ViewModelItemCollection wired to
 * NachrichtendienstKontakte_VMICollectionChanged, and then builds the UI state rules that gate the
 * new, remove and detail actions and the visibility of the contacts area. NewContact,
 * RemoveContact and NoContacts change the collection under Lock, and collection events re-parent
 * items before reaching OnCollectionChanged. Validation for the four model property names is
 * handed to Validator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Threading;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using Caliburn.Micro;

namespace Else.ViewModel.ViewModels
{
    public class MADKontakteNachrichtendiensteViewModel : ValidatableScreen, IMADKontakteNachrichtendienste
    {
        /// <summary>
        /// Produces the context-specific keys returned by the UIStateKey properties, which the
        /// state values in InitUIStateRules are constructed with.
        /// </summary>
        UIStateContext uiStateContext = new UIStateContext();

        /// <summary>
        /// These stay null until a non-null Model is assigned; InitUIStateRules then creates a
        /// fresh set on every such assignment.
        /// </summary>
        StateRule stateContactEnabled = null;
        UIStateValue uiContactNew = null;
        UIStateValue uiContactRemove = null;
        UIStateValue uiContactDetail = null;
        UIStateValue uiContactVisiblityDetail = null;        

        public MADKontakteNachrichtendiensteViewModel()
        {
            InitializeViewModel();

            // Registers Kontakte as dependent on NachrichtendienstKontakte through the base class
            // helper, passing false as the final argument.
            this.AddPropertyDependency<bool?, ViewModelItemCollection<NachrichtendienstKontaktViewItem, NachrichtendienstKontaktItem, List<NachrichtendienstKontaktItem>>>(() => Kontakte, () => NachrichtendienstKontakte, false);

        }

        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);

            // The name is taken from the expression, so only events for the contacts collection
            // get past this check; the collection handler passes exactly
            // "NachrichtendienstKontakte".
            if (propertyName.Equals(CSUtils.PN<ViewModelItemCollection<NachrichtendienstKontaktViewItem, NachrichtendienstKontaktItem, List<NachrichtendienstKontaktItem>>>(() => NachrichtendienstKontakte)))
            {
                // A first contact turns an unanswered Kontakte into true; an explicit false is
                // kept. Example: Kontakte null, one contact added, Count 1, Kontakte becomes true.
                if (NachrichtendienstKontakte.Count > 0)
                {
                    if (!Kontakte.HasValue)
                        Kontakte = true;
                }
                // Raised even when Kontakte did not change, so bindings to it refresh after every
                // contacts change that reaches here.
                NotifyOfPropertyChange(() => Kontakte);
            }
        }
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();
            // Hier kann auf von der Datenquelle neu geladene Daten reagiert werden.
            // Wichtig: Immer gegen NULL auf das Datenmodell prüfen!
            if (Model != null)
            {
                // The rules read Kontakte, which is null without a model, so they are built only
                // once a model exists.
                InitUIStateRules();
            }
        }

        void InitUIStateRules()
        {
            stateContactEnabled = new StateRule()
            {
                Rule = () =>
                {
                    // An unanswered Kontakte counts as enabled; only an explicit false disables
                    // the contact actions.
                    return Kontakte ?? true;
                }
            };
            stateContactEnabled.AddObservedProperty(this, () => Kontakte);


            uiContactNew = new UIStateValue(UIStateKeyContactNew, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    return stateContactEnabled.Value;
                }
            };
            uiContactNew.AddStateValue(stateContactEnabled);


            uiContactRemove = new UIStateValue(UIStateKeyContactRemove, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    // Removing also needs a selection; SelectedItem is registered below together
                    // with the shared state rule.
                    return stateContactEnabled.Value && SelectedItem != null;
                }
            };
            uiContactRemove.AddStateValue(stateContactEnabled);
            uiContactRemove.AddObservedProperty(this, () => SelectedItem);


            uiContactDetail = new UIStateValue(UIStateKeyContactDetail, UIStateFlag.Enabled)
            {
                Rule = () =>
                {
                    // Uses the same condition as removal: contacts allowed and an item selected.
                    return stateContactEnabled.Value && SelectedItem != null;
                }
            };
            uiContactDetail.AddStateValue(stateContactEnabled);
            uiContactDetail.AddObservedProperty(this, () => SelectedItem);

            uiContactVisiblityDetail = new UIStateValue(UIStateKeyContacts, UIStateFlag.Visible) { 
                Rule = () => 
                {
                    // Null hides the area here while the enable rule treats null as true. Example:
                    // null gives enabled but hidden, true gives visible and enabled, false gives
                    // hidden and disabled.
                    return Kontakte ?? false;
                }
            };
            uiContactVisiblityDetail.AddObservedProperty(this, () => Kontakte);
        }

        /// <summary>
        /// Each key comes from uiStateContext for a UIStateKeys constant and is the key the
        /// matching rule is built with.
        /// </summary>
        public string UIStateKeyContactNew
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.ContactNew);
            }
        }

        public string UIStateKeyContactRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.ContactRemove);
            }
        }

        public string UIStateKeyContactDetail
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.ContactDetail);
            }
        }

        public string UIStateKeyContacts
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.Contacts);
            }
        }

        NachrichtendienstKontaktViewItem selectedItem;
        
        public NachrichtendienstKontaktViewItem SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // Reference comparison; re-assigning the same item raises no notification.
                if (selectedItem != value)
                {
                    selectedItem = value;
                    NotifyOfPropertyChange(() => SelectedItem);
                }
            }
        }

        public void NewContact()
        {
            NachrichtendienstKontaktViewItem newItem = new NachrichtendienstKontaktViewItem();
            // The parent model is set before the item enters the collection; the collection
            // handler sets it again through AttachModel.
            newItem.ModelItem.ParentModel = Model;

            // Lock guards every collection change in this class, and RemoveContact and NoContacts
            // take the same lock.
            lock (Lock)
            {
                NachrichtendienstKontakte.Add(newItem);
            }
            // The selection is posted at ApplicationIdle priority, so it is applied only after the
            // dispatcher has processed higher-priority work queued after the add.
            WpfUtils.InvokeDelayed<MADKontakteNachrichtendiensteViewModel, NachrichtendienstKontaktViewItem>((t, i) =>
            {
                SelectedItem = i;
            }, this, newItem, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// As async void, this returns to its caller at the first await, before the user has
        /// answered the dialog.
        /// </summary>
        public async void RemoveContact()
        {
            // Captured before the dialog, so the item removed is the one selected when the command
            // started, even if the selection changes while the question is open.
            NachrichtendienstKontaktViewItem selItem = SelectedItem;
            if (selItem != null)
            {
                // Empty items are removed without asking; any other item needs a Yes answer.
                if (!selItem.ModelItem.IsEmpty)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_selektierten_Kontakt_entfernen) == MBResult.No)
                    {
                        return;
                    }
                }
                lock (Lock)
                {
                    NachrichtendienstKontakte.Remove(selItem);
                }
            }
        }
        /// <summary>
        /// Acts only when contacts exist and Kontakte is not true. Example: three contacts and
        /// Kontakte set to false; a No answer restores Kontakte to true and keeps the contacts,
        /// while Yes clears all three.
        /// </summary>
        public async void NoContacts()
        {
            // The null check covers calls made before any model has built the collection.
            if (NachrichtendienstKontakte != null && NachrichtendienstKontakte.Count > 0)
            {
                if (!(Kontakte ?? false))
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_Kontakte_entfernen) == MBResult.No)
                    {
                        Kontakte = true;
                        return;
                    }
                    lock (Lock)
                    {
                        NachrichtendienstKontakte.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Names the four properties backed by the model, the same set validated in
        /// OnValidateModelProperty; null or empty gives false.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!String.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "NachrichtendienstKontakte":
                    case "Kontakte":
                    case "Gespraech":
                    case "DocumentId":
                        return (true);
                }
            }
            return (false);
        }

        MADKontakteNachrichtendiensteModel model;
        /// <summary>
        /// Gibt das Datenmodell an ein ViewModel zurück oder entgegen.
        /// </summary>
        public MADKontakteNachrichtendiensteModel Model
        {
            get { return model; }
            // Order matters: LoadModelData builds the collection before OnModelLoaded creates the
            // rules. With null, neither step runs its body, so the previous collection stays in
            // place.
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

        /// <summary>
        /// Erlaubt die Entgegennahme einer allgemeinen "IModel"-Referenz, die in diesem Fall lediglich an
        /// die typisierte Schnittstelle weitergeleitet wird. Dieser Umweg ist notwendig
        /// wegen der Interface-Vererbung, welche benötigt wird um auch von jeder abgeleiteten Klasse aus an das 
        /// Datenmodell gelangen zu können. Andernfalls müssten immer Casts verwendet werden und das
        /// Datenmodell wäre nicht so transparent zugänglich.
        /// </summary>
        IModel IModelContainer.Model
        {
            get { return this.Model; }
            // The cast throws InvalidCastException for any other IModel type; null passes through
            // unchanged.
            set { this.Model = (MADKontakteNachrichtendiensteModel)value; }
        }
        public IModelContainer ParentViewModel { get; set; }

        public IEnumerable<IModelContainer> SubViewModels 
        {
            // No child view models; a new empty array is returned on each read.
            get { return (new IModelContainer[] { }); }
        }

        public int CollectionModifiedCount { get; set; }
        /// <summary>
        /// Yields the single contacts collection, which is null until a model has been loaded.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                yield return NachrichtendienstKontakte;
            }
        }

        /// <summary>
        /// Führt jene Initialisierung durch, die unmittelbar nach dem Konstruktor ausgeführt werden soll.
        /// </summary>
        void InitializeViewModel()
        {
        }

        /// <summary>
        /// Lädt die Daten aus dem Datenmodell in die entsprechenden Eigenschaften des aktuellen
        /// ViewModels.
        /// Wird beim setzen des Models automatisch aufgerufen.
        /// </summary>
        void LoadModelData()
        {
            if (Model != null)
            {
                // A new wrapper is created on each load, bound to the model's list by the property
                // name string.
                NachrichtendienstKontakte = new ViewModelItemCollection<NachrichtendienstKontaktViewItem, NachrichtendienstKontaktItem, List<NachrichtendienstKontaktItem>>(Model, "NachrichtendienstKontakte");
                NachrichtendienstKontakte.VMICollectionChanged += new VMICollectionChangedEventHandler(NachrichtendienstKontakte_VMICollectionChanged);
            }
        }

        ViewModelItemCollection<NachrichtendienstKontaktViewItem, NachrichtendienstKontaktItem, List<NachrichtendienstKontaktItem>> _NachrichtendienstKontakte;

        public ViewModelItemCollection<NachrichtendienstKontaktViewItem, NachrichtendienstKontaktItem, List<NachrichtendienstKontaktItem>> NachrichtendienstKontakte
        {
            get
            {
                return _NachrichtendienstKontakte;
            }
            private set
            {
                _NachrichtendienstKontakte = value;
                // Replacing the collection itself counts as a change.
                IsChanged = true;
                NotifyOfPropertyChange(() => NachrichtendienstKontakte);
            }
        }

        void NachrichtendienstKontakte_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            // Items leaving lose their ParentModel before items entering get the current Model, so
            // an item listed in both ends up attached.
            NachrichtendienstKontakte_DetachModel(e.OldItems);
            NachrichtendienstKontakte_AttachModel(e.NewItems);
            // Structural changes and edits to model-backed item properties mark the view model
            // changed and go through OnCollectionChanged; other item edits do not.
            if (NachrichtendienstKontaktViewItem.IsModelProperty(e.ModifiedItemPropertyName)
                || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("NachrichtendienstKontakte", e.ModifiedItemPropertyName);
            }
            else
            {
                // Error-state changes of an item are re-raised under their own name so error
                // bindings refresh, without marking anything changed.
                if ("HasErrors".Equals(e.ModifiedItemPropertyName)
                    || "AllErrors".Equals(e.ModifiedItemPropertyName)
                    || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        void NachrichtendienstKontakte_AttachModel(IEnumerable items)
        {
            if (items != null)
            {
                // The foreach casts each element, so any other type throws InvalidCastException.
                foreach (NachrichtendienstKontaktViewItem oItem in items)
                {
                    oItem.ModelItem.ParentModel = Model;
                }
            }
        }

        void NachrichtendienstKontakte_DetachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (NachrichtendienstKontaktViewItem oItem in items)
                {
                    oItem.ModelItem.ParentModel = null;
                }
            }
        }

        public bool? Kontakte
        {
            get
            {
                // Returns null without a model; the setter below does nothing in that case or when
                // the value is unchanged.
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return (Model.Kontakte);
                    }
                }
                return (default(bool?));
            }
            set
            {
                // Object.Equals compares the nullable values, so setting null over null raises
                // nothing; the compare runs outside the lock and only the write inside it.
                if (Model != null && !Object.Equals(Model.Kontakte, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Kontakte = value;
                    }
                    NotifyOfPropertyChange("Kontakte");
                    IsChanged = true;
                }
            }
        }

        public bool? Gespraech
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return (Model.Gespraech);
                    }
                }
                return (default(bool?));
            }
            set
            {
                if (Model != null && !Object.Equals(Model.Gespraech, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Gespraech = value;
                    }
                    NotifyOfPropertyChange("Gespraech");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gibt die Kennung des Dokumentes zurück oder legt diese fest.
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
                // String.Equals compares ordinally, so a change in case alone counts as a change.
                if (Model != null && !String.Equals(Model.DocumentId, value))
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
        /// Überprüft die angegebene Eigenschaft auf Gültigkeit.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            // Stays null when there is no model or the name is not one of the four model
            // properties.
            ValidationResult result = null;
            if (Model != null)
            {
                switch (propertyName)
                {
                    case "NachrichtendienstKontakte":
                    case "Kontakte":
                    case "Gespraech":
                    case "DocumentId":
                        result = Validator.ValidateProperty<MADKontakteNachrichtendiensteModel>(Model, propertyName);
                        break;
                }
            }
            return (result);
        }
        /// <summary>
        /// Überprüft das aktuelle Objekt auf Gültigkeit.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            // Validates the whole model object; unlike the per-property check, Model is not tested
            // for null here.
            return Validator.ValidateObject<MADKontakteNachrichtendiensteModel>(Model);
        }

    }
}
