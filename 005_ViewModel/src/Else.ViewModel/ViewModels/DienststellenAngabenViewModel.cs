/*
 * Binds the service-unit details of a DienststellenAngabenModel for a validatable screen and keeps
 * a display string of today's date current. Most properties forward to the model under its Lock,
 * notify, and set IsChanged on a real change, and they are validated through
 * OnValidateModelProperty. Datum instead writes straight through and is validated as a view-model
 * property. Assigning Model runs the OnModelLoaded override, which can persist the record at once
 * through the IoC-resolved IModelPersistence. A one-shot timer fires at the next midnight,
 * refreshes Heute and rearms itself until Dispose stops it. MADPlaces comes from master data that
 * is resolved lazily.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Else.Base.Types;
using Else.Base.MasterData;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.Model.MasterData;
using Else.Model.Persistence;

namespace Else.ViewModel.ViewModels {

    public class DienststellenAngabenViewModel : ValidatableScreen, IDienststellenAngaben {

        #region Constructor

        public DienststellenAngabenViewModel()
            : base() {
            // Writes the field directly, without notification, before anything is bound.
            // ResetTimer below then assigns the same string through Heute, which normally raises
            // no extra notification.
            this.heute = DateTime.Now.Date.ToShortDateString();
            InitializeViewModel();
            // Registers, through the base class, a dependency between DienststellenNummerSiBe and
            // ObjektIdDesStrukturelements; the third argument is passed on as given.
            this.AddPropertyDependency(() => this.DienststellenNummerSiBe, () => this.ObjektIdDesStrukturelements, true);
            // Arms the first midnight timer; from then on the timer rearms itself.
            ResetTimer();
        }

        #endregion

        #region Model-Load-Methoden

        /// <summary>
        /// Runs after every Model swap, because the Model setter calls it. When the new model still
        /// carries a value in DienststelleLeitzahlAlt, the record is saved first, with that value
        /// still in it. The field is then cleared directly on the model, bypassing Model.Lock,
        /// change notification and IsChanged.
        /// </summary>
        protected override void OnModelLoaded() {
            base.OnModelLoaded();
            if (this.Model != null && !string.IsNullOrEmpty(this.Model.DienststelleLeitzahlAlt)) {
                SaveData();
                this.Model.DienststelleLeitzahlAlt = null;
            }
        }

        /// <summary>
        /// Sets IsChanged from outside and raises its notification explicitly through the base
        /// class.
        /// </summary>
        public void SetIsChanged(bool value) {
            IsChanged = value;
            base.NotifyOfPropertyChange(() => IsChanged);
        }

        #endregion


        #region Heutiges Datum als MD-Erfassungsdatum

        /// <summary>
        /// Timer der zum nächsten Tageswechsel abläuft
        /// und danach neu gesetzt wird
        /// führt Binding zu Heute aus
        /// </summary>
        private System.Timers.Timer timer;
        /// <summary>
        /// Replaces any running timer with a fresh one-shot timer that fires at the next local
        /// midnight. Example: at 23:15:00 the interval is 45 minutes, 2,700,000 ms, and at exactly
        /// 00:00:00 it is a full day, 86,400,000 ms, so the interval is always positive. Exceptions
        /// are swallowed. A failure before Start leaves no timer running, and Heute then stops
        /// updating.
        /// </summary>
        private void ResetTimer() {
            try {
                // The old timer is stopped and disposed first, so only one timer is ever armed per
                // instance.
                if (this.timer != null) {
                    this.timer.Stop();
                    this.timer.Dispose();
                    this.timer = null;
                }
                // Refreshes the displayed date; ToShortDateString follows the current culture's
                // short date pattern.
                this.Heute = DateTime.Now.Date.ToShortDateString();
                double interval = (DateTime.Now.Date.AddDays(1) - DateTime.Now).TotalMilliseconds;
                this.timer = new System.Timers.Timer(interval);
                // Fires once. The handler rearms through ResetTimer, so each interval is
                // recomputed from the clock instead of repeating a fixed 24 hours.
                this.timer.AutoReset = false;
                this.timer.Elapsed += timer_Elapsed;
                this.timer.Start();

            } catch (Exception) {
                //Ignore
            }
        }
        /// <summary>
        /// Timer zum Tageswechsel, setzt das Datum und den Timer neu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(Object sender, System.Timers.ElapsedEventArgs e) {
            // With no SynchronizingObject set, this runs on a thread-pool thread, not the UI
            // thread. It disposes the timer that just fired and creates the next one.
            ResetTimer();
        }

        /// <summary>
        /// Does nothing without a model. Otherwise it resolves IModelPersistence from the
        /// Caliburn.Micro container on each call, saves, and then calls AcceptChanges. If resolving
        /// or saving throws, AcceptChanges is skipped and the exception reaches the caller, which
        /// can be OnModelLoaded and so the Model setter.
        /// </summary>
        public void SaveData() {
            if (this.Model != null) {
                Caliburn.Micro.IoC.Get<IModelPersistence>().SaveDienstelle(this.Model);
                AcceptChanges();
            }
        }

        private string heute;
        public string Heute {
            get {
                return heute;
            }
            set {
                // Only a different string raises the notification, so a refresh that yields the
                // same date stays silent.
                if (this.heute != value) {
                    this.heute = value;
                    NotifyOfPropertyChange(() => Heute);
                }
            }
        }

        /// <summary>
        /// Unlike the model properties further down, Datum reads and writes without Model.Lock and
        /// does not set IsChanged. A write is dropped while no model is attached.
        /// </summary>
        public Date? Datum {
            get {
                if (this.Model != null) {
                    return this.Model.Datum;
                }
                return null;
            }
            set {
                if (this.Model != null && !Object.Equals(this.Model.Datum, value)) {
                    this.Model.Datum = value;
                    NotifyOfPropertyChange("Datum");
                }
            }
        }

        /// <summary>
        /// Only Datum is validated here, and every other name yields null. Datum is absent from
        /// IsModelProperty and is handled by this hook instead of OnValidateModelProperty.
        /// </summary>
        protected override Base.Validation.ValidationResult OnValidateViewModelProperty(string propertyName) {
            Base.Validation.ValidationResult vr = null;
            switch (propertyName) {
                case "Datum":
                    vr = Validator.ValidateProperty(this.Model, propertyName);
                    break;
            }
            return vr;
        }

        #endregion

        #region Master Data


        private IModelMasterData md;
        /// <summary>
        /// Resolves IModelMasterData from the IoC container on first use and keeps that instance
        /// for the life of the screen.
        /// </summary>
        private IModelMasterData MD {
            get {
                if (this.md == null) {
                    this.md = Caliburn.Micro.IoC.Get<IModelMasterData>();
                }
                return this.md;
            }
        }

        /// <summary>
        /// Each read passes through whatever sequence the master data returns.
        /// </summary>
        public IEnumerable<MDMADPlace> MADPlaces {
            get {
                return this.MD.MADPlaces;
            }
        }
        #endregion
        #region Dispose

        /// <summary>
        /// Base disposal runs first, then the timer is stopped and disposed, with failures ignored.
        /// The field still refers to the disposed timer afterwards.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            try {
                if (this.timer != null) {
                    this.timer.Stop();
                    this.timer.Dispose();
                }
            } catch {
            }
        }

        #endregion
        #region Static Helper Methods


        /// <summary>
        /// Static lookup of the thirteen names that map onto model fields. Null, empty or any other
        /// name, including Datum and Heute, gives false. The list matches the switch in
        /// OnValidateModelProperty.
        /// </summary>
        public static Boolean IsModelProperty(String propertyName) {
            if (!String.IsNullOrEmpty(propertyName)) {
                switch (propertyName) {
                    case "DienststelleLotusNotesBW": return true;
                    case "DienststelleTelefon": return true;
                    case "DienststelleKennzahl": return true;
                    case "DienststelleStrasse": return true;
                    case "DienststelleLeitzahlAlt": return true;
                    case "DienststelleOrt": return true;
                    case "DienststellePLZ": return true;
                    case "DienststelleSiBe": return true;
                    case "DienststellenBezeichnung": return true;
                    case "DienststellenNummerSiBe": return true;
                    case "MADStelle": return true;
                    case "ObjektIdDesStrukturelements": return true;
                    case "DocumentId": return true;
                    default: break;
                }
            }
            return false;
        }

        #endregion

        #region Model-Eigenschaften

        private DienststellenAngabenModel model = null;
        public DienststellenAngabenModel Model {
            get {
                return this.model;
            }
            set {
                // Reference comparison. A real swap marks the screen changed and then runs
                // LoadModelData and the OnModelLoaded override above, which may save the new model
                // straight away.
                if (this.model != value) {
                    this.model = value;
                    NotifyOfPropertyChange("Model");
                    IsChanged = true;
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }

      #endregion 

      #region Interface - IModelContainer

      /// <summary>
      /// Interface der Model-Property des ViewModels (Helperproperty)
      /// </summary>
      Base.Model.IModel IModelContainer.Model {
         get {
           return this.Model;
         }
         set {
           // The cast throws InvalidCastException for a model of another type; null clears Model.
           this.Model = (DienststellenAngabenModel)value;
         }
      }

      /// <summary>
      ///  gibt an wie häufig sich die Collections im Model pro Durchlauf des Timers geändert haben
      ///  Wird verwendet um während des Handlings von Collectionänderungen keine (weitere) Validation zu starten
      ///  (default = 0)
      /// </summary>
      public Int32 CollectionModifiedCount { get; set; }

      /// <summary>
      /// ein übergeordneter ViewModelTreeManager der IIModelContainer hält
      /// </summary>
      public IModelContainer ParentViewModel { get; set; }

      /// <summary>
      /// alle untergerodneten ViewModelTreeManager (die IIModelContainer halten)
      /// </summary>
      public IEnumerable<IModelContainer> SubViewModels {
         get {
           // A new empty array per call: this screen has no child containers.
           return new IModelContainer[] { };
         }
      }

      /// <summary>
      /// Collections des Models die IList implementieren
      /// </summary>
      public IEnumerable<IList> Collections {
         get {
            // Also empty on each call, so no model collections are tracked for this screen.
            return new IList[] { };
            }
      }

      #endregion

      #region ViewModel-Eigenschaften (implementiert die ModelPropertys aus den Models)

        #region Initialize - ViewModel Eigenschaften

        private void InitializeViewModel() {
        }

        private void LoadModelData() {
            // A null guard only; there is no derived state to fill from the model.
            if (this.Model == null) {
                return;
            }
        }

        #endregion

      #region DienststellenAngabenModel - Eigenschaften

      public String DienststelleLotusNotesBW {
         get {
            if (this.Model == null) { return null; }
            // Reads under Model.Lock, the lock every setter here takes while writing, and yields
            // null when no model is attached.
            lock (Model.Lock) { return this.Model.DienststelleLotusNotesBW; }
         }
         set {
           // String.Equals compares ordinally. Null equals null, but null and "" differ, so a
           // binding that turns an untouched null field into "" counts as a change and sets
           // IsChanged.
           if (this.Model != null && !String.Equals(this.Model.DienststelleLotusNotesBW, value)) {
              lock (Model.Lock) { this.Model.DienststelleLotusNotesBW = value; }
              NotifyOfPropertyChange("DienststelleLotusNotesBW");
              IsChanged = true;
            }
         }
      }

      public String DienststelleTelefon {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DienststelleTelefon; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.DienststelleTelefon, value)) {
              lock (Model.Lock) { this.Model.DienststelleTelefon = value; }
              NotifyOfPropertyChange("DienststelleTelefon");
              IsChanged = true;
            }
         }
      }

      public String DienststelleKennzahl {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DienststelleKennzahl; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.DienststelleKennzahl, value)) {
              lock (Model.Lock) { this.Model.DienststelleKennzahl = value; }
              NotifyOfPropertyChange("DienststelleKennzahl");
              IsChanged = true;
            }
         }
      }

      public String DienststelleStrasse {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DienststelleStrasse; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.DienststelleStrasse, value)) {
              lock (Model.Lock) { this.Model.DienststelleStrasse = value; }
              NotifyOfPropertyChange("DienststelleStrasse");
              IsChanged = true;
            }
         }
      }

      public String DienststelleLeitzahlAlt {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DienststelleLeitzahlAlt; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.DienststelleLeitzahlAlt, value)) {
              // A value written here is only saved and cleared by OnModelLoaded when a model
              // carrying it is assigned, not when it is typed in.
              lock (Model.Lock) { this.Model.DienststelleLeitzahlAlt = value; }
              NotifyOfPropertyChange("DienststelleLeitzahlAlt");
              IsChanged = true;
            }
         }
      }

      public String DienststelleOrt {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DienststelleOrt; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.DienststelleOrt, value)) {
              lock (Model.Lock) { this.Model.DienststelleOrt = value; }
              NotifyOfPropertyChange("DienststelleOrt");
              IsChanged = true;
            }
         }
      }

      public String DienststellePLZ {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DienststellePLZ; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.DienststellePLZ, value)) {
              lock (Model.Lock) { this.Model.DienststellePLZ = value; }
              NotifyOfPropertyChange("DienststellePLZ");
              IsChanged = true;
            }
         }
      }

      public String DienststelleSiBe {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DienststelleSiBe; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.DienststelleSiBe, value)) {
              lock (Model.Lock) { this.Model.DienststelleSiBe = value; }
              NotifyOfPropertyChange("DienststelleSiBe");
              IsChanged = true;
            }
         }
      }

      public String DienststellenBezeichnung {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DienststellenBezeichnung; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.DienststellenBezeichnung, value)) {
              lock (Model.Lock) { this.Model.DienststellenBezeichnung = value; }
              NotifyOfPropertyChange("DienststellenBezeichnung");
              IsChanged = true;
            }
         }
      }

      public String DienststellenNummerSiBe {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DienststellenNummerSiBe; }
         }
         set {
           // This change also involves ObjektIdDesStrukturelements, through the dependency
           // registered in the constructor.
           if (this.Model != null && !String.Equals(this.Model.DienststellenNummerSiBe, value)) {
              lock (Model.Lock) { this.Model.DienststellenNummerSiBe = value; }
              NotifyOfPropertyChange("DienststellenNummerSiBe");
              IsChanged = true;
            }
         }
      }

      public MDMADPlace MADStelle {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.MADStelle; }
         }
         set {
           // The change check goes through MDValue.Equals rather than String.Equals, because the
           // value is a master-data entry.
           if (this.Model != null && !MDValue.Equals(this.Model.MADStelle, value)) {
              lock (Model.Lock) { this.Model.MADStelle = value; }
              NotifyOfPropertyChange("MADStelle");
              IsChanged = true;
            }
         }
      }

      public String ObjektIdDesStrukturelements {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.ObjektIdDesStrukturelements; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.ObjektIdDesStrukturelements, value)) {
              lock (Model.Lock) { this.Model.ObjektIdDesStrukturelements = value; }
              NotifyOfPropertyChange("ObjektIdDesStrukturelements");
              IsChanged = true;
            }
         }
      }

      public String DocumentId {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.DocumentId; }
         }
         set {
           if (this.Model != null && !String.Equals(this.Model.DocumentId, value)) {
              lock (Model.Lock) { this.Model.DocumentId = value; }
              NotifyOfPropertyChange("DocumentId");
              IsChanged = true;
            }
         }
      }

      #endregion

      #region Validierung

      /// <summary>
      /// Validiert die Modelproperty
      /// </summary>
      /// <param name="propertyName"></param>
      /// <returns></returns>
      protected override Base.Validation.ValidationResult OnValidateModelProperty(String propertyName) {
         // Null is returned without a model or for an unlisted name (Datum goes through
         // OnValidateViewModelProperty). Otherwise Validator checks the named model property.
         Base.Validation.ValidationResult vr = null;
         if (this.Model != null) {
            switch (propertyName) {
               case "DienststelleLotusNotesBW":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DienststelleTelefon":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DienststelleKennzahl":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DienststelleStrasse":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DienststelleLeitzahlAlt":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DienststelleOrt":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DienststellePLZ":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DienststelleSiBe":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DienststellenBezeichnung":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DienststellenNummerSiBe":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "MADStelle":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "ObjektIdDesStrukturelements":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "DocumentId":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               default:
                  break;
            }
         }
         return vr;
      }
      /// <summary>
      /// Validiert die Gesamte Model
      /// </summary>
      /// <returns></returns>
      protected override Base.Validation.ValidationResult OnValidateModel() {
         // Validates the whole model in one call, with no null check here.
         return Validator.ValidateObject(this.Model);
      }
      #endregion
      #endregion
   }
}
