/*
 * Presents one person's data from an AuskunftspersonModel to the UI and writes edits back to it.
 * Each person property reads and writes the model under the model's own lock, raises a change
 * notification and sets IsChanged. Assigning Model runs LoadModelData and OnModelLoaded, which
 * build the UI state values and start asynchronous loads of cities and states from master data
 * resolved through IoC. Dependencies registered in the constructor make a Geburtsstaat change also
 * notify the dependent birth-place properties. Edits to person fields are reported to the parent
 * view model, and validation uses the rules defined on the model type.
 */
using Caliburn.Micro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Linq.Expressions;

using Else.Base.Types;
using Else.Base.Model;
using Else.WpfBase.Authorization;
using Else.ResourceLib;
using Else.Base.MasterData;
using Else.Base.Validation;
using Else.Base.Utils;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;


namespace Else.ViewModel.ViewModels
{
	public class AuskunftspersonViewModel : ValidatableScreen, IAuskunftsperson
	{
		#region UIStates

		/// <summary>
		/// UI state values that stay null until a non-null Model has been loaded, because
		/// InitUIStateRules creates them.
		/// </summary>
		UIStateValue uiFederalStates = null;
		AsyncUIStateValue<StringTrie> stateCities = null;
		AsyncUIStateValue<IEnumerable<MDState>> stateStates = null;
		/// <summary>
		/// Keys are derived from this instance's own uiStateContext, so each view model gets its
		/// own set of keys.
		/// </summary>
		public string UIStateKeyCities => uiStateContext.GetContextKey(UIStateKeys.Cities);
		public string UIStateKeyStates => uiStateContext.GetContextKey(UIStateKeys.States);
		public string UIStateKeyFederalStates => uiStateContext.GetContextKey(UIStateKeys.FederalStates);

		UIStateContext uiStateContext = new UIStateContext();

		#endregion

		/// <summary>
		/// Reentrancy guard for Self_PropertyChanged, so that changes raised while the parent is
		/// being notified do not notify it again.
		/// </summary>
		bool inSelf_PropertyChanged = false;

		public AuskunftspersonViewModel()
		{
			InitializeViewModel();
			// A Geburtsstaat notification also raises notifications for Cities, FederalStates,
			// GeburtsstaatText, Geburtsbundesland and Geburtskreis, because their getters depend
			// on the birth state.
			this.AddPropertyDependency<MDState, StringTrie>(() => Geburtsstaat, () => Cities);
			this.AddPropertyDependency<MDState, IEnumerable<MDLocalizedText>>(() => this.Geburtsstaat, () => this.FederalStates);
			this.AddPropertyDependency<MDState, string>(() => this.Geburtsstaat, () => this.GeburtsstaatText, true);
			this.AddPropertyDependency<MDState, MDLocalizedText>(() => Geburtsstaat, () => Geburtsbundesland);
			this.AddPropertyDependency<MDState, string>(() => Geburtsstaat, () => Geburtskreis);

			PropertyChanged += Self_PropertyChanged;
		}

		protected override void OnModelLoaded()
		{
			base.OnModelLoaded();

			// With a null Model, no state values are built and no loads start.
			if (Model != null)
			{
				InitUIStateRules();
				// Both loaders ignore the user data, so null is passed; their results arrive
				// through the Cities and States setters.
				stateCities.Start(null);
				stateStates.Start(null);
			}
		}

		private void InitUIStateRules()
		{
			// Loads the city trie from master data and assigns it through the Cities setter, which
			// raises the notification.
			stateCities = new AsyncUIStateValue<StringTrie>(UIStateKeyCities,
					UIStateFlag.Enabled,
					(ud) => MD.Cities,
					(data, ud) => Cities = data);

			stateStates = new AsyncUIStateValue<IEnumerable<MDState>>(UIStateKeyStates,
					UIStateFlag.Enabled,
					(ud) => MD.States,
					(data, ud) => States = data);

			uiFederalStates = new UIStateValue(UIStateKeyFederalStates, UIStateFlag.Enabled);
			// Enabled only while FederalStates is non-null, i.e. when the birth state is Germany
			// or the GDR. Because FederalStates depends on Geburtsstaat, a Geburtsstaat change
			// re-evaluates this rule.
			uiFederalStates.Rule = () => FederalStates != null;
			uiFederalStates.AddObservedProperty(this, () => FederalStates);
		}

		private void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!inSelf_PropertyChanged)
			{
				// Only these person fields notify the parent; changes to DocumentId, Model and the
				// lookup lists do not.
				if (String.Equals(e.PropertyName, CSUtils.PN(() => this.Name))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.Vornamen))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.Beziehung))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.Anschrift))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.Telefon))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.GeburtsDatum))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.Geburtsstaat))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.GeburtsstaatText))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.Geburtsbundesland))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.Geburtsort))
				|| String.Equals(e.PropertyName, CSUtils.PN(() => this.Geburtskreis)))
				{
					// The flag is set before calling the parent and cleared in finally, so an
					// exception from the parent cannot leave the handler disabled.
					inSelf_PropertyChanged = true;
					try
					{
						(this.ParentViewModel as IAuskunftspersonen).OnAuskunftspersonDatenUpdated();
					}
					finally
					{
						inSelf_PropertyChanged = false;
					}
				}
			}
		}

		/// <summary>
		/// Each of these three helpers is false when no Model is set.
		/// </summary>
		bool GeburtsstaatIstDeutschland
		{
			get { return Model != null && Model.GeburtsstaatIstDeutschland; }
		}

		bool GeburtsstaatIstDDR
		{
			get { return Model != null && Model.GeburtsstaatIstDDR; }
		}

		bool GeburtsstaatIstDeutschlandOderDDR
		{
			get { return Model != null && Model.GeburtsstaatIstDeutschlandOderDDR; }
		}

		IModelMasterData MD
		{
			get
			{
				// Resolved from IoC on first access and cached, so later accesses reuse the same
				// instance.
				if (md == null)
				{
					md = IoC.Get<IModelMasterData>();
				}
				return md;
			}
		}
		IModelMasterData md = null;

		public IEnumerable<MDState> States
		{
			get
			{
				// The getter returns MD.States, while the setter stores into states. The setter's
				// notification therefore makes bindings re-read the master data list.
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
		IEnumerable<MDState> states = null;
		object lockStates = new object();

		public IEnumerable<MDLocalizedText> FederalStates
		{
			get
			{
				// For example, Germany yields the German federal states, the GDR yields its own
				// list, and any other state or no Model yields null, which disables
				// uiFederalStates.
				if (GeburtsstaatIstDeutschland)
					return MD.FederalStatesDEU;
				else if (GeburtsstaatIstDDR)
					return MD.FederalStatesDDR;
				else
					return null;
			}
		}

		public StringTrie Cities
		{
			get
			{
				// The loaded trie stays in cities even while null is returned here, so changing
				// the birth state back to Germany shows it again without reloading.
				if (GeburtsstaatIstDeutschlandOderDDR)
				{
					lock (lockCities)
					{
						return cities;
					}
				}
				else
				{
					return null;
				}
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
		StringTrie cities = null;
		object lockCities = new object();

		#region Model

		// ModelProperty
		public static bool IsModelProperty(string propertyName)
		{
			// Returns false for null or empty names. The names match the properties that write
			// through to the model, and nameof keeps them in step with renames.
			if (!String.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
					case nameof(Name): return true;
					case nameof(Vornamen): return true;
					case nameof(Beziehung): return true;
					case nameof(Anschrift): return true;
					case nameof(Telefon): return true;
					case nameof(GeburtsDatum): return true;
					case nameof(Geburtsort): return true;
					case nameof(Geburtskreis): return true;
					case nameof(Geburtsbundesland): return true;
					case nameof(Geburtsstaat): return true;
					case nameof(GeburtsstaatText): return true;
					case nameof(DocumentId): return true;
				}
			}
			return false;
		} // IsModelProperty


		// ModelProperty
		public AuskunftspersonModel Model
		{
			get { return model; }
			set
			{
				// Assigning the same model again does nothing. Otherwise the model is marked
				// changed and OnModelLoaded rebuilds the UI state values and restarts the loads.
				if (model != value)
				{
					model = value;
					NotifyOfPropertyChange(nameof(Model));
					IsChanged = true;
					// Update oberserved properties etc.
					LoadModelData();
					this.OnModelLoaded();
				}
			}
		}
		private AuskunftspersonModel model;

		IModel IModelContainer.Model
		{
			get { return Model; }
			// A null value passes the cast unchanged; any other IModel that is not an
			// AuskunftspersonModel throws InvalidCastException.
			set { Model = (AuskunftspersonModel)value; }
		}

		// IModelContainer
		public IModelContainer ParentViewModel
		{
			get;
			set;
		}

		// IModelContainer
		public IEnumerable<IModelContainer> SubViewModels
		{
			get
			{
				// The view model has no child containers or collections, so a new empty array is
				// returned on each access.
				return new IModelContainer[] { };
			}
		}

		public int CollectionModifiedCount { get; set; }

		public IEnumerable<IList> Collections
		{
			get
			{
				return new IList[] { };
			}
		}

		void InitializeViewModel()
		{
		} // InitializeViewModel

		void LoadModelData()
		{
		} // LoadModelData
		#endregion Model

		#region Getters / Setters

		public string Name
		{
			// Every person property follows this pattern: the getter returns null without a Model
			// and otherwise reads under Model.Lock.
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Name;
					}
				}
				return null;
			}
			// Writes are ignored without a Model or when the value is equal. The change is made
			// under the lock, and the notification is raised afterward, which also triggers
			// Self_PropertyChanged.
			set
			{
				if (Model != null && (!String.Equals(Model.Name, value)))
				{
					lock (Model.Lock)
					{
						Model.Name = value;
					}
					NotifyOfPropertyChange(nameof(Name));
					IsChanged = true;
				}
			}
		}

		public string Vornamen
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Vornamen;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && (!String.Equals(Model.Vornamen, value)))
				{
					lock (Model.Lock)
					{
						Model.Vornamen = value;
					}
					NotifyOfPropertyChange(nameof(Vornamen));
					IsChanged = true;
				}
			}
		}

		public string Beziehung
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Beziehung;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && (!String.Equals(Model.Beziehung, value)))
				{
					lock (Model.Lock)
					{
						Model.Beziehung = value;
					}
					NotifyOfPropertyChange(nameof(Beziehung));
					IsChanged = true;
				}
			}
		}

		public string Anschrift
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Anschrift;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && (!String.Equals(Model.Anschrift, value)))
				{
					lock (Model.Lock)
					{
						Model.Anschrift = value;
					}
					NotifyOfPropertyChange(nameof(Anschrift));
					IsChanged = true;
				}
			}
		}

		public string Telefon
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Telefon;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && (!String.Equals(Model.Telefon, value)))
				{
					lock (Model.Lock)
					{
						Model.Telefon = value;
					}
					NotifyOfPropertyChange(nameof(Telefon));
					IsChanged = true;
				}
			}
		}

		public Else.Base.Types.Date? GeburtsDatum
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.GeburtsDatum;
					}
				}
				return null;
			}
			set
			{
				// Object.Equals compares the nullable dates by value, so assigning null over null
				// or an equal date changes nothing.
				if (Model != null && (!Object.Equals(Model.GeburtsDatum, value)))
				{
					lock (Model.Lock)
					{
						Model.GeburtsDatum = value;
					}
					NotifyOfPropertyChange(nameof(GeburtsDatum));
					IsChanged = true;
				}
			}
		}

		public string Geburtsort
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Geburtsort;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && (!String.Equals(Model.Geburtsort, value)))
				{
					lock (Model.Lock)
					{
						Model.Geburtsort = value;
					}
					NotifyOfPropertyChange(nameof(Geburtsort));
					IsChanged = true;
				}
			}
		}

		public string Geburtskreis
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Geburtskreis;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && (!String.Equals(Model.Geburtskreis, value)))
				{
					lock (Model.Lock)
					{
						Model.Geburtskreis = value;
					}
					NotifyOfPropertyChange(nameof(Geburtskreis));
					IsChanged = true;
				}
			}
		}

		public MDLocalizedText Geburtsbundesland
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Geburtsbundesland;
					}
				}
				return null;
			}
			set
			{
				// Master data values are compared with MDValue.Equals rather than by reference
				// before the model is changed.
				if (Model != null && (!MDValue.Equals(Model.Geburtsbundesland, value)))
				{
					lock (Model.Lock)
					{
						Model.Geburtsbundesland = value;
					}
					NotifyOfPropertyChange(nameof(Geburtsbundesland));
					IsChanged = true;
				}
			}
		}

		public MDState Geburtsstaat
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Geburtsstaat;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && (!MDValue.Equals(Model.Geburtsstaat, value)))
				{
					lock (Model.Lock)
					{
						Model.Geburtsstaat = value;
					}
					// Through the dependencies registered in the constructor, this single
					// notification also refreshes Cities, FederalStates, GeburtsstaatText,
					// Geburtsbundesland and Geburtskreis.
					NotifyOfPropertyChange(nameof(Geburtsstaat));
					IsChanged = true;
				}
			}
		}

		public string GeburtsstaatText
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.GeburtsstaatText;
					}
				}
				return null;
			}
			set
			{
				if (Model != null && (!String.Equals(Model.GeburtsstaatText, value)))
				{
					lock (Model.Lock)
					{
						Model.GeburtsstaatText = value;
					}
					NotifyOfPropertyChange(nameof(GeburtsstaatText));
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// DocumentId is a model property and is validated, but it is not in the list that notifies
		/// the parent view model.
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
				if (Model != null && (!String.Equals(Model.DocumentId, value)))
				{
					lock (Model.Lock)
					{
						Model.DocumentId = value;
					}
					NotifyOfPropertyChange(nameof(DocumentId));
					IsChanged = true;
				}
			}
		}

		#endregion Getters / Setters

		#region Validation

		/// <summary>
		/// Validates only a given property using the validation rules defined in the Model
		/// </summary>
		protected override ValidationResult OnValidateModelProperty(string propertyName)
		{
			// Stays null when there is no Model or the property name is not one of the model
			// properties listed below.
			ValidationResult result = null;
			if (Model != null)
			{
				switch (propertyName)
				{
					case nameof(Name): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(Vornamen): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(Beziehung): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(Anschrift): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(Telefon): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(GeburtsDatum): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(Geburtsort): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(Geburtskreis): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(Geburtsbundesland): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(Geburtsstaat): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(GeburtsstaatText): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
					case nameof(DocumentId): result = Validator.ValidateProperty<AuskunftspersonModel>(Model, propertyName); break;
				}
			}
			return result;
		} // OnValidateModelProperty

		/// <summary>
		/// Validates the complete Model using the validation rules defined in the Model
		/// </summary>
		protected override ValidationResult OnValidateModel()
		{
			// Validates every rule on the model at once, in contrast to the single-property checks
			// above.
			return Validator.ValidateObject<AuskunftspersonModel>(Model);
		} // OnValidateModel

		#endregion Validation

	} // class AuskunftspersonViewModel 
} // namespace Else.ViewModel.ViewModels
