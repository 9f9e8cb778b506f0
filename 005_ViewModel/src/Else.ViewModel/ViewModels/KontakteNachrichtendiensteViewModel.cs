/*
 * Exposes the three fields of a KontakteNachrichtendiensteModel (two nullable flags and a document
 * id) as bindable properties. Each property reads and writes straight through to the model while
 * holding the model's Lock object. Assigning Model replaces the whole backing object, raises a
 * notification, marks the screen changed and calls OnModelLoaded. Each property setter then raises
 * its own notification and sets IsChanged. Validation is handed to Validator, either for one
 * property name or for the whole model, and both the child view model and collection sequences are
 * empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Caliburn.Micro;

using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;

using Else.Base.Validation;

namespace Else.ViewModel.ViewModels
{
    public class KontakteNachrichtendiensteViewModel : ValidatableScreen, IKontakteNachrichtendienste
    {
        #region Constructor

        public KontakteNachrichtendiensteViewModel()
        {
            this.InitializeViewModel();
        }

        #endregion Constructor

        #region FieldNames

        /// <summary>
        /// Returns true for exactly the three names whose values live in the model. Null, empty and
        /// any other name, such as "Model" or "IsChanged", give false. The switch is
        /// case-sensitive, so "kontakte" gives false.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case nameof(Kontakte):
                        return true;

                    case nameof(Gespraech):
                        return true;

                    case nameof(DocumentId):
                        return true;

                }
            }
            return false;
        }

        #endregion FieldNames

        #region Model

        private KontakteNachrichtendiensteModel model;

        public KontakteNachrichtendiensteModel Model
        {
            get
            {
                return model;
            }
            set
            {
                // This is a reference comparison: assigning the same instance again does nothing.
                // Any different instance, including null, raises a notification, sets IsChanged
                // and reruns the load steps, so loading a model itself counts as a change.
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange(nameof(Model));
                    IsChanged = true;
                    // LoadModelData runs before the OnModelLoaded hook, so anything it prepares is
                    // ready when the hook runs.
                    this.LoadModelData();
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
                // passes through and clears the model.
                this.Model = (KontakteNachrichtendiensteModel)value;
            }
        }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// There are no child view models: the iterator ends at once and yields an empty sequence,
        /// unlike the parent view model that lists its children.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                // if you'd like to know what this line does exactly:
                // https://docs.microsoft.com/en-us/dotnet/csharp/language-reference/keywords/iterators
                yield break;
            }
        }

        public int CollectionModifiedCount
        {
            get;
            set;
        }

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

        }

        #endregion InitializeViewModel

        #region LoadModelData

        private void LoadModelData()
        {
            var model = this.Model;

        }

        #endregion LoadModelData     

        #endregion SubModels & Collections

        #region Kontakte

        public bool? Kontakte
        {
            get
            {
                // Without a model the getter returns null instead of throwing. Reads take the same
                // Lock as writes, so a read never sees a write in progress.
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.Kontakte;
                    }
                }
                return default;
            }
            set
            {
                // object.Equals treats null, false and true as three distinct values, so going
                // from null to false counts as a change. With no model the value is dropped
                // silently and no notification fires.
                if (this.Model != null && !object.Equals(this.Model.Kontakte, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.Kontakte = value;
                    }
                    // The notification is raised after the lock is released, so handlers that read
                    // the property back can take the lock again.
                    NotifyOfPropertyChange(nameof(Kontakte));
                    IsChanged = true;
                }
            }
        }
        #endregion Kontakte

        #region Gespraech

        public bool? Gespraech
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.Gespraech;
                    }
                }
                return default;
            }
            set
            {
                if (this.Model != null && !object.Equals(this.Model.Gespraech, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.Gespraech = value;
                    }
                    NotifyOfPropertyChange(nameof(Gespraech));
                    IsChanged = true;
                }
            }
        }
        #endregion Gespraech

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
                // string.Equals is ordinal and case-sensitive: "abc" to "ABC" is a change, and so
                // is null to an empty string.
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
            // Stays null both for names outside the three model properties and when no model is
            // set.
            ValidationResult result = null;

            if (this.Model != null)
            {
                switch (propertyName)
                {
                    case nameof(Kontakte):
                        result = Validator.ValidateProperty<KontakteNachrichtendiensteModel>(this.Model, propertyName);
                        break;

                    case nameof(Gespraech):
                        result = Validator.ValidateProperty<KontakteNachrichtendiensteModel>(this.Model, propertyName);
                        break;

                    case nameof(DocumentId):
                        result = Validator.ValidateProperty<KontakteNachrichtendiensteModel>(this.Model, propertyName);
                        break;

                }
            }

            return result;
        }

        protected override ValidationResult OnValidateModel()
        {
            // Unlike per-property validation, there is no null check here: Model is passed as it
            // is.
            return Validator.ValidateObject<KontakteNachrichtendiensteModel>(this.Model);
        }

        #endregion ValidatableScreen

    }
}
