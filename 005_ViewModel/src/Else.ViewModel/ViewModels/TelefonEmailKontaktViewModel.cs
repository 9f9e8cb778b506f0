/*
 * Wraps a TelefonEmailKontaktModel for data binding. Each of its ten string properties reads and
 * writes the matching model property while locking the model's Lock object. A setter that really
 * changes a value raises a change notification for that property and sets IsChanged. Assigning
 * Model, directly or through IModelContainer, notifies Model, marks the view model changed, then
 * runs LoadModelData and OnModelLoaded in that order. The constructor links the phone and time
 * properties through AddPropertyDependency, and validation of one property or of the whole model
 * is handed to Validator with the current model.
 */
namespace Else.ViewModel.ViewModels
{
    #region Usings
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Caliburn.Micro;
    using Else.Base.Validation;
    using Else.ViewModel.Framework;
    using Else.ViewModel.Interfaces;
    #endregion Usings

    /// <summary>
    /// Represents the ViewModel for the TelefonEmailKontakt model.
    /// </summary>
    public class TelefonEmailKontaktViewModel : ValidatableScreen, ITelefonEmailKontakt
    {

        #region Constants and Fields

        /// <summary>
        /// The model instance.
        /// </summary>
        private Else.Model.Models.TelefonEmailKontaktModel model;

        #endregion Constants and Fields


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TelefonEmailKontaktViewModel"/> class.
        /// </summary>
        public TelefonEmailKontaktViewModel()
        {
            // InitializeViewModel runs first, before any dependency is registered; its body is
            // empty.
            this.InitializeViewModel();

            // Add property dependencies
            this.AddPropertyDependency<string, string>(() => this.TelefonnummerBeruf, () => this.UhrzeitVonBisBeruf);
            // With the call above, both business numbers, TelefonnummerBeruf and
            // MobilfunknummerBeruf, are tied to UhrzeitVonBisBeruf, both registered without the
            // third argument.
            this.AddPropertyDependency<string, string>(() => this.MobilfunknummerBeruf, () => this.UhrzeitVonBisBeruf);
            // The six calls from here pass true as a third argument and cover every pair among the
            // four phone numbers (TelefonnummerBeruf, MobilfunknummerBeruf, TelefonnummerPrivat,
            // MobilfunknummerPrivat), each pair once, with the earlier-listed property as the
            // first argument.
            this.AddPropertyDependency<string, string>(() => this.TelefonnummerBeruf, () => this.MobilfunknummerBeruf, true);
            this.AddPropertyDependency<string, string>(() => this.TelefonnummerBeruf, () => this.TelefonnummerPrivat, true);
            this.AddPropertyDependency<string, string>(() => this.TelefonnummerBeruf, () => this.MobilfunknummerPrivat, true);
            this.AddPropertyDependency<string, string>(() => this.MobilfunknummerBeruf, () => this.TelefonnummerPrivat, true);
            this.AddPropertyDependency<string, string>(() => this.MobilfunknummerBeruf, () => this.MobilfunknummerPrivat, true);
            // UhrzeitVonBisPrivat is part of no registration, unlike its business counterpart, and
            // neither are the three e-mail properties nor DocumentId.
            this.AddPropertyDependency<string, string>(() => this.TelefonnummerPrivat, () => this.MobilfunknummerPrivat, true);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Determines if the given property is a model property.
        /// </summary>
        /// <param name="propertyName">
        /// Name of the property.
        /// </param>
        /// <returns>
        /// True if it is a model property.
        /// </returns>
        public static bool IsModelProperty(string propertyName)
        {
            // A null or empty name returns false without reaching the switch.
            if (!string.IsNullOrEmpty(propertyName))
            {
                // The match is exact and case-sensitive, so "telefonnummerBeruf" returns false.
                switch (propertyName)
                {
                    // Each listed name returns true; the ten names are exactly the ten wrapping
                    // properties declared below.
                    case "UhrzeitVonBisBeruf": return true;
                    case "TelefonnummerBeruf": return true;
                    case "MobilfunknummerBeruf": return true;
                    case "EmailBeruf": return true;
                    case "UhrzeitVonBisPrivat": return true;
                    case "TelefonnummerPrivat": return true;
                    case "MobilfunknummerPrivat": return true;
                    case "EmailPrivat": return true;
                    case "WeitereEmailPrivat": return true;
                    // DocumentId counts as a model property alongside the nine contact fields, and
                    // it is also one of the ten names validated in OnValidateModelProperty.
                    case "DocumentId": return true;
                }
            }

            // Reached for any name not listed, including view model members such as Model,
            // ParentViewModel or IsChanged.
            return false;
        }

        #endregion Methods

        #region Model handling

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model instance.
        /// </value>
        public Else.Model.Models.TelefonEmailKontaktModel Model
        {
            get
            {
                return model;
            }

            set
            {
                // Reference comparison: assigning the same instance again does nothing at all,
                // with no notification, no IsChanged and no reload, while assigning null over a
                // set model counts as a change.
                if (model != value)
                {
                    // The field is set before any notification, so handlers that read Model or any
                    // wrapping property already see the new instance.
                    this.model = value;
                    // After this notification IsChanged becomes true, then LoadModelData and
                    // OnModelLoaded run in that order; this setter itself raises no notification
                    // for the ten wrapping properties.
                    this.NotifyOfPropertyChange(() => this.Model);

                    // Mark the whole view model as changed
                    this.IsChanged = true;

                    // Load all data from the model
                    this.LoadModelData();

                    // Call base implementation
                    this.OnModelLoaded();                
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation.
        /// </summary>
        Else.Base.Model.IModel IModelContainer.Model
        {
            // Lets code that only knows IModelContainer get and set the model without knowing its
            // concrete type.
            get
            {
                return this.Model;
            }
            set
            {
                // The cast throws InvalidCastException when the value is an IModel of another
                // type; null passes the cast and reaches the typed setter, which handles it like
                // any other new instance.
                this.Model = (Else.Model.Models.TelefonEmailKontaktModel)value;
            }
        }

        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        /// <value>
        /// The parent view model.
        /// </value>
        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Gets the sub view models.
        /// </summary>
        /// <value>
        /// The sub view models.
        /// </value>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                // A new empty array on every read, so this view model reports no child view
                // models.
                return new IModelContainer[] {
                };
            }
        }

        /// <summary>
        /// Gets or sets the collections modified count.
        /// The counter is handled by the SubModelCollection.
        /// </summary>
        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Gets the collections.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                // Likewise a new empty array each time, so callers enumerating collections here
                // find none.
                return new IList[] {
                };
            }
        }

        #endregion Model handling

        #region ViewModel Handling

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        private void InitializeViewModel()
        {
        }

        /// <summary>
        /// Fills the ViewModel with the data from the model.
        /// </summary>
        private void LoadModelData()
        {
            // The wrapping properties read the model on every get, so there is no cached copy to
            // refill; this method only stores Model in a local and returns.
            var model = this.Model;
        }

        /// <summary>
        /// Exposes model property UhrzeitVonBisBeruf.
        /// </summary>
        public string UhrzeitVonBisBeruf 
        {
            get
            {
                string value;

                // With no model the getter returns null; otherwise the value is read inside a lock
                // on Model.Lock, the same object the setter locks while writing.
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.UhrzeitVonBisBeruf;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                // A setter called while Model is null drops the value silently: nothing is stored,
                // no notification is raised and IsChanged keeps its value.
                if (this.Model != null)
                {
                    // string.Equals compares ordinally and treats two nulls as equal; for example
                    // changing null to "" counts as a change, while writing "a" over "a" returns
                    // with no effect.
                    if (!string.Equals(this.Model.UhrzeitVonBisBeruf, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.UhrzeitVonBisBeruf = value;
                        }

                        // The notification and IsChanged are raised after the lock is released, so
                        // handlers run without holding Model.Lock.
                        this.NotifyOfPropertyChange(() => this.UhrzeitVonBisBeruf);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        /// <summary>
        /// Exposes model property TelefonnummerBeruf.
        /// </summary>
        public string TelefonnummerBeruf 
        {
            get
            {
                string value;

                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.TelefonnummerBeruf;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (this.Model != null)
                {
                    if (!string.Equals(this.Model.TelefonnummerBeruf, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.TelefonnummerBeruf = value;
                        }

                        // Only TelefonnummerBeruf is notified here; its links to
                        // UhrzeitVonBisBeruf and to the other three phone numbers come from the
                        // constructor's registrations.
                        this.NotifyOfPropertyChange(() => this.TelefonnummerBeruf);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        /// <summary>
        /// Exposes model property MobilfunknummerBeruf.
        /// </summary>
        public string MobilfunknummerBeruf 
        {
            get
            {
                string value;

                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.MobilfunknummerBeruf;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (this.Model != null)
                {
                    if (!string.Equals(this.Model.MobilfunknummerBeruf, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.MobilfunknummerBeruf = value;
                        }

                        // MobilfunknummerBeruf is registered against UhrzeitVonBisBeruf and
                        // against both private numbers, and with TelefonnummerBeruf as the first
                        // argument of another call.
                        this.NotifyOfPropertyChange(() => this.MobilfunknummerBeruf);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        /// <summary>
        /// Exposes model property EmailBeruf.
        /// </summary>
        public string EmailBeruf 
        {
            get
            {
                string value;

                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.EmailBeruf;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (this.Model != null)
                {
                    // EmailBeruf has no registered dependency, so a change to it announces only
                    // itself.
                    if (!string.Equals(this.Model.EmailBeruf, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.EmailBeruf = value;
                        }

                        this.NotifyOfPropertyChange(() => this.EmailBeruf);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        /// <summary>
        /// Exposes model property UhrzeitVonBisPrivat.
        /// </summary>
        public string UhrzeitVonBisPrivat 
        {
            get
            {
                string value;

                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.UhrzeitVonBisPrivat;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (this.Model != null)
                {
                    // Unlike UhrzeitVonBisBeruf, no phone number is registered against this time
                    // value, so changing a private number gives it no linked update.
                    if (!string.Equals(this.Model.UhrzeitVonBisPrivat, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.UhrzeitVonBisPrivat = value;
                        }

                        this.NotifyOfPropertyChange(() => this.UhrzeitVonBisPrivat);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        /// <summary>
        /// Exposes model property TelefonnummerPrivat.
        /// </summary>
        public string TelefonnummerPrivat 
        {
            get
            {
                string value;

                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.TelefonnummerPrivat;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (this.Model != null)
                {
                    if (!string.Equals(this.Model.TelefonnummerPrivat, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.TelefonnummerPrivat = value;
                        }

                        // TelefonnummerPrivat is linked to the other three phone numbers through
                        // calls that pass true, but to no time property.
                        this.NotifyOfPropertyChange(() => this.TelefonnummerPrivat);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        /// <summary>
        /// Exposes model property MobilfunknummerPrivat.
        /// </summary>
        public string MobilfunknummerPrivat 
        {
            get
            {
                string value;

                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.MobilfunknummerPrivat;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (this.Model != null)
                {
                    if (!string.Equals(this.Model.MobilfunknummerPrivat, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.MobilfunknummerPrivat = value;
                        }

                        // In the constructor MobilfunknummerPrivat appears only as the second
                        // argument, once for each of the other three phone numbers.
                        this.NotifyOfPropertyChange(() => this.MobilfunknummerPrivat);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        /// <summary>
        /// Exposes model property EmailPrivat.
        /// </summary>
        public string EmailPrivat 
        {
            get
            {
                string value;

                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.EmailPrivat;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (this.Model != null)
                {
                    if (!string.Equals(this.Model.EmailPrivat, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.EmailPrivat = value;
                        }

                        this.NotifyOfPropertyChange(() => this.EmailPrivat);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        /// <summary>
        /// Exposes model property WeitereEmailPrivat.
        /// </summary>
        public string WeitereEmailPrivat 
        {
            get
            {
                string value;

                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.WeitereEmailPrivat;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (this.Model != null)
                {
                    // Compared and stored against its own model property, independent of
                    // EmailPrivat; the two addresses never affect each other here.
                    if (!string.Equals(this.Model.WeitereEmailPrivat, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.WeitereEmailPrivat = value;
                        }

                        this.NotifyOfPropertyChange(() => this.WeitereEmailPrivat);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        /// <summary>
        /// Exposes model property DocumentId.
        /// </summary>
        public string DocumentId 
        {
            get
            {
                string value;

                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        value = this.Model.DocumentId;
                    }
                }
                else
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (this.Model != null)
                {
                    // DocumentId is writable through the view model like the contact fields, and a
                    // change to it also sets IsChanged.
                    if (!string.Equals(this.Model.DocumentId, value))
                    {
                        lock (this.Model.Lock)
                        {
                            this.Model.DocumentId = value;
                        }

                        this.NotifyOfPropertyChange(() => this.DocumentId);
                        this.IsChanged = true;
                    }
                }
            }    
        }
        #endregion ViewModel Handling

        #region Validation

        /// <summary>
        /// Validates the model properties.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <returns>
        /// The validation result.
        /// </returns>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            // Stays null, which is the result for a null model or for a name outside the ten cases
            // below.
            ValidationResult result = null;

            if (this.Model != null)
            {

                // Each case passes the model and the unchanged name to Validator.ValidateProperty;
                // any other name, such as Model or a misspelling, falls through without
                // validation.
                switch(propertyName)
                {
                    case "UhrzeitVonBisBeruf":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                    case "TelefonnummerBeruf":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                    case "MobilfunknummerBeruf":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                    case "EmailBeruf":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                    case "UhrzeitVonBisPrivat":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                    case "TelefonnummerPrivat":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                    case "MobilfunknummerPrivat":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                    case "EmailPrivat":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                    case "WeitereEmailPrivat":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                    case "DocumentId":
                        result = Validator.ValidateProperty<Else.Model.Models.TelefonEmailKontaktModel>(this.Model, propertyName);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Validates the model.
        /// </summary>
        /// <returns>
        /// The validation result.
        /// </returns>
        protected override ValidationResult OnValidateModel()
        {
            // Passes the current Model to Validator.ValidateObject, so the result covers the whole
            // model instead of a single named property.
            return Validator.ValidateObject<Else.Model.Models.TelefonEmailKontaktModel>(this.Model);
        }
        
        #endregion Validation
    }
}
