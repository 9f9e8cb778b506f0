/*
 * Exposes the three fields of a BeziehungenVerfassungsfeindlicheOrganisationenModel (two nullable
 * flags and DocumentId) as bindable properties for a validatable screen. Setting Model replaces
 * the backing object and notifies. Each property then reads and writes that object under its Lock,
 * notifying and setting IsChanged only when the value really differs. The same three names are
 * accepted by IsModelProperty and by OnValidateModelProperty, which hands them to Validator for
 * the model. Through IModelContainer the screen joins a container tree as a leaf that reports no
 * collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Else.Base.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.Model.Interfaces;
using Else.Model.Models;

namespace Else.ViewModel.ViewModels {

    public class BeziehungenVerfassungsfeindlicheOrganisationenViewModel : ValidatableScreen, IBeziehungenVerfassungsfeindlicheOrganisationen {

        #region Constructor

        /// <summary>
        /// Nothing is set up here, because InitializeViewModel is empty; properties return null
        /// until Model is given.
        /// </summary>
        public BeziehungenVerfassungsfeindlicheOrganisationenViewModel()
            : base() {
            InitializeViewModel();
        }

        #endregion

        #region Static Helper Methods


        /// <summary>
        /// Static check for names that are backed by model fields. A null or empty name and every
        /// name outside these three return false. Keep this list and the switch in
        /// OnValidateModelProperty in step.
        /// </summary>
        public static Boolean IsModelProperty(String propertyName) {
            if (!String.IsNullOrEmpty(propertyName)) {
                switch (propertyName) {
                    case "Beziehungen": return true;
                    case "Gespraech": return true;
                    case "DocumentId": return true;
                    default: break;
                }
            }
            return false;
        }

        #endregion

        #region Model-Eigenschaften

        private BeziehungenVerfassungsfeindlicheOrganisationenModel model = null;
        public BeziehungenVerfassungsfeindlicheOrganisationenModel Model {
            get {
                return this.model;
            }
            set {
                // Compared by reference, so reassigning the current instance is ignored. A
                // different object, or null, marks the screen changed and runs LoadModelData and
                // then OnModelLoaded.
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
           // A model of any other type makes the cast throw InvalidCastException; null is accepted
           // and clears Model.
           this.Model = (BeziehungenVerfassungsfeindlicheOrganisationenModel)value;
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
           // Each call builds a new empty array: no child containers hang below this screen.
           return new IModelContainer[] { };
         }
      }

      /// <summary>
      /// Collections des Models die IList implementieren
      /// </summary>
      public IEnumerable<IList> Collections {
         get {
            // Likewise empty on each call, so no model collections take part in collection
            // tracking.
            return new IList[] { };
            }
      }

      #endregion

      #region ViewModel-Eigenschaften (implementiert die ModelPropertys aus den Models)

        #region Initialize - ViewModel Eigenschaften

        private void InitializeViewModel() {
        }

        private void LoadModelData() {
            // Returns at once without a model and otherwise does nothing, as there is no derived
            // state to load.
            if (this.Model == null) {
                return;
            }
        }

        #endregion

      #region BeziehungenVerfassungsfeindlicheOrganisationenModel - Eigenschaften

      public Boolean? Beziehungen {
         get {
            if (this.Model == null) { return null; }
            // Null when no model is attached; otherwise the value is read under Model.Lock, which
            // the setter also holds.
            lock (Model.Lock) { return this.Model.Beziehungen; }
         }
         set {
           // Object.Equals compares the nullable values, so writing an equal value (null over
           // null, false over false) raises nothing. Without a model the write is ignored.
           if (this.Model != null && !Object.Equals(this.Model.Beziehungen, value)) {
              lock (Model.Lock) { this.Model.Beziehungen = value; }
              NotifyOfPropertyChange("Beziehungen");
              IsChanged = true;
            }
         }
      }

      public Boolean? Gespraech {
         get {
            if (this.Model == null) { return null; }
            lock (Model.Lock) { return this.Model.Gespraech; }
         }
         set {
           if (this.Model != null && !Object.Equals(this.Model.Gespraech, value)) {
              lock (Model.Lock) { this.Model.Gespraech = value; }
              NotifyOfPropertyChange("Gespraech");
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
         // Null is returned when no model is attached or the name is not one of the three fields;
         // otherwise Validator validates that single property.
         Base.Validation.ValidationResult vr = null;
         if (this.Model != null) {
            switch (propertyName) {
               case "Beziehungen":
                  vr = Validator.ValidateProperty(this.Model, propertyName);
                  break;
               case "Gespraech":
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
         // Whole-model validation, passed to Validator without a null check here.
         return Validator.ValidateObject(this.Model);
      }
      #endregion
      #endregion
   }
}
