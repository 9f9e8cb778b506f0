/*
 * Edits the two Auskunftsperson entries of a model through two child view models, and keeps the
 * model's Entfaellt flag consistent with whether either child holds data. The wrapped properties
 * read and write the AuskunftspersonenModel under its Lock, and setting Model wires the children
 * to the model's first and second person sub-models and subscribes to their changes. When
 * Entfaellt changes, Self_PropertyChanged re-raises the children's field notifications, clears the
 * remark when Entfaellt is not true, tells a parent collector and queues navigator validation.
 * When a child field changes and either child has data, Entfaellt is set back to false. A flag and
 * a counter keep these two handlers from retriggering each other.
 */
using Caliburn.Micro;
using Else.Base;
using Else.Base.MasterData;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.ViewModel.Navigator;
using Else.ViewModel.ViewModels;
using Else.WpfBase.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Acts as its own model container, with the two person view models as sub-containers, and
    /// supplies generated Ergaenzende Angaben to a parent collector.
    /// </summary>
    public class AuskunftspersonenViewModel : ValidatableScreen,
      Interfaces.IAuskunftspersonen, IModelContainer, IMADErgaenzendeAngabenProvider
    {
        /// <summary>
        /// True while Self_PropertyChanged handles an Entfaellt change, so the property changes it
        /// makes itself return at once instead of recursing.
        /// </summary>
        private bool inSelf_PropertyChanged = false;
        /// <summary>
        /// True only during OnAuskunftspersonDatenUpdated, so the Entfaellt notification it raises
        /// skips re-notifying the children's fields.
        /// </summary>
        private bool onAuskunftspersonDatenUpdated = false;
        /// <summary>
        /// A nesting counter rather than a bool, so overlapping increments from the handlers and
        /// ObsoleteRefPersons only re-enable AuskunftsPerson_PropertyChanged once all of them have
        /// unwound.
        /// </summary>
        private int ignoreAuskunftsPersonPropertyChanged = 0;

        private AuskunftspersonenModel model = null;

        #region Public Properties

        /// <summary>
        /// Read-only mirror of the model flag; without a model it reads false.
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
                return default(bool);
            }
        }
        public bool EntfaelltBermerkungErforderlich
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.EntfaelltBermerkungErforderlich;
                    }
                }
                return default(bool);
            }
        }
        public System.Nullable<bool> Entfaellt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Entfaellt;
                    }
                }
                return default(System.Nullable<bool>);
            }
            // Notifies and sets IsChanged only when the value actually differs, so assigning the
            // current value does not trigger Self_PropertyChanged and its cascade.
            set { if ((Model != null) && (Model.Entfaellt != value)) { lock (Model.Lock) { Model.Entfaellt = value; } NotifyOfPropertyChange("Entfaellt"); IsChanged = true; } }
        }
        public string EntfaelltBemerkung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.EntfaelltBemerkung;
                    }
                }
                return null;
            }
            set { if ((Model != null) && (Model.EntfaelltBemerkung != value)) { lock (Model.Lock) { Model.EntfaelltBemerkung = value; } NotifyOfPropertyChange("EntfaelltBemerkung"); IsChanged = true; } }
        }
        public bool EntfaelltBemerkungNachbearbeitungErforderlich
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.EntfaelltBemerkungNachbearbeitungErforderlich;
                    }
                }
                return default(bool);
            }
            set { if ((Model != null) && (Model.EntfaelltBemerkungNachbearbeitungErforderlich != value)) { lock (Model.Lock) { Model.EntfaelltBemerkungNachbearbeitungErforderlich = value; } NotifyOfPropertyChange("EntfaelltBemerkungNachbearbeitungErforderlich"); IsChanged = true; } }
        }
        /// <summary>
        /// Setting this attaches the model's first person to the new child, but only when both the
        /// child and Model are non-null; otherwise it just stores the reference without notifying.
        /// </summary>
        public Interfaces.IAuskunftsperson ErsteAuskunftsPerson
        {
            get { return _ErsteAuskunftsPerson; }
            set
            {
                _ErsteAuskunftsPerson = value;
                if ((ErsteAuskunftsPerson != null) && (Model != null))
                {
                    ErsteAuskunftsPerson.Model = Model.ErsteAuskunftsPerson;
                    NotifyOfPropertyChange("ErsteAuskunftsPerson");
                    IsChanged = true;
                }
            }
        }
        public Interfaces.IAuskunftsperson ZweiteAuskunftsPerson
        {
            get { return _ZweiteAuskunftsPerson; }
            set
            {
                _ZweiteAuskunftsPerson = value;
                if ((ZweiteAuskunftsPerson != null) && (Model != null))
                {
                    ZweiteAuskunftsPerson.Model = Model.ZweiteAuskunftsPerson;
                    NotifyOfPropertyChange("ZweiteAuskunftsPerson");
                    IsChanged = true;
                }
            }
        }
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
            set { if ((Model != null) && (Model.DocumentId != value)) { lock (Model.Lock) { Model.DocumentId = value; } NotifyOfPropertyChange("DocumentId"); IsChanged = true; } }
        }

        #endregion

        public AuskunftspersonenViewModel()
        {
            // Must run first: the children have to exist before the Model setter dereferences
            // them.
            InitializeViewModel();

            // Registers IstAktiv, EntfaelltBemerkung and EntfaelltBermerkungErforderlich as
            // dependent on Entfaellt, and the remark as dependent on its follow-up flag, through
            // the base class.
            AddPropertyDependency<bool?, bool>(() => Entfaellt, () => IstAktiv, false);
            AddPropertyDependency<bool?, string>(() => Entfaellt, () => EntfaelltBemerkung, false);
            AddPropertyDependency<bool?, bool>(() => Entfaellt, () => EntfaelltBermerkungErforderlich, false);
            AddPropertyDependency<bool, string>(() => EntfaelltBemerkungNachbearbeitungErforderlich, () => EntfaelltBemerkung, false);

            PropertyChanged += Self_PropertyChanged;

            // Starts as true, so EnableEntfaellt is true until UpdateActivity reports otherwise.
            HatPartnerDaten = true;
        }

        /// <summary>
        /// Reacts only to this object's own Entfaellt and EntfaelltBemerkung changes, and does
        /// nothing while a change made here is still being handled.
        /// </summary>
        private void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!inSelf_PropertyChanged)
            {
                if (string.Equals(e.PropertyName, CSUtils.PN(() => Entfaellt)))
                {
                    inSelf_PropertyChanged = true;

                    // Raising the children's field notifications below would otherwise reach
                    // AuskunftsPerson_PropertyChanged, which sets Entfaellt back to false whenever
                    // a child still has data and would undo a freshly set true.
                    ignoreAuskunftsPersonPropertyChanged++;

                    try
                    {
                        if (!onAuskunftspersonDatenUpdated)
                        {
                            AuskunftspersonDatenUpdate(ErsteAuskunftsPerson);
                            AuskunftspersonDatenUpdate(ZweiteAuskunftsPerson);
                        }

                        // Null counts as not entfaellt, so for false or null the remark is cleared
                        // to "" and its follow-up flag reset. These assignments re-enter this
                        // handler but return immediately because of the guard.
                        if (!(this.Entfaellt ?? false))
                        {
                            EntfaelltBemerkung = "";
                            EntfaelltBemerkungNachbearbeitungErforderlich = false;
                        }

                        // Queued at ApplicationIdle priority, so the checks of both navigator
                        // items run after pending higher-priority dispatcher work. Which item pair
                        // is checked depends on IstLebenspartnerAuskunftsperson.
                        WpfUtils.InvokeDelayed(() =>
                        {
                            if (IstLebenspartnerAuskunftsperson)
                            {
                                DocumentModel.ValidateNavigator((global::Else.Base.Model.IModel)Model, NavigatorItemId.MADAuskunftspersonen_mbP_1);
                                DocumentModel.ValidateNavigator((global::Else.Base.Model.IModel)Model, NavigatorItemId.MADAuskunftspersonen_mbP_2);
                            }
                            else
                            {
                                DocumentModel.ValidateNavigator((global::Else.Base.Model.IModel)Model, NavigatorItemId.MADAuskunftspersonen_bP_1);
                                DocumentModel.ValidateNavigator((global::Else.Base.Model.IModel)Model, NavigatorItemId.MADAuskunftspersonen_bP_2);
                            }
                        }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                    finally
                    {
                        // Restored in finally so an exception cannot leave child changes ignored
                        // or this handler disabled.
                        ignoreAuskunftsPersonPropertyChanged--;
                        inSelf_PropertyChanged = false;
                    }
                }
                // Also reached for the outer Entfaellt change after the block above, but not for
                // the remark clearing done inside it, since those nested calls returned at the
                // guard.
                if ((e.PropertyName.Equals(CSUtils.PN(() => this.Entfaellt))) || (e.PropertyName.Equals(CSUtils.PN(() => this.EntfaelltBemerkung))))
                {
                    // Tells the nearest parent collector that AutomatischeMADErgaenzendeAngaben
                    // may now yield a different item; the callback returns true.
                    ViewModelUtils.ApplyToParent<IMADErgaenzendeAngabenCollector>(this, 
                    (IMADErgaenzendeAngabenCollector eac, object userData) => {
                        eac.AutomatischeMADErgaenzendeAngabenChanged();
                        return true;
                    });
                    WpfUtils.InvokeDelayed(() =>
                    {
                        if (IstLebenspartnerAuskunftsperson)
                        {
                            DocumentModel.ValidateNavigator((global::Else.Base.Model.IModel)Model, NavigatorItemId.MADAuskunftspersonen_mbP);
                        }
                        else
                        {
                            DocumentModel.ValidateNavigator((global::Else.Base.Model.IModel)Model, NavigatorItemId.MADAuskunftspersonen_bP);
                        }
                    }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
            }
        }

        /// <summary>
        /// Subscribes to both children after every model load; the base hook runs first.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();

            if (Model != null)
            {
                InitUIStateRules();

                if (ErsteAuskunftsPerson != null)
                {
                    ErsteAuskunftsPerson.PropertyChanged += AuskunftsPerson_PropertyChanged;
                }
                if (ZweiteAuskunftsPerson != null)
                {
                    ZweiteAuskunftsPerson.PropertyChanged += AuskunftsPerson_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Ignores the bookkeeping notifications named below and everything raised while the
        /// counter is positive. Any other child change where either child has data sets Entfaellt
        /// to false. For example, typing a Name into the second person clears Entfaellt, and
        /// Self_PropertyChanged then empties the remark.
        /// </summary>
        private void AuskunftsPerson_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((ignoreAuskunftsPersonPropertyChanged <= 0)
              && (!string.Equals(e.PropertyName, CSUtils.PN(() => this.Model)))
              && (!string.Equals(e.PropertyName, CSUtils.PN(() => this.IsChanging)))
              && (!string.Equals(e.PropertyName, CSUtils.PN(() => this.IsChanged)))
              && (!string.Equals(e.PropertyName, CSUtils.PN(() => this.HasErrors)))
              && (!string.Equals(e.PropertyName, CSUtils.PN(() => this.AllErrors)))
              && (!string.Equals(e.PropertyName, CSUtils.PN(() => this.AllErrorsSorted)))
                && (!string.Equals(e.PropertyName, CSUtils.PN(() => this.HasErrorsChangedByChange))))
            {
                try
                {
                    // Increments before setting Entfaellt, so notifications that Entfaellt raises
                    // on the children come back here and are dropped.
                    ignoreAuskunftsPersonPropertyChanged++;

                    if ((AuskunftspersonHatDaten(ErsteAuskunftsPerson)) || ((AuskunftspersonHatDaten(ZweiteAuskunftsPerson))))
                    {
                        Entfaellt = false;
                    }
                }
                finally
                {
                    ignoreAuskunftsPersonPropertyChanged--;
                }
            }
        }

        private void InitUIStateRules()
        {

        }

        /// <summary>
        /// False when there is no model, which makes EnableEntfaellt true and chooses the bP
        /// navigator items.
        /// </summary>
        private bool IstLebenspartnerAuskunftsperson
        {
            get
            {
                if (Model == null)
                {
                    return false;
                }
                return Model.IstLebenspartnerAuskunftsperson;
            }
        }

        /// <summary>
        /// Only asks when a child has data and Entfaellt is true. No resets Entfaellt to false and
        /// returns early, skipping HasErrorsChangedByChange; Yes clears both children. As an async
        /// void method, the caller continues once the dialog is awaited, and exceptions are not
        /// returned to it.
        /// </summary>
        public async void ObsoleteRefPersons()
        {
            if ((AuskunftspersonHatDaten(ErsteAuskunftsPerson)) || ((AuskunftspersonHatDaten(ZweiteAuskunftsPerson))))
            {
                if (Entfaellt ?? false)
                {
                    MBResult result = await IoC.Get<IMessageBoxHandler>().AskYesNo(null, global::Else.ResourceLib.Properties.Resources.const_alle_Auskunftspersonen_entfernen);

                    try
                    {
                        // Incremented only after the await, so while the dialog is open child
                        // changes are still handled normally.
                        ignoreAuskunftsPersonPropertyChanged++;

                        if (result == MBResult.No)
                        {
                            Entfaellt = false;
                            return;
                        }

                        AuskunftspersonDatenEntfernen(ErsteAuskunftsPerson);
                        AuskunftspersonDatenEntfernen(ZweiteAuskunftsPerson);
                    }
                    finally
                    {
                        ignoreAuskunftsPersonPropertyChanged--;
                    }
                }
            }

            HasErrorsChangedByChange = true;
        }

        /// <summary>
        /// Reports through the ref parameters whether either child has data, and returns
        /// UpdateActivity as the callback that applies an activity decision later.
        /// </summary>
        public void GetActivityUpdater(ref bool hasData, ref Action<bool?, bool> updater)
        {
            hasData = (AuskunftspersonHatDaten(ErsteAuskunftsPerson)) || ((AuskunftspersonHatDaten(ZweiteAuskunftsPerson)));

            updater = UpdateActivity;
        }

        /// <summary>
        /// Worked cases: (true, any) clears both children, sets Entfaellt true, empties the remark
        /// and sets HatPartnerDaten false. (false, true) sets Entfaellt false. (false, false)
        /// leaves Entfaellt unchanged. (null, any) changes only HatPartnerDaten, to true. All of
        /// them raise the three notifications at the end.
        /// </summary>
        private void UpdateActivity(bool? entfaellt, bool direct)
        {
            if (entfaellt ?? false)
            {
                AuskunftspersonDatenEntfernen(ErsteAuskunftsPerson);
                AuskunftspersonDatenEntfernen(ZweiteAuskunftsPerson);
            }

            if (entfaellt != null)
            {
                if (entfaellt == true)
                {
                    // Assigned after the clearing, so even if a child notification during the
                    // clearing set Entfaellt to false, the final value is true.
                    Entfaellt = true;
                }
                else if (direct)
                {
                    Entfaellt = false;
                }
            }
            if (entfaellt ?? false)
            {
                EntfaelltBemerkung = "";
                EntfaelltBemerkungNachbearbeitungErforderlich = false;
            }

            // Feeds EnableEntfaellt, which reads this value and is notified explicitly just below.
            HatPartnerDaten = !(entfaellt ?? false);
            NotifyOfPropertyChange(() => EnableEntfaellt);
            NotifyOfPropertyChange(() => EntfaelltBemerkung);
            NotifyOfPropertyChange(() => EntfaelltBermerkungErforderlich);
        }

        /// <summary>
        /// A null child counts as empty. Any one of the eleven fields set makes it count as having
        /// data; for example, only Telefon filled gives true.
        /// </summary>
        private static bool AuskunftspersonHatDaten(Interfaces.IAuskunftsperson ap)
        {
            if (ap != null)
            {
                if ((string.IsNullOrEmpty(ap.Name))
                  && (string.IsNullOrEmpty(ap.Vornamen))
                  && (string.IsNullOrEmpty(ap.Beziehung))
                  && (string.IsNullOrEmpty(ap.Anschrift))
                  && (string.IsNullOrEmpty(ap.Telefon))
                  && (!ap.GeburtsDatum.HasValue)
                  && (ap.Geburtsstaat == null)
                  && (string.IsNullOrEmpty(ap.GeburtsstaatText))
                  && (ap.Geburtsbundesland == null)
                  && (string.IsNullOrEmpty(ap.Geburtsort))
                  && (string.IsNullOrEmpty(ap.Geburtskreis)))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Nulls the same eleven fields that AuskunftspersonHatDaten checks, so afterwards that
        /// check returns false. A null child is skipped.
        /// </summary>
        private static void AuskunftspersonDatenEntfernen(Interfaces.IAuskunftsperson ap)
        {
            if (ap != null)
            {
                ap.Name = null;
                ap.Vornamen = null;
                ap.Beziehung = null;
                ap.Anschrift = null;
                ap.Telefon = null;
                ap.GeburtsDatum = null;
                ap.GeburtsstaatText = null;
                ap.Geburtsstaat = null;
                ap.Geburtsbundesland = null;
                ap.Geburtsort = null;
                ap.Geburtskreis = null;
            }
        }
        /// <summary>
        /// Requires the child to be a ValidatableScreen, since the cast throws otherwise. It only
        /// raises change notifications for the eleven fields and leaves their values unchanged.
        /// </summary>
        private static void AuskunftspersonDatenUpdate(Interfaces.IAuskunftsperson ap)
        {
            if (ap != null)
            {
                var n = (ValidatableScreen)ap;
                n.NotifyOfPropertyChange(() => ap.Name);
                n.NotifyOfPropertyChange(() => ap.Vornamen);
                n.NotifyOfPropertyChange(() => ap.Beziehung);
                n.NotifyOfPropertyChange(() => ap.Anschrift);
                n.NotifyOfPropertyChange(() => ap.Telefon);
                n.NotifyOfPropertyChange(() => ap.GeburtsDatum);
                n.NotifyOfPropertyChange(() => ap.Geburtsstaat);
                n.NotifyOfPropertyChange(() => ap.GeburtsstaatText);
                n.NotifyOfPropertyChange(() => ap.Geburtsbundesland);
                n.NotifyOfPropertyChange(() => ap.Geburtsort);
                n.NotifyOfPropertyChange(() => ap.Geburtskreis);
            }
        }

        public bool HatPartnerDaten { get; set; }

        public bool EnableEntfaellt
        {
            get
            {
                // Disabled only for a Lebenspartner entry without partner data. For example,
                // Lebenspartner with HatPartnerDaten false gives false, and a non-Lebenspartner
                // gives true regardless.
                return (!IstLebenspartnerAuskunftsperson) || HatPartnerDaten;
            }
        }

        /// <summary>
        /// Raises Entfaellt so its handlers and dependents run, but keeps the children's fields
        /// from being re-notified; the flag is reset in finally.
        /// </summary>
        public void OnAuskunftspersonDatenUpdated()
        {
            onAuskunftspersonDatenUpdated = true;
            try
            {
                NotifyOfPropertyChange(() => Entfaellt);
            }
            finally
            {
                onAuskunftspersonDatenUpdated = false;
            }
        }

        /// <summary>
        /// One shared instance, refilled on every enumeration. Earlier results therefore see later
        /// values.
        /// </summary>
        private ErgaenzendeAngabenViewItem eaBemerkungen = new ErgaenzendeAngabenViewItem();

        /// <summary>
        /// Yields at most one item, and only when a remark is required and non-empty. string.Format
        /// turns a null DocumentId into an empty Nummer.
        /// </summary>
        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeMADErgaenzendeAngaben
        {
            get
            {
                if (EntfaelltBermerkungErforderlich)
                {
                    if (!string.IsNullOrEmpty(EntfaelltBemerkung))
                    {
                        eaBemerkungen.Generiert = true;
                        eaBemerkungen.Nummer = string.Format("{0}", DocumentId);
                        eaBemerkungen.Bemerkung = EntfaelltBemerkung;
                        yield return eaBemerkungen;
                    }
                }
            }
        }

        #region ModelContainer Implemenation

        /// <summary>
        /// Recognises exactly the eight wrapped property names; null, empty or any other name gives
        /// false.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!(string.IsNullOrEmpty(propertyName)))
            {
                switch (propertyName)
                {
                    case "IstAktiv":
                        return true;
                    case "EntfaelltBermerkungErforderlich":
                        return true;
                    case "Entfaellt":
                        return true;
                    case "EntfaelltBemerkung":
                        return true;
                    case "EntfaelltBemerkungNachbearbeitungErforderlich":
                        return true;
                    case "ErsteAuskunftsPerson":
                        return true;
                    case "ZweiteAuskunftsPerson":
                        return true;
                    case "DocumentId":
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region Model Implementation

        /// <summary>
        /// Acts only on a different reference. It notifies, marks the view model changed, points
        /// both children at the new sub-models (or null), then runs OnModelLoaded so the child
        /// subscriptions are made after the wiring.
        /// </summary>
        public AuskunftspersonenModel Model
        {
            get { return this.model; }
            set
            {
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange("Model");
                    IsChanged = true;
                    LoadModelData();

                    ErsteAuskunftsPerson.Model = this.Model != null ? this.Model.ErsteAuskunftsPerson : null;
                    ZweiteAuskunftsPerson.Model = this.Model != null ? this.Model.ZweiteAuskunftsPerson : null;

                    OnModelLoaded();
                }
            }
        }

        /// <summary>
        /// The direct cast throws InvalidCastException for any other IModel type, while null passes
        /// through.
        /// </summary>
        IModel IModelContainer.Model
        {
            get { return this.Model; }
            set { Model = (AuskunftspersonenModel)value; }
        }

        #endregion

        #region IModelContainer implementation

        private Interfaces.IAuskunftsperson _ErsteAuskunftsPerson;
        private Interfaces.IAuskunftsperson _ZweiteAuskunftsPerson;

        #endregion

        #region IModelContainer Implemenation

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Yields the non-null children in fixed order, first then second.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                if (ErsteAuskunftsPerson != null)
                {
                    yield return ErsteAuskunftsPerson;
                }
                if (ZweiteAuskunftsPerson != null)
                {
                    yield return ZweiteAuskunftsPerson;
                }
            }
        }

        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Returns a new empty array on each call; this container owns no collections.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get { return new IList[] { }; }
        }

        #endregion

        #region Initialization

        private void InitializeViewModel()
        {
            // Each child gets this view model as ParentViewModel, tying it into the container tree
            // that SubViewModels and ParentViewModel describe.
            _ErsteAuskunftsPerson = IoC.Get<Interfaces.IAuskunftsperson>();
            _ErsteAuskunftsPerson.ParentViewModel = this;
            _ZweiteAuskunftsPerson = IoC.Get<Interfaces.IAuskunftsperson>();
            _ZweiteAuskunftsPerson.ParentViewModel = this;
        }

        #endregion

        #region Load Model Data

        private void LoadModelData()
        {
            if (Model != null)
            { }
        }

        #endregion

        /// <summary>
        /// Each of the eight wrapped names is validated against the model's attributes; an unknown
        /// name or a missing model yields null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;
            if (Model != null)
            {
                switch (propertyName)
                {
                    case "IstAktiv":
                        result = Validator.ValidateProperty<AuskunftspersonenModel>(Model, propertyName);
                        break;
                    case "EntfaelltBermerkungErforderlich":
                        result = Validator.ValidateProperty<AuskunftspersonenModel>(Model, propertyName);
                        break;
                    case "Entfaellt":
                        result = Validator.ValidateProperty<AuskunftspersonenModel>(Model, propertyName);
                        break;
                    case "EntfaelltBemerkung":
                        result = Validator.ValidateProperty<AuskunftspersonenModel>(Model, propertyName);
                        break;
                    case "EntfaelltBemerkungNachbearbeitungErforderlich":
                        result = Validator.ValidateProperty<AuskunftspersonenModel>(Model, propertyName);
                        break;
                    case "ErsteAuskunftsPerson":
                        result = Validator.ValidateProperty<AuskunftspersonenModel>(Model, propertyName);
                        break;
                    case "ZweiteAuskunftsPerson":
                        result = Validator.ValidateProperty<AuskunftspersonenModel>(Model, propertyName);
                        break;
                    case "DocumentId":
                        result = Validator.ValidateProperty<AuskunftspersonenModel>(Model, propertyName);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Validates the whole model object at once, unlike the per-property path above.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject<AuskunftspersonenModel>(Model);
        }
    }
}
