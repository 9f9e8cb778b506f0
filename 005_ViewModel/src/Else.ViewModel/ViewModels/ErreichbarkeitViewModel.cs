/*
 * Wraps an ErreichbarkeitModel for the view and holds two child contact view models, KontaktBp and
 * KontaktMbp, which are resolved from the IoC container at construction and linked back to this
 * instance. Assigning Model hands the model's KontaktBp and KontaktMbp to those children and then
 * calls OnModelLoaded. GetActivityUpdater reports whether any of the nine Mbp contact fields holds
 * text, and it hands back UpdateActivity. That callback clears or resets those fields depending on
 * IstMbpAktiv and then revalidates the navigator entry. Validation of the three model properties
 * goes to Validator, run against the model.
 */
using Caliburn.Micro;
using Else.Base.Validation;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Else.ViewModel.ViewModels
{
    public class ErreichbarkeitViewModel : ValidatableScreen, IErreichbarkeit
    {
        #region KonstruktorenDestruktoren

        /// <summary>
        /// The children must exist before Model is first assigned, because the Model setter casts
        /// KontaktBp and KontaktMbp to IModelContainer and assigns to them without a null check.
        /// </summary>
        public ErreichbarkeitViewModel()
            : base()
        {
            InitializeViewModel();
        }

        #endregion

        #region oeffentliche_Methoden
        /// <summary>
        /// Both parameters are ref. hasData becomes true as soon as one Mbp field is non-null and
        /// non-empty: only EmailPrivat = "a" gives true, while all nine null or "" gives false.
        /// updater receives UpdateActivity so the caller can run it later. KontaktMbp must be
        /// non-null when this is called.
        /// </summary>
        public void GetActivityUpdater(ref bool hasData,
            ref Action<bool?, bool> updater)
        {
            hasData = ((!string.IsNullOrEmpty(KontaktMbp.UhrzeitVonBisBeruf)) ||
                       (!string.IsNullOrEmpty(KontaktMbp.TelefonnummerBeruf)) ||
                       (!string.IsNullOrEmpty(KontaktMbp.MobilfunknummerBeruf)) ||
                       (!string.IsNullOrEmpty(KontaktMbp.EmailBeruf)) ||
                       (!string.IsNullOrEmpty(KontaktMbp.UhrzeitVonBisPrivat)) ||
                       (!string.IsNullOrEmpty(KontaktMbp.TelefonnummerPrivat)) ||
                       (!string.IsNullOrEmpty(KontaktMbp.MobilfunknummerPrivat)) ||
                       (!string.IsNullOrEmpty(KontaktMbp.EmailPrivat)) ||
                       (!string.IsNullOrEmpty(KontaktMbp.WeitereEmailPrivat)));
            updater = UpdateActivity;
        }
        #endregion

        #region private_Methoden

        /// <summary>
        /// When the Mbp section is inactive, all nine Mbp fields are nulled. When it is active and
        /// direct is true, only the two landline numbers are set to "". In every case the two
        /// notifications and the navigator validation run afterwards, so bindings and the navigator
        /// entry reflect the new field values.
        /// </summary>
        private void UpdateActivity(bool? entfaellt, bool direct)
        {
            if (!IstMbpAktiv)
            {
                // The nine fields are cleared together under Lock, so no other holder of that lock
                // sees a half-cleared contact.
                lock (Lock)
                {
                    KontaktMbp.UhrzeitVonBisBeruf = null;
                    KontaktMbp.TelefonnummerBeruf = null;
                    KontaktMbp.MobilfunknummerBeruf = null;
                    KontaktMbp.EmailBeruf = null;
                    KontaktMbp.UhrzeitVonBisPrivat = null;
                    KontaktMbp.TelefonnummerPrivat = null;
                    KontaktMbp.MobilfunknummerPrivat = null;
                    KontaktMbp.EmailPrivat = null;
                    KontaktMbp.WeitereEmailPrivat = null;
                }
            }
            else if (direct)
            {
                KontaktMbp.TelefonnummerBeruf = "";
                KontaktMbp.TelefonnummerPrivat = "";
            }
            NotifyOfPropertyChange(() => IstMbpAktiv);
            NotifyOfPropertyChange(() => KontaktMbp);
            DocumentModel.ValidateNavigator(Model, NavigatorItemId.ErreichbarkeitenMbp);
        }

        /// <summary>
        /// Without a model this reports false, which sends UpdateActivity into its clearing branch.
        /// </summary>
        public bool IstMbpAktiv
        {
            get
            {
                if (Model != null)
                {
                    return Model.IstMbpAktiv();
                }
                return false;
            }
        }

        #endregion
        #region Modell

        /// <summary>
        /// Returns true only for KontaktBp, KontaktMbp and DocumentId; a null or empty name gives
        /// false.
        /// </summary>
        static public bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case nameof(KontaktBp):
                    case nameof(KontaktMbp):
                    case nameof(DocumentId):
                        return true;
                }
            }
            return false;
        }

        private ErreichbarkeitModel model;
        /// <summary>
        /// Assigning the current reference again does nothing, so it raises no notification and
        /// leaves IsChanged alone. On a new model the children get the model's own contact models,
        /// or null when the model is null. OnModelLoaded runs last, so the children are already
        /// wired when it runs.
        /// </summary>
        public ErreichbarkeitModel Model
        {
            set
            {
                if (!ReferenceEquals(model, value))
                {
                    model = value;
                    NotifyOfPropertyChange(nameof(Model));
                    IsChanged = true;
                    LoadModelData();
                    ((IModelContainer)KontaktBp).Model = Model != null ? Model.KontaktBp : null;
                    ((IModelContainer)KontaktMbp).Model = Model != null ? Model.KontaktMbp : null;
                    OnModelLoaded();
                }
            }
            get
            {
                return model;
            }
        }
        /// <summary>
        /// The cast means a model of any other type throws InvalidCastException, while null passes
        /// through and detaches the children.
        /// </summary>
        Else.Base.Model.IModel IModelContainer.Model
        {
            get { return Model; }
            set { Model = (ErreichbarkeitModel)value; }
        }

        #endregion

        #region IModelContainer
        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Yields KontaktBp first and then KontaktMbp, skipping either one when it is null.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                if (KontaktBp != null)
                    yield return KontaktBp;

                if (KontaktMbp != null)
                    yield return KontaktMbp;
            }
        }

        public int CollectionModifiedCount { get; set; } = 0;

        /// <summary>
        /// This view model owns no lists, so the sequence is always empty.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                yield break;
            }
        }

        #endregion

        #region Events


        #endregion

        #region ViewModelHandling

        /// <summary>
        /// Each child gets this instance as ParentViewModel, so it can reach back to this view
        /// model.
        /// </summary>
        private void InitializeViewModel()
        {
            _KontaktBp = IoC.Get<ITelefonEmailKontakt>();
            ((IModelContainer)_KontaktBp).ParentViewModel = this;
            _KontaktMbp = IoC.Get<ITelefonEmailKontakt>();
            ((IModelContainer)_KontaktMbp).ParentViewModel = this;
        }

        private void LoadModelData()
        {
            ErreichbarkeitModel model = Model;
        }

        ITelefonEmailKontakt _KontaktBp;
        /// <summary>
        /// The new child is always stored. It is given Model.KontaktBp, announced, and marks
        /// IsChanged only when both it and Model are non-null; with no model the replacement is
        /// silent.
        /// </summary>
        public ITelefonEmailKontakt KontaktBp
        {
            set
            {
                _KontaktBp = value;
                if ((KontaktBp != null) && (Model != null))
                {
                    ((IModelContainer)KontaktBp).Model = Model.KontaktBp;
                    NotifyOfPropertyChange(() => KontaktBp);
                    IsChanged = true;
                }
            }
            get
            {
                return _KontaktBp;
            }
        }

        ITelefonEmailKontakt _KontaktMbp;
        public ITelefonEmailKontakt KontaktMbp
        {
            set
            {
                _KontaktMbp = value;
                if ((KontaktMbp != null) && (Model != null))
                {
                    ((IModelContainer)KontaktMbp).Model = Model.KontaktMbp;
                    NotifyOfPropertyChange(() => KontaktMbp);
                    IsChanged = true;
                }
            }
            get
            {
                return _KontaktMbp;
            }
        }

        /// <summary>
        /// Without a model, get returns null and set is ignored. string.Equals compares ordinally,
        /// so changing "A" to "a" counts as a change and sets IsChanged. The comparison itself runs
        /// outside Model.Lock.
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
                if ((Model != null) && !string.Equals(Model.DocumentId, value))
                {
                    lock (Model.Lock)
                    {
                        Model.DocumentId = value;
                    }
                    NotifyOfPropertyChange(() => DocumentId);
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Each of the three model properties is validated by name against Model. Any other name,
        /// or a null Model, yields null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult validationResult = null;
            if (Model != null)
            {
                switch (propertyName)
                {
                    case nameof(KontaktBp):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;

                    case nameof(KontaktMbp):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;

                    case nameof(DocumentId):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;
                }
            }

            return validationResult;
        }

        /// <summary>
        /// Validates the whole model object rather than one property.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(Model);
        }

        #endregion
    }
}
