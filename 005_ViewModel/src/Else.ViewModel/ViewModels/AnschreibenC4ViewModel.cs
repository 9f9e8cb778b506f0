/*
 * Wraps an AnschreibenC4Model for data binding. Each data property reads and writes straight
 * through to the model under the model's Lock, returns null while no model is set, and only raises
 * a change notification and sets IsChanged when the value actually differs. Assigning Model runs
 * LoadModelData and then OnModelLoaded, which builds the UI state rule driven by AnlageSiErkl. The
 * view model also listens to its own PropertyChanged so that withdrawing AnlageSiErkl clears
 * DatumAnlageSiErkl. Validation is handed to Validator, either for one named model property or for
 * the whole model object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.Model.Models;
using Else.Base.Utils;
using Else.Base.Types;
using Else.Base.Validation;
using System.ComponentModel;
using Else.Base.Model;
using Caliburn.Micro;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;

using System.Linq.Expressions;

namespace Else.ViewModel.ViewModels
{
	/// <summary>
	/// A leaf container: it reports no sub view models and no collections, so anything walking
	/// IModelContainer children finds nothing below it.
	/// </summary>
	public class AnschreibenC4ViewModel : ValidatableScreen, IAnschreibenC4
	{
		#region UIState Keys
        /// <summary>
        /// Created again on every load of a non-null model in InitUIStateRules and stays null until
        /// then; its rule is true only while AnlageSiErkl is true.
        /// </summary>
        private UIStateValue uiStateC4AnlageSiErklConfirmedIsTrue;
		#endregion
		
		/// <summary>
		/// Per-instance context whose GetContextKey produces the key under which the UI state value
		/// is registered.
		/// </summary>
		private UIStateContext uiStateContext = new UIStateContext();
		
		#region Ctor
        
        public AnschreibenC4ViewModel()
		{
			this.InitializeViewModel();
			// Registers DatumAnlageSiErkl with the base class as depending on AnlageSiErkl, so the
			// two are linked in the framework's dependency handling.
			this.AddPropertyDependency(() => AnlageSiErkl, () => DatumAnlageSiErkl);
			// Subscribing to its own event lets Self_PropertyChanged react to changes made through
			// any setter, including bindings.
			this.PropertyChanged += Self_PropertyChanged;
		}     

		#endregion	
		
		#region Properties (Model)
		
		private AnschreibenC4Model model;
		
		public AnschreibenC4Model Model
		{
			get
			{
				return this.model;
			}
			set
			{
				// Reference comparison: assigning the instance already held does nothing, so no
				// reload and no IsChanged.
				if (this.model != value)
				{
					this.model = value;
					this.NotifyOfPropertyChange(() => Model);
					// IsChanged is set even though only the model object was swapped; the data
					// load runs before OnModelLoaded so the UI rules are built on top of loaded
					// data.
					IsChanged = true;
					LoadModelData();
					OnModelLoaded();
				}
			}
		}
		
		/// <summary>
		/// Explicit interface access for generic container code; a value of another model type
		/// makes the cast throw InvalidCastException, while null passes through and empties the
		/// view model.
		/// </summary>
		IModel IModelContainer.Model
		{
			get
			{
				return Model;
			}
			set
			{
				Model = (AnschreibenC4Model)value;
			}
		}
		
		#endregion
		
		#region Properties (Data)
		
		/// <summary>
		/// The base hook runs first; the rules are only built for a non-null model, so setting
		/// Model to null keeps the previous UIStateValue object in the field.
		/// </summary>
		protected override void OnModelLoaded()
		{
			base.OnModelLoaded();
			
			if (this.Model != null)
			{
				this.InitUIStateRules();
			}
		}
		
		private void InitUIStateRules()
		{
			this.uiStateC4AnlageSiErklConfirmedIsTrue = new UIStateValue(this.UIStateKeyC4AnlageSiErklConfirmedIsTrue);
			// GetValueOrDefault(false) folds null into false: AnlageSiErkl null → rule false,
			// false → false, true → true.
			this.uiStateC4AnlageSiErklConfirmedIsTrue.Rule = () => this.AnlageSiErkl.GetValueOrDefault(false);
			// Observing AnlageSiErkl lets the UI state value pick up changes to the confirmation.
			this.uiStateC4AnlageSiErklConfirmedIsTrue.AddObservedProperty(this, () => this.AnlageSiErkl);
		}
		
        public string UIStateKeyC4AnlageSiErklConfirmedIsTrue
        {
            get
            {
                // The key combines this instance's context with the shared
                // C4AnlageSiErklConfirmedIsTrue constant, so two view models get distinct keys.
                return this.uiStateContext.GetContextKey(UIStateKeys.C4AnlageSiErklConfirmedIsTrue);
            }
        }
		
		/// <summary>
		/// Keeps the date consistent with the confirmation. Example: AnlageSiErkl goes from true to
		/// false; its setter notifies, this handler sets DatumAnlageSiErkl to null, and that setter
		/// notifies and sets IsChanged. If the date is already null, the setter's equality check
		/// makes the assignment a no-op.
		/// </summary>
		private void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(CSUtils.PN(() => this.AnlageSiErkl)))
			{
				// Both false and null count as not confirmed, so a reset to null also clears the
				// date.
				if (AnlageSiErkl.GetValueOrDefault(false) == false)
				{
					DatumAnlageSiErkl = null;
				}
			}				
		}
		
		/// <summary>
		/// Names the sixteen properties that map onto the model; the switch is case-sensitive and
		/// any other name, including "Model", gives false. Keep this list, the data properties and
		/// the validation switch in step.
		/// </summary>
		public static bool IsModelProperty(string propertyName)
		{
			switch (propertyName)
			{
				case "AnlageSiErkl":
					return true;
				case "DatumAnlageSiErkl":
					return true;
				case "AnlageSiErklGefordert":
					return true;
				case "AnlageC15Gefordert":
					return true;
				case "Name":
					return true;
				case "Vorname":
					return true;
				case "Strasse":
					return true;
				case "Hausnummer":
					return true;
				case "Ort":
					return true;
				case "Postleitzahl":
					return true;
				case "Taetigkeit":
					return true;
				case "ElseGefordert":
					return true;
				case "AusfuellenGefordert":
					return true;
				case "UeberpruefenGefordert":
					return true;
				case "HinweisC15":
					return true;
				case "DocumentId":
					return true;
			}
			
			return false;
		}

		/// <summary>
		/// Set by whoever owns this view model; nothing in this class reads it.
		/// </summary>
		public IModelContainer ParentViewModel { get; set; }
		
		/// <summary>
		/// A new empty array is built on every call, so callers never share or change state through
		/// it.
		/// </summary>
		public IEnumerable<IModelContainer> SubViewModels { get { return new IModelContainer[] { }; } }
		
		/// <summary>
		/// A plain counter that this class neither reads nor updates.
		/// </summary>
		public int CollectionModifiedCount { get; set; }

		public IEnumerable<IList> Collections { get { return new IList[] { }; } }

		private void InitializeViewModel()
		{
		}

		private void LoadModelData()
		{
			AnschreibenC4Model model = this.Model;
			if (model == null) return;
		}
		
		/// <summary>
		/// Pattern shared by every data property below. The getter reads under the model's Lock and
		/// returns null without a model. The setter drops the assignment silently when there is no
		/// model, compares outside the lock, writes inside it, and notifies after releasing it.
		/// Example: setting true while the model holds true changes nothing and leaves IsChanged
		/// alone.
		/// </summary>
		public bool? AnlageSiErkl
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.AnlageSiErkl;
				}
			}
			set
			{
				// object.Equals on nullable bools treats null and null as equal, while null
				// against false counts as a change.
				if (this.Model != null && !object.Equals(this.Model.AnlageSiErkl, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.AnlageSiErkl = value;
					}
					this.NotifyOfPropertyChange(() => AnlageSiErkl);
					IsChanged = true;
				}
			}
		}
		
		/// <summary>
		/// Cleared by Self_PropertyChanged whenever AnlageSiErkl becomes false or null.
		/// </summary>
		public Date? DatumAnlageSiErkl
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.DatumAnlageSiErkl;
				}
			}
			set
			{
				if (this.Model != null && !object.Equals(this.Model.DatumAnlageSiErkl, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.DatumAnlageSiErkl = value;
					}
					this.NotifyOfPropertyChange(() => DatumAnlageSiErkl);
					IsChanged = true;
				}
			}
		}
		
		public bool? AnlageSiErklGefordert
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.AnlageSiErklGefordert;
				}
			}
			set
			{
				if (this.Model != null && !object.Equals(this.Model.AnlageSiErklGefordert, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.AnlageSiErklGefordert = value;
					}
					this.NotifyOfPropertyChange(() => AnlageSiErklGefordert);
					IsChanged = true;
				}
			}
		}
		
		public bool? AnlageC15Gefordert
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.AnlageC15Gefordert;
				}
			}
			set
			{
				if (this.Model != null && !object.Equals(this.Model.AnlageC15Gefordert, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.AnlageC15Gefordert = value;
					}
					this.NotifyOfPropertyChange(() => AnlageC15Gefordert);
					IsChanged = true;
				}
			}
		}
		
		/// <summary>
		/// string.Equals is ordinal and case-sensitive: "Müller" against "müller" counts as a
		/// change, and so does null against "".
		/// </summary>
		public string Name
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.Name;
				}
			}
			set
			{
				if (this.Model != null && !string.Equals(this.Model.Name, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.Name = value;
					}
					this.NotifyOfPropertyChange(() => Name);
					IsChanged = true;
				}
			}
		}
		
		public string Vorname
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.Vorname;
				}
			}
			set
			{
				if (this.Model != null && !string.Equals(this.Model.Vorname, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.Vorname = value;
					}
					this.NotifyOfPropertyChange(() => Vorname);
					IsChanged = true;
				}
			}
		}
		
		public string Strasse
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.Strasse;
				}
			}
			set
			{
				if (this.Model != null && !string.Equals(this.Model.Strasse, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.Strasse = value;
					}
					this.NotifyOfPropertyChange(() => Strasse);
					IsChanged = true;
				}
			}
		}
		
		public string Hausnummer
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.Hausnummer;
				}
			}
			set
			{
				if (this.Model != null && !string.Equals(this.Model.Hausnummer, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.Hausnummer = value;
					}
					this.NotifyOfPropertyChange(() => Hausnummer);
					IsChanged = true;
				}
			}
		}
		
		public string Ort
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.Ort;
				}
			}
			set
			{
				if (this.Model != null && !string.Equals(this.Model.Ort, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.Ort = value;
					}
					this.NotifyOfPropertyChange(() => Ort);
					IsChanged = true;
				}
			}
		}
		
		public string Postleitzahl
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.Postleitzahl;
				}
			}
			set
			{
				if (this.Model != null && !string.Equals(this.Model.Postleitzahl, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.Postleitzahl = value;
					}
					this.NotifyOfPropertyChange(() => Postleitzahl);
					IsChanged = true;
				}
			}
		}
		
		public string Taetigkeit
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.Taetigkeit;
				}
			}
			set
			{
				if (this.Model != null && !string.Equals(this.Model.Taetigkeit, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.Taetigkeit = value;
					}
					this.NotifyOfPropertyChange(() => Taetigkeit);
					IsChanged = true;
				}
			}
		}
		
		public bool? ElseGefordert
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.ElseGefordert;
				}
			}
			set
			{
				if (this.Model != null && !object.Equals(this.Model.ElseGefordert, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.ElseGefordert = value;
					}
					this.NotifyOfPropertyChange(() => ElseGefordert);
					IsChanged = true;
				}
			}
		}
		
		public bool? AusfuellenGefordert
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.AusfuellenGefordert;
				}
			}
			set
			{
				if (this.Model != null && !object.Equals(this.Model.AusfuellenGefordert, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.AusfuellenGefordert = value;
					}
					this.NotifyOfPropertyChange(() => AusfuellenGefordert);
					IsChanged = true;
				}
			}
		}
		
		public bool? UeberpruefenGefordert
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.UeberpruefenGefordert;
				}
			}
			set
			{
				if (this.Model != null && !object.Equals(this.Model.UeberpruefenGefordert, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.UeberpruefenGefordert = value;
					}
					this.NotifyOfPropertyChange(() => UeberpruefenGefordert);
					IsChanged = true;
				}
			}
		}
		
		public bool? HinweisC15
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.HinweisC15;
				}
			}
			set
			{
				if (this.Model != null && !object.Equals(this.Model.HinweisC15, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.HinweisC15 = value;
					}
					this.NotifyOfPropertyChange(() => HinweisC15);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Stored on the model like the other fields; it passes through the same change check and
		/// IsChanged flag.
		/// </summary>
		public string DocumentId
		{
			get
			{
				if (this.Model == null)
				{
					return null;
				}
				lock (this.Model.Lock)
				{
					return this.Model.DocumentId;
				}
			}
			set
			{
				if (this.Model != null && !String.Equals(this.Model.DocumentId, value))
				{
					lock (this.Model.Lock)
					{
						this.Model.DocumentId = value;
					}
					this.NotifyOfPropertyChange(() => DocumentId);
					IsChanged = true;
				}
			}
		}
		
		#endregion Properties (Data)

		#region Methods (Validierung)

        /// <summary>
        /// Each listed name is validated by Validator against the model under the same name.
        /// Unlisted names, and any name while no model is set, return null because no case assigns
        /// result.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;
            if (this.Model != null)
            {
            	switch (propertyName)
            	{
                    case "AnlageSiErkl":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "DatumAnlageSiErkl":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "AnlageSiErklGefordert":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "AnlageC15Gefordert":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "Name":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "Vorname":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "Strasse":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "Hausnummer":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "Ort":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "Postleitzahl":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "Taetigkeit":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "ElseGefordert":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "AusfuellenGefordert":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "UeberpruefenGefordert":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "HinweisC15":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
                    case "DocumentId":
                        result = Validator.ValidateProperty(this.Model, propertyName);
                        break;
            	}
            }
            return result;
        }

        /// <summary>
        /// Validates the model as a whole; Model is passed as is, without the null check that
        /// OnValidateModelProperty makes.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(this.Model);
        }

		#endregion
	}
}
