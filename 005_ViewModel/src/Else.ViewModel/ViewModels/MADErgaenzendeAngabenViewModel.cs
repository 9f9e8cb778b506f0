/*
 * Combines seven child view models, resolved from the Caliburn.Micro IoC container at
 * construction, with two string properties of a MADErgaenzendeAngabenModel. Assigning Model hands
 * each child the matching sub-object of the new model, or null, so one assignment updates the
 * whole tree. Each child holds this instance as ParentViewModel, and SubViewModels lists the
 * children. Two children resolved through the same interface get different texts under one key.
 * The string properties read and write the model under its Lock, and validation is handed to
 * Validator for each of the nine named properties or for the whole model.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Caliburn.Micro;

using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;

using Else.Base.Validation;

using Else.ResourceLib.Properties;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Implements IMADErgaenzendeAngaben. Child view models are held behind interfaces, so the
    /// container decides which concrete types are used.
    /// </summary>
    public class MADErgaenzendeAngabenViewModel : ValidatableScreen, IMADErgaenzendeAngaben
    {
        #region Constructor

        public MADErgaenzendeAngabenViewModel()
        {
            // InitializeViewModel must run first. ProvideDocumentTexts dereferences two child view
            // models that stay null until the container resolves them, so reversing the calls
            // would throw NullReferenceException.
            this.InitializeViewModel();
            this.ProvideDocumentTexts();
        }

        #endregion Constructor

        #region DocumentTexts

        /// <summary>
        /// Both children are resolved as IAuskunftspersonen and get different texts under the same
        /// key. The texts stay separate only if the container returned two separate instances.
        /// Casting to ValidatableScreen throws InvalidCastException if a resolved implementation
        /// does not derive from it.
        /// </summary>
        private void ProvideDocumentTexts()
        {
            ((ValidatableScreen)(object)this.EigeneAuskunftsPersonen).DocumentText.Add("AuskunftsPersonBeziehung", Resources.const_Ihre_Beziehung);
            ((ValidatableScreen)(object)this.PartnerAuskunftsPersonen).DocumentText.Add("AuskunftsPersonBeziehung", Resources.const_Beziehung_Ehegatte_Lebenspartner_Lebensgefaehrte);
        }

        #endregion DocumentTexts


        #region FieldNames

        /// <summary>
        /// Returns true for exactly nine names: the seven child view models plus
        /// ZusaetzlicheAngaben and DocumentId. Null, empty and any other name give false, and
        /// matching is case-sensitive.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case nameof(AngabenZuKindern):
                        return true;

                    case nameof(AngabenZuGeschwistern):
                        return true;

                    case nameof(AbgeschlosseneVerfahren):
                        return true;

                    case nameof(KontakteNachrichtendiensteMAD):
                        return true;

                    case nameof(ZusaetzlicheAngaben):
                        return true;

                    case nameof(EigeneAuskunftsPersonen):
                        return true;

                    case nameof(PartnerAuskunftsPersonen):
                        return true;

                    case nameof(ErgaenzendeAngaben):
                        return true;

                    case nameof(DocumentId):
                        return true;

                }
            }
            return false;
        }

        #endregion FieldNames

        #region Model

        private MADErgaenzendeAngabenModel model;

        public MADErgaenzendeAngabenModel Model
        {
            get
            {
                return model;
            }
            set
            {
                // This is a reference comparison, so assigning the same model again skips all the
                // steps below, including rebinding the children.
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange(nameof(Model));
                    IsChanged = true;
                    this.LoadModelData();
                    // Each child gets the matching sub-object of the new model, or null when the
                    // model is cleared, so no child keeps pointing into a replaced model. These
                    // lines call the children's own Model setters, not this class's child setters,
                    // so they raise no notification for the child properties here. Every child
                    // must be non-null at this point.
                    this.AngabenZuKindern.Model = Model != null ? Model.AngabenZuKindern : null;
                    this.AngabenZuGeschwistern.Model = Model != null ? Model.AngabenZuGeschwistern : null;
                    this.AbgeschlosseneVerfahren.Model = Model != null ? Model.AbgeschlosseneVerfahren : null;
                    this.KontakteNachrichtendiensteMAD.Model = Model != null ? Model.KontakteNachrichtendiensteMAD : null;
                    this.EigeneAuskunftsPersonen.Model = Model != null ? Model.EigeneAuskunftsPersonen : null;
                    this.PartnerAuskunftsPersonen.Model = Model != null ? Model.PartnerAuskunftsPersonen : null;
                    this.ErgaenzendeAngaben.Model = Model != null ? Model.ErgaenzendeAngaben : null;
                    // OnModelLoaded runs last, so by then every child already holds its sub-model.
                    OnModelLoaded();

                }
            }
        }

        Else.Base.Model.IModel IModelContainer.Model
        {
            get
            {
                return this.Model;
            }
            set
            {
                // The cast throws InvalidCastException for an IModel of any other type, while null
                // passes through and clears the model and all child models.
                this.Model = (MADErgaenzendeAngabenModel)value;
            }
        }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Yields up to seven children in a fixed order and skips any that are null.
        /// ZusaetzlicheAngaben and DocumentId are plain values, not view models, so they never
        /// appear.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                if (this.AngabenZuKindern != null)
                {
                    yield return this.AngabenZuKindern;
                }
                if (this.AngabenZuGeschwistern != null)
                {
                    yield return this.AngabenZuGeschwistern;
                }
                if (this.AbgeschlosseneVerfahren != null)
                {
                    yield return this.AbgeschlosseneVerfahren;
                }
                if (this.KontakteNachrichtendiensteMAD != null)
                {
                    yield return this.KontakteNachrichtendiensteMAD;
                }
                if (this.EigeneAuskunftsPersonen != null)
                {
                    yield return this.EigeneAuskunftsPersonen;
                }
                if (this.PartnerAuskunftsPersonen != null)
                {
                    yield return this.PartnerAuskunftsPersonen;
                }
                if (this.ErgaenzendeAngaben != null)
                {
                    yield return this.ErgaenzendeAngaben;
                }
            }
        }

        public int CollectionModifiedCount
        {
            get;
            set;
        }

        /// <summary>
        /// No collections: the iterator ends at once and yields an empty sequence.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                // if you'd like to know what this line does exactly:
                // https://docs.microsoft.com/en-us/dotnet/csharp/language-reference/keywords/iterators
                yield break;
            }
        }

        #endregion Model

        #region SubModels & Collections

        #region InitializeViewModel

        private void InitializeViewModel()
        {
            // Writes the backing fields directly, bypassing the setters, so construction raises no
            // notifications and leaves IsChanged untouched. Model is still null here, so the
            // setters would not bind anything anyway.
            this._AngabenZuKindern = IoC.Get<IKinder>();
            // The back-link to this instance is set right after each resolve, before any model is
            // assigned.
            this._AngabenZuKindern.ParentViewModel = this;
            this._AngabenZuGeschwistern = IoC.Get<IGeschwister>();
            this._AngabenZuGeschwistern.ParentViewModel = this;
            this._AbgeschlosseneVerfahren = IoC.Get<IAbgeschlosseneVerfahren>();
            this._AbgeschlosseneVerfahren.ParentViewModel = this;
            this._KontakteNachrichtendiensteMAD = IoC.Get<IMADKontakteNachrichtendienste>();
            this._KontakteNachrichtendiensteMAD.ParentViewModel = this;
            this._EigeneAuskunftsPersonen = IoC.Get<IAuskunftspersonen>();
            this._EigeneAuskunftsPersonen.ParentViewModel = this;
            // This is a second resolve of the same interface. The partner instance must differ
            // from the own instance, or both properties would share one sub-model and one text.
            this._PartnerAuskunftsPersonen = IoC.Get<IAuskunftspersonen>();
            this._PartnerAuskunftsPersonen.ParentViewModel = this;
            this._ErgaenzendeAngaben = IoC.Get<IErgaenzendeAngaben>();
            this._ErgaenzendeAngaben.ParentViewModel = this;
        }

        #endregion InitializeViewModel

        #region LoadModelData

        private void LoadModelData()
        {
            var model = this.Model;

        }

        #endregion LoadModelData

        #region AngabenZuKindern
        private IKinder _AngabenZuKindern;

        public IKinder AngabenZuKindern
        {
            get
            {
                return _AngabenZuKindern;
            }
            set
            {
                // The field is always replaced. The child is bound to the current sub-model,
                // notified and marked changed only when both the new child and Model are non-null.
                // Assigning null, or assigning before a model exists, stays silent. With no
                // equality check, reassigning the same child still sets IsChanged.
                _AngabenZuKindern = value;
                if (AngabenZuKindern != null && Model != null)
                {
                    this.AngabenZuKindern.Model = this.Model.AngabenZuKindern;
                    NotifyOfPropertyChange(nameof(AngabenZuKindern));
                    IsChanged = true;
                }
            }
        }
        #endregion AngabenZuKindern

        #region AngabenZuGeschwistern
        private IGeschwister _AngabenZuGeschwistern;

        public IGeschwister AngabenZuGeschwistern
        {
            get
            {
                return _AngabenZuGeschwistern;
            }
            set
            {
                // Binding at assignment gives a replacement child the current sub-model at once.
                // Later Model assignments rebind it through the Model setter.
                _AngabenZuGeschwistern = value;
                if (AngabenZuGeschwistern != null && Model != null)
                {
                    this.AngabenZuGeschwistern.Model = this.Model.AngabenZuGeschwistern;
                    NotifyOfPropertyChange(nameof(AngabenZuGeschwistern));
                    IsChanged = true;
                }
            }
        }
        #endregion AngabenZuGeschwistern

        #region AbgeschlosseneVerfahren
        private IAbgeschlosseneVerfahren _AbgeschlosseneVerfahren;

        public IAbgeschlosseneVerfahren AbgeschlosseneVerfahren
        {
            get
            {
                return _AbgeschlosseneVerfahren;
            }
            set
            {
                _AbgeschlosseneVerfahren = value;
                if (AbgeschlosseneVerfahren != null && Model != null)
                {
                    this.AbgeschlosseneVerfahren.Model = this.Model.AbgeschlosseneVerfahren;
                    NotifyOfPropertyChange(nameof(AbgeschlosseneVerfahren));
                    IsChanged = true;
                }
            }
        }
        #endregion AbgeschlosseneVerfahren

        #region KontakteNachrichtendiensteMAD
        private IMADKontakteNachrichtendienste _KontakteNachrichtendiensteMAD;

        public IMADKontakteNachrichtendienste KontakteNachrichtendiensteMAD
        {
            get
            {
                return _KontakteNachrichtendiensteMAD;
            }
            set
            {
                // Same rule as the other child setters: without a model, a new child stays unbound
                // until Model is assigned.
                _KontakteNachrichtendiensteMAD = value;
                if (KontakteNachrichtendiensteMAD != null && Model != null)
                {
                    this.KontakteNachrichtendiensteMAD.Model = this.Model.KontakteNachrichtendiensteMAD;
                    NotifyOfPropertyChange(nameof(KontakteNachrichtendiensteMAD));
                    IsChanged = true;
                }
            }
        }
        #endregion KontakteNachrichtendiensteMAD

        #region ZusaetzlicheAngaben

        public string ZusaetzlicheAngaben
        {
            get
            {
                // Without a model the getter returns null; reads share the Lock with writes.
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.ZusaetzlicheAngaben;
                    }
                }
                return default;
            }
            set
            {
                // The ordinal, case-sensitive comparison means null to an empty string counts as a
                // change. With no model the value is dropped and nothing is notified.
                if (this.Model != null && !string.Equals(this.Model.ZusaetzlicheAngaben, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.ZusaetzlicheAngaben = value;
                    }
                    // The notification is raised after the lock is released.
                    NotifyOfPropertyChange(nameof(ZusaetzlicheAngaben));
                    IsChanged = true;
                }
            }
        }
        #endregion ZusaetzlicheAngaben

        #region EigeneAuskunftsPersonen
        private IAuskunftspersonen _EigeneAuskunftsPersonen;

        public IAuskunftspersonen EigeneAuskunftsPersonen
        {
            get
            {
                return _EigeneAuskunftsPersonen;
            }
            set
            {
                // No check keeps this child distinct from PartnerAuskunftsPersonen, so assigning
                // the same instance to both properties is allowed.
                _EigeneAuskunftsPersonen = value;
                if (EigeneAuskunftsPersonen != null && Model != null)
                {
                    this.EigeneAuskunftsPersonen.Model = this.Model.EigeneAuskunftsPersonen;
                    NotifyOfPropertyChange(nameof(EigeneAuskunftsPersonen));
                    IsChanged = true;
                }
            }
        }
        #endregion EigeneAuskunftsPersonen

        #region PartnerAuskunftsPersonen
        private IAuskunftspersonen _PartnerAuskunftsPersonen;

        public IAuskunftspersonen PartnerAuskunftsPersonen
        {
            get
            {
                return _PartnerAuskunftsPersonen;
            }
            set
            {
                _PartnerAuskunftsPersonen = value;
                if (PartnerAuskunftsPersonen != null && Model != null)
                {
                    this.PartnerAuskunftsPersonen.Model = this.Model.PartnerAuskunftsPersonen;
                    NotifyOfPropertyChange(nameof(PartnerAuskunftsPersonen));
                    IsChanged = true;
                }
            }
        }
        #endregion PartnerAuskunftsPersonen

        #region ErgaenzendeAngaben
        private IErgaenzendeAngaben _ErgaenzendeAngaben;

        public IErgaenzendeAngaben ErgaenzendeAngaben
        {
            get
            {
                return _ErgaenzendeAngaben;
            }
            set
            {
                _ErgaenzendeAngaben = value;
                if (ErgaenzendeAngaben != null && Model != null)
                {
                    this.ErgaenzendeAngaben.Model = this.Model.ErgaenzendeAngaben;
                    NotifyOfPropertyChange(nameof(ErgaenzendeAngaben));
                    IsChanged = true;
                }
            }
        }
        #endregion ErgaenzendeAngaben

        #endregion SubModels & Collections

        #region DocumentId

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
                return default;
            }
            set
            {
                // Same comparison rule as ZusaetzlicheAngaben: ordinal, and dropped silently when
                // there is no model.
                if (this.Model != null && !string.Equals(this.Model.DocumentId, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.DocumentId = value;
                    }
                    NotifyOfPropertyChange(nameof(DocumentId));
                    IsChanged = true;
                }
            }
        }
        #endregion DocumentId

        #region ValidatableScreen

        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            // Stays null for names outside the nine model properties and when no model is set.
            ValidationResult result = null;

            if (this.Model != null)
            {
                switch (propertyName)
                {
                    case nameof(AngabenZuKindern):
                        // Child names are validated as properties of this model, so the rules that
                        // apply are those on the model's sub-object references, not the children's
                        // own validation.
                        result = Validator.ValidateProperty<MADErgaenzendeAngabenModel>(this.Model, propertyName);
                        break;

                    case nameof(AngabenZuGeschwistern):
                        result = Validator.ValidateProperty<MADErgaenzendeAngabenModel>(this.Model, propertyName);
                        break;

                    case nameof(AbgeschlosseneVerfahren):
                        result = Validator.ValidateProperty<MADErgaenzendeAngabenModel>(this.Model, propertyName);
                        break;

                    case nameof(KontakteNachrichtendiensteMAD):
                        result = Validator.ValidateProperty<MADErgaenzendeAngabenModel>(this.Model, propertyName);
                        break;

                    case nameof(ZusaetzlicheAngaben):
                        result = Validator.ValidateProperty<MADErgaenzendeAngabenModel>(this.Model, propertyName);
                        break;

                    case nameof(EigeneAuskunftsPersonen):
                        result = Validator.ValidateProperty<MADErgaenzendeAngabenModel>(this.Model, propertyName);
                        break;

                    case nameof(PartnerAuskunftsPersonen):
                        result = Validator.ValidateProperty<MADErgaenzendeAngabenModel>(this.Model, propertyName);
                        break;

                    case nameof(ErgaenzendeAngaben):
                        result = Validator.ValidateProperty<MADErgaenzendeAngabenModel>(this.Model, propertyName);
                        break;

                    case nameof(DocumentId):
                        result = Validator.ValidateProperty<MADErgaenzendeAngabenModel>(this.Model, propertyName);
                        break;

                }
            }

            return result;
        }

        protected override ValidationResult OnValidateModel()
        {
            // There is no null check here, unlike per-property validation: Model is passed as it
            // is.
            return Validator.ValidateObject<MADErgaenzendeAngabenModel>(this.Model);
        }

        #endregion ValidatableScreen

    }
}
