/*
 * Presents an address record (WohnsitzModel) to the UI: each mirrored property reads and writes
 * the model under Model.Lock, raises a change notification and marks the screen changed. Assigning
 * a different non-null model leads to OnModelLoaded, which rebuilds the UI state rules and starts
 * asynchronous loads of zip codes, cities and states from master data into Zips, Cities and
 * States. A combined state value is true only when all three loads report true, and a second one
 * follows whether FederalStates is non-null. Through the dependencies registered in the
 * constructor, changing Staat also raises notifications for the lists and texts derived from it.
 * Zips, Cities and FederalStates return data only while the model reports Germany as the state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Caliburn.Micro;
using Else.Base.Utils;
using Else.Base.Model;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.Base.Validation;
using Else.ResourceLib;
using Else.Base.MasterData;
using Else.WpfBase.Authorization;


namespace Else.ViewModel.ViewModels
{
    public class WohnsitzViewModel : ValidatableScreen, IWohnsitz
    {
        #region Constructors

        /// <summary>
        /// Registers Staat as the source of five dependent properties, so a change of the state
        /// also raises notifications for Zips, Cities, FederalStates, StaatText and Bundesland;
        /// only the StaatText dependency passes true as the last argument.
        /// </summary>
        public WohnsitzViewModel()
            :base()
        {
            // InitializeViewModel does nothing; the UI state rules are built only later, in
            // OnModelLoaded, once a non-null model is assigned.
            InitializeViewModel();

            // add some property dependencies to update the dependend properties:
            AddPropertyDependency((() => Staat), () => Zips, false);
            AddPropertyDependency((() => Staat), () => Cities, false);
            AddPropertyDependency((() => Staat), () => FederalStates, false);
            AddPropertyDependency((() => Staat), () => StaatText, true);
            AddPropertyDependency((() => Staat), () => Bundesland, false);

            // Listening to its own PropertyChanged lets Self_PropertyChanged react to every
            // notification for Postleitzahl or Ort, including those raised by the mirror setters
            // below.
            base.PropertyChanged += Self_PropertyChanged;
        }

        #endregion

        #region UIStateValues

        /// <summary>
        /// Supplies the context keys for the state values below; each UIStateKey property asks it
        /// for the key of one UIStateKeys entry.
        /// </summary>
        private UIStateContext uiStateContext = new UIStateContext();

        public string UIStateKeyZips => uiStateContext.GetContextKey(UIStateKeys.Zips);
        private AsyncUIStateValue<StringTrie> stateZips;
        public string UIStateKeyCities => uiStateContext.GetContextKey(UIStateKeys.Cities);
        private AsyncUIStateValue<StringTrie> stateCities;
        public string UIStateKeyStates => uiStateContext.GetContextKey(UIStateKeys.States);
        private AsyncUIStateValue<IEnumerable<MDState>> stateStates;
        public string UIStateKeyFederalStates => uiStateContext.GetContextKey(UIStateKeys.FederalStates);
        private UIStateValue uiFederalStates;
        public string UIStateKeyViewEnabled => uiStateContext.GetContextKey(UIStateKeys.ViewEnabled);
        private UIStateValue stateEnabled;


        /// <summary>
        /// Creates new state value objects on each call, which happens once per non-null model
        /// assignment via OnModelLoaded. Each async value pairs a loader that reads one list from
        /// master data with a callback that assigns the result to the matching property, whose
        /// setter then raises the change notification.
        /// </summary>
        private void InitUIStateRules()
        {
            stateZips = new AsyncUIStateValue<StringTrie>(UIStateKeyZips, UIStateFlag.Enabled,
                (ud) => MD.Zips,
                (data, ud) => Zips = data
                );

            stateCities = new AsyncUIStateValue<StringTrie>(UIStateKeyCities, UIStateFlag.Enabled,
                (ud) => MD.Cities,
                (data, ud) => Cities = data
                );

            stateStates = new AsyncUIStateValue<IEnumerable<MDState>>(UIStateKeyStates, UIStateFlag.Enabled,
                (ud) => MD.States,
                (data, ud) => States = data
                );

            // The rule is the conjunction of the three async values, so while any one of them is
            // false the view state is false; the three values are also registered with
            // AddStateValue.
            stateEnabled = new UIStateValue(UIStateKeyViewEnabled, UIStateFlag.Enabled);
            stateEnabled.Rule = () =>
            {
                return
                       stateZips.Value
                    && stateCities.Value
                    && stateStates.Value
                    ;
            };
            stateEnabled.AddStateValue(stateZips);
            stateEnabled.AddStateValue(stateCities);
            stateEnabled.AddStateValue(stateStates);

            // Tied to FederalStates through AddObservedProperty. Example: with a Staat other than
            // Germany, FederalStates is null and the rule yields false.
            uiFederalStates = new UIStateValue(UIStateKeyFederalStates, UIStateFlag.Enabled);
            uiFederalStates.Rule = () =>
            {
                return FederalStates != null;
            };

            uiFederalStates.AddObservedProperty(this, () => FederalStates);
        }

        #endregion

        #region MasterData

        private IModelMasterData md;
        /// <summary>
        /// Resolves the master data service from IoC on first use and keeps the instance for every
        /// later call.
        /// </summary>
        private IModelMasterData MD
        {
            get {
                if(md == null)
                    md = IoC.Get<IModelMasterData>();
                return md;
            }
        }

        private readonly object lockStates = new object();
        private IEnumerable<MDState> states;
        /// <summary>
        /// The getter returns MD.States directly under lockStates, not the stored field; the
        /// setter, which the async load calls, stores the value and raises the notification while
        /// holding the same lock.
        /// </summary>
        public IEnumerable<MDState> States
        {
            get
            {
                lock (lockStates)
                {
                    return MD.States;
                }
            }
            set
            {
                lock (lockStates)
                {
                    states = value;
                    NotifyOfPropertyChange(() => States);
                }
            }
        }

        /// <summary>
        /// Returns the German federal states only while the model reports Germany; for any other
        /// state, or with no model, the result is null. Staat changes raise this property through
        /// the constructor's dependency.
        /// </summary>
        public IEnumerable<MDLocalizedText> FederalStates
        {
            get
            {
                if (StaatIstDeutschland)
                {
                    return MD.FederalStatesDEU;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Delegates to the model and is false while no model is assigned, so Zips, Cities and
        /// FederalStates all return null until a model exists.
        /// </summary>
        private bool StaatIstDeutschland
        {
            get
            {
                return Model != null ? Model.StaatIstDeutschland : false;
            }
        }

        private readonly object lockCities = new object();
        private StringTrie cities;
        /// <summary>
        /// The loaded trie is kept whatever the state; the getter hides it by returning null unless
        /// the model reports Germany. Switching Staat back to Germany therefore shows the stored
        /// trie again through the Staat dependency notification, without loading it again.
        /// </summary>
        public StringTrie Cities
        {
            get
            {
                if (StaatIstDeutschland)
                {
                    lock (lockCities)
                    {
                        return cities;
                    }
                }
                else
                    return null;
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

        /// <summary>
        /// Same scheme as Cities: the setter stores the trie under lockZips and notifies, and the
        /// getter exposes it only while the state is Germany.
        /// </summary>
        private readonly object lockZips = new object();
        private StringTrie zips;
        public StringTrie Zips
        {
            get
            {
                if (StaatIstDeutschland)
                {
                    lock (lockZips)
                    {
                        return zips;
                    }
                }
                else
                    return null; // States outside Germany don't use Zips.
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

        #endregion

        #region Model
        private WohnsitzModel model = null;
        /// <summary>
        /// Acts only when a different reference is assigned: it notifies, marks the screen changed,
        /// runs LoadModelData and then OnModelLoaded, which starts the master data loads. Assigning
        /// the same instance again does nothing, so the loads are not restarted. Assigning null
        /// still notifies and sets IsChanged, but OnModelLoaded then skips the state rules.
        /// </summary>
        public WohnsitzModel Model
        {
            get { return model; }
            set
            {
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange(() => Model);
                    IsChanged = true;
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }

        /// <summary>
        /// Explicit implementation used through IModelContainer; the setter casts, so a model of
        /// another type throws InvalidCastException, while null passes through to Model.
        /// </summary>
        IModel IModelContainer.Model
        {
            get
            {
                return this.Model;
            }
            set
            {
                this.Model = (WohnsitzModel)value;
            }
        }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// This view model has no child containers and no tracked collections; both SubViewModels
        /// and Collections return a new empty array on each read.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                return new IModelContainer[] { };
            }
        }

        public int CollectionModifiedCount { get; set; }

        public IEnumerable<System.Collections.IList> Collections => new System.Collections.IList[] { };

        #endregion Model

        /// <summary>
        /// Recognises the nine names that mirror model properties, the same set
        /// OnValidateModelProperty validates. The switch is case-sensitive, so e.g. "ort" returns
        /// false, as do null and empty names.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!String.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Strasse":
                        return true;
                    case "Hausnummer":
                        return true;
                    case "Postleitzahl":
                        return true;
                    case "Ort":
                        return true;
                    case "Kreis":
                        return true;
                    case "Staat":
                        return true;
                    case "StaatText":
                        return true;
                    case "Bundesland":
                        return true;
                    case "DocumentId":
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }


        #region Initialization

        private void InitializeViewModel()
        {
            // Currently nothing to do here ...
        }

        private void LoadModelData()
        {
            if (this.Model != null)
            {
                // Currently nothing to do here ...
            }
        }

        /// <summary>
        /// A notification matching CSUtils.PN for Postleitzahl resets the model's
        /// PlzNotFromListConfirmed.Confirmed to false, and one for Ort resets
        /// CityNotFromListConfirmed.Confirmed; other names pass through, and with no model nothing
        /// is reset.
        /// </summary>
        private void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(CSUtils.PN(() => Postleitzahl)))
            {
                if (Model != null)
                    Model.PlzNotFromListConfirmed.Confirmed = false;
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => Ort)))
            {
                if (Model != null)
                    Model.CityNotFromListConfirmed.Confirmed = false;
            }
        }
        #endregion

        #region Properties mirrors

        /// <summary>
        /// Pattern shared by all mirror properties: the getter returns null without a model and
        /// reads under Model.Lock; the setter ignores writes while no model is set, compares before
        /// locking, writes under the lock and raises the notification and IsChanged outside it.
        /// Example: setting Strasse to its current value leaves IsChanged untouched.
        /// </summary>
        public string Strasse
        {
            get
            {
                string ret = null;
                if (null != this.Model)
                {
                    lock (Model.Lock)
                    {
                        ret = this.Model.Strasse;
                    }
                }
                return ret;
            }
            set
            {
                if (this.Model != null)
                {
                    if (!String.Equals(this.Model.Strasse, value))
                    {
                        lock (Model.Lock)
                        {
                            this.Model.Strasse = value;
                        }
                        NotifyOfPropertyChange(() => Strasse);
                        IsChanged = true;
                    }
                }
            }
        }

        public string Hausnummer
        {
            get
            {
                string ret = null;
                if (null != this.Model)
                {
                    lock (Model.Lock)
                    {
                        ret = this.Model.Hausnummer;
                    }
                }
                return ret;
            }
            set
            {
                if (this.Model != null)
                {
                    if (!String.Equals(this.Model.Hausnummer, value))
                    {
                        lock (Model.Lock)
                        {
                            this.Model.Hausnummer = value;
                        }
                        NotifyOfPropertyChange(() => Hausnummer);
                        IsChanged = true;
                    }
                }
            }
        }

        public string Postleitzahl
        {
            get
            {
                string ret = null;
                if (null != this.Model)
                {
                    lock (Model.Lock)
                    {
                        ret = this.Model.Postleitzahl;
                    }
                }
                return ret;
            }
            set
            {
                if (this.Model != null)
                {
                    // A real change raises Postleitzahl, which runs Self_PropertyChanged and
                    // clears PlzNotFromListConfirmed; an unchanged value keeps the confirmation.
                    if (!String.Equals(this.Model.Postleitzahl, value))
                    {
                        lock (Model.Lock)
                        {
                            this.Model.Postleitzahl = value;
                        }
                        NotifyOfPropertyChange(() => Postleitzahl);
                        IsChanged = true;
                    }
                }
            }
        }

        public string Ort
        {
            get
            {
                string ret = null;
                if (null != this.Model)
                {
                    lock (Model.Lock)
                    {
                        ret = this.Model.Ort;
                    }
                }
                return ret;
            }
            set
            {
                if (this.Model != null)
                {
                    // A real change raises Ort, which runs Self_PropertyChanged and clears
                    // CityNotFromListConfirmed.
                    if (!String.Equals(this.Model.Ort, value))
                    {
                        lock (Model.Lock)
                        {
                            this.Model.Ort = value;
                        }
                        NotifyOfPropertyChange(() => Ort);
                        IsChanged = true;
                    }
                }
            }
        }

        public string Kreis
        {
            get
            {
                string ret = null;
                if (null != this.Model)
                {
                    lock (Model.Lock)
                    {
                        ret = this.Model.Kreis;
                    }
                }
                return ret;
            }
            set
            {
                if (this.Model != null)
                {
                    if (!String.Equals(this.Model.Kreis, value))
                    {
                        lock (Model.Lock)
                        {
                            this.Model.Kreis = value;
                        }
                        NotifyOfPropertyChange(() => Kreis);
                        IsChanged = true;
                    }
                }
            }
        }

        public MDState Staat
        {
            get
            {
                MDState ret = null;
                if (null != this.Model)
                {
                    lock (Model.Lock)
                    {
                        ret = this.Model.Staat;
                    }
                }
                return ret;
            }
            set
            {
                if (this.Model != null)
                {
                    // States are compared with MDValue.Equals instead of by reference. A change
                    // raises Staat, and the constructor's dependencies then raise Zips, Cities,
                    // FederalStates, StaatText and Bundesland.
                    if (!MDValue.Equals(Model.Staat, value))
                    {
                        lock (Model.Lock)
                        {
                            this.Model.Staat = value;
                        }
                        NotifyOfPropertyChange(() => Staat);
                        IsChanged = true;
                    }
                }
            }
        }

        public string StaatText
        {
            get
            {
                string ret = null;
                if (null != this.Model)
                {
                    lock (Model.Lock)
                    {
                        ret = this.Model.StaatText;
                    }
                }
                return ret;
            }
            set
            {
                if (this.Model != null)
                {
                    if (!string.Equals(Model.StaatText, value))
                    {
                        lock (Model.Lock)
                        {
                            this.Model.StaatText = value;
                        }
                        NotifyOfPropertyChange(() => StaatText);
                        IsChanged = true;
                    }
                }
            }
        }

        public MDLocalizedText Bundesland
        {
            get
            {
                MDLocalizedText ret = null;
                if (null != this.Model)
                {
                    lock (Model.Lock)
                    {
                        ret = this.Model.Bundesland;
                    }
                }
                return ret;
            }
            set
            {
                if (this.Model != null)
                {
                    // Compared with MDValue.Equals like Staat, so assigning an equal value raises
                    // no notification and leaves IsChanged as it was.
                    if (!MDValue.Equals(Model.Bundesland, value))
                    {
                        lock (Model.Lock)
                        {
                            this.Model.Bundesland = value;
                        }
                        NotifyOfPropertyChange(() => Bundesland);
                        IsChanged = true;
                    }
                }
            }
        }

        public string DocumentId
        {
            get
            {
                string ret = null;
                if (null != this.Model)
                {
                    lock (Model.Lock)
                    {
                        ret = this.Model.DocumentId;
                    }
                }
                return ret;
            }
            set
            {
                if (this.Model != null)
                {
                    if (!String.Equals(this.Model.DocumentId, value))
                    {
                        lock (Model.Lock)
                        {
                            this.Model.DocumentId = value;
                        }
                        NotifyOfPropertyChange(() => DocumentId);
                        IsChanged = true;
                    }
                }
            }
        }


        #endregion

        #region Validation

        /// <summary>
        /// Validates only the nine mirrored names, each by passing the property name to the shared
        /// Validator; any other name, or a null model, yields null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult vr = null;

            if (this.Model != null)
            {
                switch (propertyName)
                {
                    case "Strasse":
                        vr = this.Validator.ValidateProperty<WohnsitzModel>(this.Model, propertyName);
                        break;
                    case "Hausnummer":
                        vr = this.Validator.ValidateProperty<WohnsitzModel>(this.Model, propertyName);
                        break;
                    case "Postleitzahl":
                        vr = this.Validator.ValidateProperty<WohnsitzModel>(this.Model, propertyName);
                        break;
                    case "Ort":
                        vr = this.Validator.ValidateProperty<WohnsitzModel>(this.Model, propertyName);
                        break;
                    case "Kreis":
                        vr = this.Validator.ValidateProperty<WohnsitzModel>(this.Model, propertyName);
                        break;
                    case "Staat":
                        vr = this.Validator.ValidateProperty<WohnsitzModel>(this.Model, propertyName);
                        break;
                    case "StaatText":
                        vr = this.Validator.ValidateProperty<WohnsitzModel>(this.Model, propertyName);
                        break;
                    case "Bundesland":
                        vr = this.Validator.ValidateProperty<WohnsitzModel>(this.Model, propertyName);
                        break;
                    case "DocumentId":
                        vr = this.Validator.ValidateProperty<WohnsitzModel>(this.Model, propertyName);
                        break;
                    default:
                        break;
                }
            }

            return vr;
        }

        /// <summary>
        /// Validates the whole model in one call, without the null check used per property.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return this.Validator.ValidateObject<WohnsitzModel>(this.Model);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// The base handler runs first; then, for a non-null model, the state rules are rebuilt and
        /// the three master data loads are started with null as the argument, which the lambdas in
        /// InitUIStateRules ignore. Each completed load assigns Zips, Cities or States.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();
            if (Model != null)
            {
                InitUIStateRules();
                stateZips.Start(null);
                stateCities.Start(null);
                stateStates.Start(null);
            }
        }

        #endregion
    }
}
