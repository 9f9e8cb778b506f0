/*
 * Maps the model's properties onto the view model. Each getter reads under Model.Lock and returns
 * null when no model is set, and each setter writes only on a real change, then notifies and sets
 * IsChanged. Assigning Model rebuilds the ErgaenzendeAngaben collection from the model and then
 * calls OnModelLoaded in the other half of the class. Collection events attach and detach entries
 * from the model and sort changes into data changes or error-state updates. Validation of named
 * properties and of the whole model goes to Validator.
 */
namespace Else.ViewModel.ViewModels
{
	using Base.Model;
	using Base.Utils;
	using Base.Validation;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Framework;
	using Caliburn.Micro;
	using Else.Base.Types;
	using Else.Model.Items;
	using Else.Model.Models;
	using Else.Model.WohnsitzRechner;
	using Else.ViewModel.Interfaces;
	using Else.ViewModel.Items;

	///// <summary>
	///// ErgaenzendeAngabenViewModel view model.
	///// </summary>
	public partial class ErgaenzendeAngabenViewModel :	ValidatableScreen, IErgaenzendeAngaben, IModelContainer
	{
		/// <summary>
		/// Determines whether the given property belongs to the model.
		/// </summary>
		/// <param name="propertyName">Name of the property to check.</param>
		/// <returns>Indicates whether the property is a model property.</returns>
		public static bool IsModelProperty(string propertyName)
		{
			// Lists the names mapped to the model; null, empty or unlisted names give false.
			if (!String.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
				case "Keine":
				case "ErgaenzendeAngaben":
				case "WohnsitzLueckenWarnungenBP":
				case "WohnsitzLueckenWarnungenMbP":
				case "WohnsitzLueckenFehlerBP":
				case "WohnsitzLueckenFehlerMbP":
				case "AusbildungsLuecken":
				case "DocumentId":
					return true;
				}
			}
			return false;
		}
		public ErgaenzendeAngabenModel Model
		{
			get
			{
				return _Model;
			}
			set
			{
				// Order matters: LoadModelData must build the collection before OnModelLoaded
				// subscribes to the model. Assigning the same model does nothing, and assigning
				// null keeps the old collection because LoadModelData skips it.
				if (_Model != value)
				{
					_Model = value;
					NotifyOfPropertyChange();
					IsChanged = true;

					LoadModelData();
					OnModelLoaded();
				}
			}
		}

		IModel IModelContainer.Model
		{
			get { return Model; }
			// The cast throws InvalidCastException when the IModel is not an
			// ErgaenzendeAngabenModel.
			set { Model = (ErgaenzendeAngabenModel)value; }
		}
		
		/// <summary>
		/// Link to parent view model.
		/// </summary>
		public IModelContainer ParentViewModel { get; set; }

		/// <summary>
		/// Link to parent descendant view models.
		/// </summary>
		public IEnumerable<IModelContainer> SubViewModels
		{
			get
			{
				// This view model has no child view models, so an empty array is returned.
				return new IModelContainer[] {
				};
			}
		}

		/// <summary>
		/// Count of Collection modifications.
		/// </summary>
		public int CollectionModifiedCount { get; set; }
		
		public IEnumerable<IList> Collections
		{
			get 
			{
				// ErgaenzendeAngaben is the only collection exposed.
				yield return ErgaenzendeAngaben;
			}
		}

		private void InitializeViewModel()
		{
		}

		private void LoadModelData()
		{
			if (Model != null)
			{
				// Binds a new collection to the model's "ErgaenzendeAngaben" member by name and
				// hooks its change event to this view model.
				ErgaenzendeAngaben = new ViewModelItemCollection<ErgaenzendeAngabenViewItem, ErgaenzendeAngabenItem, List<ErgaenzendeAngabenItem>>(Model, "ErgaenzendeAngaben");
				ErgaenzendeAngaben.VMICollectionChanged += this.ErgaenzendeAngaben_VMICollectionChanged;
			}
		}

		public bool? Keine
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Keine;
					}
				}
				return null;
			}
			set
			{
				// object.Equals on bool? treats null and false as different, so switching between
				// them still counts as a change.
				if (Model != null && !object.Equals(Model.Keine, value))
				{
					lock (Model.Lock)
					{
						Model.Keine = value;
					}
					NotifyOfPropertyChange();
					IsChanged = true;
				}
			}
		}

		private ViewModelItemCollection<ErgaenzendeAngabenViewItem, ErgaenzendeAngabenItem, List<ErgaenzendeAngabenItem>> _ErgaenzendeAngaben = null;
		public ViewModelItemCollection<ErgaenzendeAngabenViewItem, ErgaenzendeAngabenItem, List<ErgaenzendeAngabenItem>> ErgaenzendeAngaben
		{
			get
			{
				return _ErgaenzendeAngaben;
			}
			private set
			{
				_ErgaenzendeAngaben = value;
				IsChanged = true;
				NotifyOfPropertyChange();
			}
		}

		void ErgaenzendeAngaben_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
		{
			// Detach runs before attach, so an entry found in both OldItems and NewItems ends up
			// attached.
			ErgaenzendeAngaben_DetachModel(e.OldItems);
			ErgaenzendeAngaben_AttachModel(e.NewItems);

			// Structural changes, and edits to an entry's model properties, count as data changes.
			// They set IsChanged and call OnCollectionChanged, which the other half overrides to
			// keep Keine in sync. Other entry changes only forward the error-related names
			// HasErrors, AllErrors and AllErrorsSorted.
			if (ErgaenzendeAngabenViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
				IsChanged = true;
				OnCollectionChanged("ErgaenzendeAngaben", e.ModifiedItemPropertyName);
			}
            else
            {
				if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
				{
					this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
				}
			}
		}

		void ErgaenzendeAngaben_AttachModel(System.Collections.IEnumerable items)
		{
			if (items != null)
			{
				foreach (ErgaenzendeAngabenViewItem item in items)
				{
					item.ModelItem.ParentModel = Model;
				}
			}
		}
		
		void ErgaenzendeAngaben_DetachModel(System.Collections.IEnumerable items)
		{
			if (items != null)
			{
				foreach (ErgaenzendeAngabenViewItem item in items)
				{
					item.ModelItem.ParentModel = null;
				}
			}
		}
		
		public LueckenPruefErgebnis WohnsitzLueckenWarnungenBP
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.WohnsitzLueckenWarnungenBP;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && !LueckenPruefErgebnis.Equals(Model.WohnsitzLueckenWarnungenBP, value))
				{
					lock (Model.Lock)
					{
						Model.WohnsitzLueckenWarnungenBP = value;
					}
					NotifyOfPropertyChange();
					IsChanged = true;
				}
			}
		}

		public LueckenPruefErgebnis WohnsitzLueckenWarnungenMbP
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.WohnsitzLueckenWarnungenMbP;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && !LueckenPruefErgebnis.Equals(Model.WohnsitzLueckenWarnungenMbP, value))
				{
					lock (Model.Lock)
					{
						Model.WohnsitzLueckenWarnungenMbP = value;
					}
					NotifyOfPropertyChange();
					IsChanged = true;
				}
			}
		}

		public LueckenPruefErgebnis WohnsitzLueckenFehlerBP
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.WohnsitzLueckenFehlerBP;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && !LueckenPruefErgebnis.Equals(Model.WohnsitzLueckenFehlerBP, value))
				{
					lock (Model.Lock)
					{
						Model.WohnsitzLueckenFehlerBP = value;
					}
					NotifyOfPropertyChange();
					IsChanged = true;
				}
			}
		}

		public LueckenPruefErgebnis WohnsitzLueckenFehlerMbP
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.WohnsitzLueckenFehlerMbP;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && !LueckenPruefErgebnis.Equals(Model.WohnsitzLueckenFehlerMbP, value))
				{
					lock (Model.Lock)
					{
						Model.WohnsitzLueckenFehlerMbP = value;
					}
					NotifyOfPropertyChange();
					IsChanged = true;
				}
			}
		}

		public YearMonthRanges AusbildungsLuecken
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.AusbildungsLuecken;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && !YearMonthRanges.Equals(Model.AusbildungsLuecken, value))
				{
					lock (Model.Lock)
					{
						Model.AusbildungsLuecken = value;
					}
					NotifyOfPropertyChange();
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
			set
			{
				if (Model != null && !string.Equals(Model.DocumentId, value))
				{
					lock (Model.Lock)
					{
						Model.DocumentId = value;
					}
					NotifyOfPropertyChange();
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Every model property is validated the same way; an unlisted name or a missing model
		/// returns null.
		/// </summary>
		protected override ValidationResult OnValidateModelProperty(string propertyName)
		{
			ValidationResult vr = null;

			if (Model != null)
			{
				switch (propertyName)
				{
				case "Keine":
					vr = Validator.ValidateProperty(Model, propertyName);
					break;
				case "ErgaenzendeAngaben":
					vr = Validator.ValidateProperty(Model, propertyName);
					break;
				case "WohnsitzLueckenWarnungenBP":
					vr = Validator.ValidateProperty(Model, propertyName);
					break;
				case "WohnsitzLueckenWarnungenMbP":
					vr = Validator.ValidateProperty(Model, propertyName);
					break;
				case "WohnsitzLueckenFehlerBP":
					vr = Validator.ValidateProperty(Model, propertyName);
					break;
				case "WohnsitzLueckenFehlerMbP":
					vr = Validator.ValidateProperty(Model, propertyName);
					break;
				case "AusbildungsLuecken":
					vr = Validator.ValidateProperty(Model, propertyName);
					break;
				case "DocumentId":
					vr = Validator.ValidateProperty(Model, propertyName);
					break;
				}
			}

			return vr;		
		}

		protected override ValidationResult OnValidateModel()
		{
			// Validates the whole model object, as opposed to the single properties above.
			return Validator.ValidateObject(Model);		
		}
		private ErgaenzendeAngabenModel _Model = null;
	}
}
