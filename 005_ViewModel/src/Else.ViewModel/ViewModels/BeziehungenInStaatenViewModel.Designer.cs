using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Caliburn.Micro;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Model.Models;
using Else.Model.Items;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using sm = System;

namespace Else.ViewModel.ViewModels
{
	public partial class BeziehungenInStaatenViewModel : ValidatableScreen, IBeziehungenInStaaten
	{
		#region ViewModel Initialization

		/// <summary>
		/// Initialisiert das ViewModel.
		/// </summary>
		private void InitializeViewModel()
		{
			_WohnsitzeBP = Caliburn.Micro.IoC.Get<IWohnsitzAusland>();
			_WohnsitzeBP.ParentViewModel = this;
			_WohnsitzeMbP = Caliburn.Micro.IoC.Get<IWohnsitzAusland>();
			_WohnsitzeMbP.ParentViewModel = this;
		}

		/// <summary>
		/// L´dt die zum ViewModel gehörenden Modelldaten in die internen Eigenschaften.
		/// </summary>
		private void LoadModelData()
		{
			if (Model == null)
				return;
			Reisen = new ViewModelItemCollection<ReiseViewItem, ReiseItem, List<ReiseItem>>(Model, nameof(BeziehungenInStaatenModel.Reisen));
			Reisen.VMICollectionChanged += Reisen_VMICollectionChanged;
		}

		#endregion

		#region IBeziehungenInStaaten Members


		#region WohnsitzeBP (IWohnsitzAusland)

		IWohnsitzAusland _WohnsitzeBP;
		/// <summary>
		/// Property: WohnsitzeBP
		/// </summary>
		public IWohnsitzAusland WohnsitzeBP
		{
			get { return _WohnsitzeBP; }
			set
			{
				_WohnsitzeBP = value;
				if (WohnsitzeBP != null && Model != null)
				{
					WohnsitzeBP.Model = Model.WohnsitzeBP;
					NotifyOfPropertyChange(() => WohnsitzeBP);
					IsChanged = true;
				}
			}
		}

		#endregion

		#region WohnsitzeMbP (IWohnsitzAusland)

		IWohnsitzAusland _WohnsitzeMbP;
		/// <summary>
		/// Property: WohnsitzeMbP
		/// </summary>
		public IWohnsitzAusland WohnsitzeMbP
		{
			get { return _WohnsitzeMbP; }
			set
			{
				_WohnsitzeMbP = value;
				if (WohnsitzeMbP != null && Model != null)
				{
					WohnsitzeMbP.Model = Model.WohnsitzeMbP;
					NotifyOfPropertyChange(() => WohnsitzeMbP);
					IsChanged = true;
				}
			}
		}

		#endregion

		#region CanHaveWohnsitzeMbPInStaaten (bool)

		/// <summary>
		/// Property: CanHaveWohnsitzeMbPInStaaten
		/// </summary>
		public bool CanHaveWohnsitzeMbPInStaaten
		{
			get
			{
				if (Model == null)
					return default(bool);
				lock (Model.Lock)
					return Model.CanHaveWohnsitzeMbPInStaaten;
			}
		}

		#endregion

		#region ReisenInStaaten (bool?)

		/// <summary>
		/// Property: ReisenInStaaten
		/// </summary>
		public bool? ReisenInStaaten
		{
			get
			{
				if (Model == null)
					return default(bool?);
				lock (Model.Lock)
					return Model.ReisenInStaaten;
			}
			set
			{
				if (Model != null && !object.Equals(Model.ReisenInStaaten, value))
				{
					lock (Model.Lock)
						Model.ReisenInStaaten = value;
					NotifyOfPropertyChange(() => ReisenInStaaten);
					IsChanged = true;
				}
			}
		}

		#endregion

		#region Reisen (ViewModelItemCollection<ReiseViewItem, ReiseItem, List<ReiseItem>>)

		ViewModelItemCollection<ReiseViewItem, ReiseItem, List<ReiseItem>> _Reisen;
		/// <summary>
		/// Property: Reisen
		/// </summary>
		public ViewModelItemCollection<ReiseViewItem, ReiseItem, List<ReiseItem>> Reisen
		{
			get { return _Reisen; }
			private set
			{
				_Reisen = value;
				IsChanged = true;
				NotifyOfPropertyChange(() => Reisen);
			}
		}

		void Reisen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
		{
			Reisen_DetachModel(e.OldItems);
			Reisen_AttachModel(e.NewItems);

			if (ReiseViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
				e.Action != NotifyVMICollectionChangedAction.ItemModified)
			{
				IsChanged = true;
				OnCollectionChanged(nameof(Reisen), e.ModifiedItemPropertyName);
			}
			else
			{
				if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
					"AllErrors".Equals(e.ModifiedItemPropertyName) ||
					"AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
					NotifyOfPropertyChange(e.ModifiedItemPropertyName);
			}
		}

		private void Reisen_AttachModel(System.Collections.IEnumerable items)
		{
			if (items == null)
				return;
			foreach (ReiseViewItem item in items)
				item.ModelItem.ParentModel = Model;
		}

		private void Reisen_DetachModel(System.Collections.IEnumerable items)
		{
			if (items == null)
				return;
			foreach (ReiseViewItem item in items)
				item.ModelItem.ParentModel = null;
		}

		#endregion

		#region AngehoerigeInStaaten (bool?)

		/// <summary>
		/// Property: AngehoerigeInStaaten
		/// </summary>
		public bool? AngehoerigeInStaaten
		{
			get
			{
				if (Model == null)
					return default(bool?);
				lock (Model.Lock)
					return Model.AngehoerigeInStaaten;
			}
			set
			{
				if (Model != null && !object.Equals(Model.AngehoerigeInStaaten, value))
				{
					lock (Model.Lock)
						Model.AngehoerigeInStaaten = value;
					NotifyOfPropertyChange(() => AngehoerigeInStaaten);
					IsChanged = true;
				}
			}
		}

		#endregion

		#region BemerkungZuAngehoerigen (string)

		/// <summary>
		/// Property: BemerkungZuAngehoerigen
		/// </summary>
		public string BemerkungZuAngehoerigen
		{
			get
			{
				if (Model == null)
					return default(string);
				lock (Model.Lock)
					return Model.BemerkungZuAngehoerigen;
			}
			set
			{
				if (Model != null && !string.Equals(Model.BemerkungZuAngehoerigen, value))
				{
					lock (Model.Lock)
						Model.BemerkungZuAngehoerigen = value;
					NotifyOfPropertyChange(() => BemerkungZuAngehoerigen);
					IsChanged = true;
				}
			}
		}

		#endregion

		#region BemerkungZuAngehoerigenNachbearbeitungErforderlich (bool)

		/// <summary>
		/// Property: BemerkungZuAngehoerigenNachbearbeitungErforderlich
		/// </summary>
		public bool BemerkungZuAngehoerigenNachbearbeitungErforderlich
		{
			get
			{
				if (Model == null)
					return default(bool);
				lock (Model.Lock)
					return Model.BemerkungZuAngehoerigenNachbearbeitungErforderlich;
			}
			set
			{
				if (Model != null && !object.Equals(Model.BemerkungZuAngehoerigenNachbearbeitungErforderlich, value))
				{
					lock (Model.Lock)
						Model.BemerkungZuAngehoerigenNachbearbeitungErforderlich = value;
					NotifyOfPropertyChange(() => BemerkungZuAngehoerigenNachbearbeitungErforderlich);
					IsChanged = true;
				}
			}
		}

		#endregion

		#region SonstigeBeziehungenZuStaaten (bool?)

		/// <summary>
		/// Property: SonstigeBeziehungenZuStaaten
		/// </summary>
		public bool? SonstigeBeziehungenZuStaaten
		{
			get
			{
				if (Model == null)
					return default(bool?);
				lock (Model.Lock)
					return Model.SonstigeBeziehungenZuStaaten;
			}
			set
			{
				if (Model != null && !object.Equals(Model.SonstigeBeziehungenZuStaaten, value))
				{
					lock (Model.Lock)
						Model.SonstigeBeziehungenZuStaaten = value;
					NotifyOfPropertyChange(() => SonstigeBeziehungenZuStaaten);
					IsChanged = true;
				}
			}
		}

		#endregion

		#region BemerkungZuSonstigeBeziehungen (string)

		/// <summary>
		/// Property: BemerkungZuSonstigeBeziehungen
		/// </summary>
		public string BemerkungZuSonstigeBeziehungen
		{
			get
			{
				if (Model == null)
					return default(string);
				lock (Model.Lock)
					return Model.BemerkungZuSonstigeBeziehungen;
			}
			set
			{
				if (Model != null && !string.Equals(Model.BemerkungZuSonstigeBeziehungen, value))
				{
					lock (Model.Lock)
						Model.BemerkungZuSonstigeBeziehungen = value;
					NotifyOfPropertyChange(() => BemerkungZuSonstigeBeziehungen);
					IsChanged = true;
				}
			}
		}

		#endregion

		#region BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich (bool)

		/// <summary>
		/// Property: BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich
		/// </summary>
		public bool BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich
		{
			get
			{
				if (Model == null)
					return default(bool);
				lock (Model.Lock)
					return Model.BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich;
			}
			set
			{
				if (Model != null && !object.Equals(Model.BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich, value))
				{
					lock (Model.Lock)
						Model.BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich = value;
					NotifyOfPropertyChange(() => BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich);
					IsChanged = true;
				}
			}
		}

		#endregion

		#region DocumentId (string)

		/// <summary>
		/// Property: DocumentId
		/// </summary>
		public string DocumentId
		{
			get
			{
				if (Model == null)
					return default(string);
				lock (Model.Lock)
					return Model.DocumentId;
			}
			set
			{
				if (Model != null && !string.Equals(Model.DocumentId, value))
				{
					lock (Model.Lock)
						Model.DocumentId = value;
					NotifyOfPropertyChange(() => DocumentId);
					IsChanged = true;
				}
			}
		}

		#endregion

		#endregion

		#region IModelContainer implementation for Model

		/// <summary>
		/// Ermittelt, ob das angegebene Property vom Modell
		/// verarbeitet wird.
		/// </summary>
		/// <param name="propertyName">Name des zu ermittelden Property
		/// </param>
		/// <returns>Gibt true zurück, wenn das Property von
		/// Modell verarbeitet wird; andernfalls false.
		/// </returns>
		public static bool IsModelProperty(string propertyName)
		{
			if (!string.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
					case nameof(WohnsitzeBP):
					case nameof(WohnsitzeMbP):
					case nameof(CanHaveWohnsitzeMbPInStaaten):
					case nameof(ReisenInStaaten):
					case nameof(Reisen):
					case nameof(AngehoerigeInStaaten):
					case nameof(BemerkungZuAngehoerigen):
					case nameof(BemerkungZuAngehoerigenNachbearbeitungErforderlich):
					case nameof(SonstigeBeziehungenZuStaaten):
					case nameof(BemerkungZuSonstigeBeziehungen):
					case nameof(BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich):
					case nameof(DocumentId):
						return true;
				}
			}
			return false;
		}


		private BeziehungenInStaatenModel model;
		/// <summary>
		/// Property: Model
		/// </summary>
		public BeziehungenInStaatenModel Model
		{
			get => model;
			set 
			{ 
				if (model != value)
				{
					model = value;
					NotifyOfPropertyChange(nameof(Model));
					IsChanged = true;
					LoadModelData();
					WohnsitzeBP.Model = this.Model != null ? this.Model.WohnsitzeBP : null;
					WohnsitzeMbP.Model = this.Model != null ? this.Model.WohnsitzeMbP : null;
					OnModelLoaded();
				}
			}
		}

		IModel IModelContainer.Model
		{
			get => Model;
			set => Model = (BeziehungenInStaatenModel)value;
		}

		/// <summary>
		/// Property: ParentViewModel
		/// </summary>
		public IModelContainer ParentViewModel { get; set; }

		/// <summary>
		/// Property: SubViewModels
		/// </summary>
		public IEnumerable<IModelContainer> SubViewModels
		{
			get
			{
				if (WohnsitzeBP != null)
					yield return WohnsitzeBP;
				if (WohnsitzeMbP != null)
					yield return WohnsitzeMbP;
			}
		}

		/// <summary>
		/// Property: CollectionModifiedCount
		/// </summary>
		public int CollectionModifiedCount { get; set; }

		/// <summary>
		/// Property: Collections
		/// </summary>
		public IEnumerable<System.Collections.IList> Collections
		{
			get
			{
				yield return Reisen;
			}
		}



		/// <summary>
		/// Überprüft die Eigenschaft im ViewModel.
		/// </summary>
		/// <param name="propertyName">
		/// Der Name der zu überprüfenden Eigenschaft.
		/// </param>
		/// <returns>
		/// Das Ergebnis der Überprüfung.
		/// </returns>
		protected override ValidationResult OnValidateModelProperty(string propertyName)
		{
			var result = (ValidationResult)null;
			if (Model != null)
			{
				switch(propertyName)
				{
					case nameof(WohnsitzeBP):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(WohnsitzeMbP):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(CanHaveWohnsitzeMbPInStaaten):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(ReisenInStaaten):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(Reisen):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(AngehoerigeInStaaten):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(BemerkungZuAngehoerigen):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(BemerkungZuAngehoerigenNachbearbeitungErforderlich):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(SonstigeBeziehungenZuStaaten):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(BemerkungZuSonstigeBeziehungen):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
					case nameof(DocumentId):
						result = Validator.ValidateProperty(Model, propertyName);
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Überprüft das ViewModel.
		/// </summary>
		/// <returns>
		/// Das Ergebnis der Überprüfung.
		/// </returns>
		protected override ValidationResult OnValidateModel() => Validator.ValidateObject(Model);
		#endregion

	}
}
