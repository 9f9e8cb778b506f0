/*
 * Presents an AnhaengigeVerfahrenModel as bindable properties that read and write the model
 * directly under its Lock, raising change notifications and setting IsChanged on every real
 * change. Assigning Model notifies and then calls OnModelLoaded. A handler on the object's own
 * PropertyChanged clears a remark, after a yes/no confirmation, when its flag is set to false. It
 * also tells the parent IErgaenzendeAngabenCollector when a flag or its remark changes. That
 * parent can then read the generated entries from AutomatischeErgaenzendeAngaben, and validation
 * is passed on to Validator with the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Else.ViewModel.Framework;
using Else.Model.Models;
using Else.Base.Validation;
using Else.Base.Utils;
using System.Collections;
using Else.ViewModel.Items;
using Else.Model;
using Else.ViewModel.Interfaces;
using Else.ResourceLib.Properties;
using Else.Base;
using Else.Base.Model;
using Else.Base.MessageBoxHandler;

namespace Else.ViewModel.ViewModels
{
	/// <summary>
	/// View-Model for the AnhaengigeVerfahrenModel
	/// </summary>
	public class AnhaengigeVerfahrenViewModel : ValidatableScreen, IAnhaengigeVerfahren
	{

		/// <summary>
		/// Stays null until Model is assigned; while it is null every getter returns null or false
		/// and every setter does nothing.
		/// </summary>
		AnhaengigeVerfahrenModel model = null;

		/// <summary>
		/// These two items are created once and reused, so each enumeration of
		/// AutomatischeErgaenzendeAngaben overwrites and yields the same instances.
		/// </summary>
		ErgaenzendeAngabenViewItem eaBemerkungen1 = new ErgaenzendeAngabenViewItem();
		ErgaenzendeAngabenViewItem eaBemerkungen2 = new ErgaenzendeAngabenViewItem();

		#region Constructors

		/// <summary>
		/// Default constructor, mainly used by framework
		/// </summary>
		public AnhaengigeVerfahrenViewModel()
		{
			InitializeViewModel();
			// Registers each remark property against its flag, and against its follow-up flag, in
			// the order (source, dependent).
			AddPropertyDependency(() => Verfahren, () => Bemerkungen);
			AddPropertyDependency(() => AuslandsVerurteilungen, () => BemerkungenZuAuslandsVerurteilungen);
			AddPropertyDependency(() => BemerkungenNachbearbeitungErforderlich, () => Bemerkungen);
			AddPropertyDependency(() => BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich, () => BemerkungenZuAuslandsVerurteilungen);
			// The object listens to itself, so every NotifyOfPropertyChange raised by the setters
			// below ends up in Self_PropertyChanged.
			PropertyChanged += Self_PropertyChanged;
		}

		/// <summary>
		/// Because this is async void, the confirmation dialog is awaited without blocking the
		/// caller. Example: Verfahren goes from true to false while Bemerkungen is "abc" and the
		/// user answers No. Verfahren is set back to true, which raises the event again; that
		/// nested call only reaches the parent notification. The outer call then returns before its
		/// own notification.
		/// </summary>
		private async void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(CSUtils.PN(() => Verfahren)))
			{
				// Only an explicit false counts here; a change to null skips the clean-up.
				if (Verfahren == false)
				{
					if (!string.IsNullOrEmpty(Bemerkungen))
					{
						if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_Bemerkung_Verfahren_entfernen) == MBResult.No)
						{
							Verfahren = true;
							return;
						}
						// Clearing the remark raises its own PropertyChanged, which re-enters this
						// handler and notifies the parent for Bemerkungen.
						Bemerkungen = "";
					}
					// The follow-up flag is reset even when there was no remark to remove.
					BemerkungenNachbearbeitungErforderlich = false;
				}
			}
			if (e.PropertyName.Equals(CSUtils.PN(() => AuslandsVerurteilungen)))
			{
				if (AuslandsVerurteilungen == false)
				{
					if (!string.IsNullOrEmpty(BemerkungenZuAuslandsVerurteilungen))
					{
						if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_Bemerkung_Auslands_Verurteilungen_entfernen) == MBResult.No)
						{
							AuslandsVerurteilungen = true;
							return;
						}
						BemerkungenZuAuslandsVerurteilungen = "";
					}
					// Same reset as for Verfahren, applied to the foreign-conviction pair.
					BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich = false;
				}
			}
			// Both the flag and its remark affect the generated entries, so a change to either one
			// notifies the parent.
			if (e.PropertyName.Equals(CSUtils.PN(() => Verfahren)) || e.PropertyName.Equals(CSUtils.PN(() => Bemerkungen)))
			{
				// Hands the callback to the parent that implements IErgaenzendeAngabenCollector so
				// it can rebuild its automatic entries.
				ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this, (eac, userData) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; });
			}
			if (e.PropertyName.Equals(CSUtils.PN(() => AuslandsVerurteilungen)) || e.PropertyName.Equals(CSUtils.PN(() => BemerkungenZuAuslandsVerurteilungen)))
			{
				ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this, (eac, userData) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; });
			}
		}

		/// <summary>
		/// A lazy iterator that only refreshes the items when enumerated. Example: DocumentId "7"
		/// with both flags true yields "7.1" carrying Bemerkungen and "7.2" carrying the
		/// foreign-conviction remark. If a flag is null or false, its item is skipped, and if both
		/// are, nothing is yielded.
		/// </summary>
		public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
		{
			get
			{
				if (Verfahren == true)
				{
					eaBemerkungen1.Generiert = true;
					eaBemerkungen1.Nummer = $"{DocumentId}.1";
					eaBemerkungen1.Bemerkung = Bemerkungen;
					yield return eaBemerkungen1;
				}
				if (AuslandsVerurteilungen == true)
				{
					eaBemerkungen2.Generiert = true;
					eaBemerkungen2.Nummer = $"{DocumentId}.2";
					eaBemerkungen2.Bemerkung = BemerkungenZuAuslandsVerurteilungen;
					yield return eaBemerkungen2;
				}
			}
		}
		/// <summary>
		/// Returns true if the given property name refers to a property of this view-model that is actually a property of the model (i.e. part of the model data)
		/// </summary>
		public static bool IsModelProperty(string propertyName)
		{
			// Names are matched case-sensitively; null, empty or unknown names return false.
			if (!string.IsNullOrEmpty(propertyName))
				switch (propertyName)
				{
					case "Verfahren": return true;
					case "Bemerkungen": return true;
					case "BemerkungenNachbearbeitungErforderlich": return true;
					case "AuslandsVerurteilungen": return true;
					case "BemerkungenZuAuslandsVerurteilungen": return true;
					case "BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich": return true;
					case "DocumentId": return true;
				}
			return false;
		}
		#endregion

		#region Model
		/// <summary>
		/// The model object that is corresponding to the view-model
		/// </summary>
		[IgnoreDataMember]
		public AnhaengigeVerfahrenModel Model
		{
			get { return model; }
			set
			{
				// Only a different instance triggers the reload; assigning the same object again
				// is ignored.
				if (!ReferenceEquals(model, value))
				{
					model = value;
					NotifyOfPropertyChange(nameof(AnhaengigeVerfahrenViewModel.Model));
					// Setting IsChanged here marks the view-model as changed on every model swap,
					// including the first one.
					IsChanged = true;
					LoadModelData();
					OnModelLoaded();
				}
			}
		}


		///	<inheritdoc cref="IModelContainer.Model" />
		IModel IModelContainer.Model
		{
			get { return Model; }
			// Any IModel of another type throws InvalidCastException on this cast; null passes
			// through and clears the model.
			set { Model = (AnhaengigeVerfahrenModel)value; }
		}

		///	<inheritdoc cref="IModelContainer.ParentViewModel" />
		public IModelContainer ParentViewModel { get; set; }

		///	<inheritdoc cref="IModelContainer.SubViewModels" />
		public IEnumerable<IModelContainer> SubViewModels
		{
			// There are no child view-models; a new empty array is returned on each call.
			get { return new IModelContainer[] { }; }
		}

		///	<inheritdoc cref="IModelContainer.CollectionModifiedCount" />
		public int CollectionModifiedCount { get; set; }

		///	<inheritdoc cref="IModelContainer.Collections" />
		public IEnumerable<IList> Collections
		{
			// There are no tracked collections either, again as a fresh empty array.
			get { return new IList[] { }; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Initializes the view-model. Usually called once after the constructor
		/// </summary>
		void InitializeViewModel()
		{
		}

		/// <summary>
		/// Loads all information from the model copying them to the view-model
		/// </summary>
		void LoadModelData()
		{
			AnhaengigeVerfahrenModel _model = Model;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Properties belonging to the model.
		/// </summary>
#pragma warning disable S4275
		public bool? Verfahren
		{
			get
			{
				if (Model == null)
					return null;
				// The model's own Lock guards every read and write, so other code that uses the
				// same lock sees consistent values.
				lock (Model.Lock)
				{
					return Model.Verfahren;
				}
			}
			set
			{
				// Equals on bool? treats null as a distinct value, so null to false counts as a
				// change. The notification is raised after the lock is released, so handlers that
				// call these getters do not run inside it.
				if (Model != null && !Equals(Model.Verfahren, value))
				{
					lock (Model.Lock)
					{
						Model.Verfahren = value;
					}
					NotifyOfPropertyChange(nameof(AnhaengigeVerfahrenViewModel.Verfahren));
					IsChanged = true;
				}
			}
		}

		public string Bemerkungen
		{
			get
			{
				if (Model == null)
					return null;
				lock (Model.Lock)
				{
					return Model.Bemerkungen;
				}
			}
			set
			{
				// string.Equals compares ordinally and tells null apart from "", so replacing null
				// with "" counts as a change and notifies.
				if (Model != null && !string.Equals(Model.Bemerkungen, value))
				{
					lock (Model.Lock)
					{
						Model.Bemerkungen = value;
					}
					NotifyOfPropertyChange(nameof(AnhaengigeVerfahrenViewModel.Bemerkungen));
					IsChanged = true;
				}
			}
		}

		public bool BemerkungenNachbearbeitungErforderlich
		{
			get
			{
				// Non-nullable flags report false while there is no model.
				if (Model == null)
					return false;
				lock (Model.Lock)
				{
					return Model.BemerkungenNachbearbeitungErforderlich;
				}
			}
			set
			{
				if (Model != null && !Equals(Model.BemerkungenNachbearbeitungErforderlich, value))
				{
					lock (Model.Lock)
					{
						Model.BemerkungenNachbearbeitungErforderlich = value;
					}
					NotifyOfPropertyChange(nameof(AnhaengigeVerfahrenViewModel.BemerkungenNachbearbeitungErforderlich));
					IsChanged = true;
				}
			}
		}

		public bool? AuslandsVerurteilungen
		{
			get
			{
				if (Model == null)
					return null;
				lock (Model.Lock)
				{
					return Model.AuslandsVerurteilungen;
				}
			}
			set
			{
				if (Model != null && !Equals(Model.AuslandsVerurteilungen, value))
				{
					lock (Model.Lock)
					{
						Model.AuslandsVerurteilungen = value;
					}
					NotifyOfPropertyChange(nameof(AnhaengigeVerfahrenViewModel.AuslandsVerurteilungen));
					IsChanged = true;
				}
			}
		}

		public string BemerkungenZuAuslandsVerurteilungen
		{
			get
			{
				if (Model == null)
					return null;
				lock (Model.Lock)
				{
					return Model.BemerkungenZuAuslandsVerurteilungen;
				}
			}
			set
			{
				if (Model != null && !string.Equals(Model.BemerkungenZuAuslandsVerurteilungen, value))
				{
					lock (Model.Lock)
					{
						Model.BemerkungenZuAuslandsVerurteilungen = value;
					}
					NotifyOfPropertyChange(nameof(AnhaengigeVerfahrenViewModel.BemerkungenZuAuslandsVerurteilungen));
					IsChanged = true;
				}
			}
		}

		public bool BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich
		{
			get
			{
				if (Model == null)
					return false;
				lock (Model.Lock)
				{
					return Model.BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich;
				}
			}
			set
			{
				if (Model != null && !Equals(Model.BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich, value))
				{
					lock (Model.Lock)
					{
						Model.BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich = value;
					}
					NotifyOfPropertyChange(nameof(AnhaengigeVerfahrenViewModel.BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich));
					IsChanged = true;
				}
			}
		}

		public string DocumentId
		{
			get
			{
				if (Model == null)
					return null;
				lock (Model.Lock)
				{
					return Model.DocumentId;
				}
			}
			set
			{
				// The handler does not watch DocumentId, so a new id only shows in the entry
				// numbers the next time AutomatischeErgaenzendeAngaben is enumerated.
				if (Model != null && !string.Equals(Model.DocumentId, value))
				{
					lock (Model.Lock)
					{
						Model.DocumentId = value;
					}
					NotifyOfPropertyChange(nameof(AnhaengigeVerfahrenViewModel.DocumentId));
					IsChanged = true;
				}
			}
		}
#pragma warning restore S4275
		#endregion


		#region Validation

		/// <summary>
		/// Validates the model property with the given name
		/// </summary>
		protected override ValidationResult OnValidateModelProperty(string propertyName)
		{
			// A missing model or a name outside the model's properties leaves the result null.
			ValidationResult result = null;
			if (Model != null)
			{
				switch (propertyName)
				{
					// Every listed name is validated the same way, against the model's attributes
					// for that one property.
					case "Verfahren": result = Validator.ValidateProperty<AnhaengigeVerfahrenModel>((AnhaengigeVerfahrenModel)Model, propertyName); break;
					case "Bemerkungen": result = Validator.ValidateProperty<AnhaengigeVerfahrenModel>((AnhaengigeVerfahrenModel)Model, propertyName); break;
					case "BemerkungenNachbearbeitungErforderlich": result = Validator.ValidateProperty<AnhaengigeVerfahrenModel>((AnhaengigeVerfahrenModel)Model, propertyName); break;
					case "AuslandsVerurteilungen": result = Validator.ValidateProperty<AnhaengigeVerfahrenModel>((AnhaengigeVerfahrenModel)Model, propertyName); break;
					case "BemerkungenZuAuslandsVerurteilungen": result = Validator.ValidateProperty<AnhaengigeVerfahrenModel>((AnhaengigeVerfahrenModel)Model, propertyName); break;
					case "BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich": result = Validator.ValidateProperty<AnhaengigeVerfahrenModel>((AnhaengigeVerfahrenModel)Model, propertyName); break;
					case "DocumentId": result = Validator.ValidateProperty<AnhaengigeVerfahrenModel>((AnhaengigeVerfahrenModel)Model, propertyName); break;
				}
			}
			return result;
		}

		protected override ValidationResult OnValidateModel()
		{
			// Unlike the per-property check, this validates the whole model in a single call and
			// does not first check Model for null.
			return Validator.ValidateObject<AnhaengigeVerfahrenModel>((AnhaengigeVerfahrenModel)Model);
		}
		#endregion

	}
}
