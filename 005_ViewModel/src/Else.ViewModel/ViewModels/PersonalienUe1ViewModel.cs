/*
 * Wraps a PersonalienUe1Model for the personal-details screen. Each scalar property reads and
 * writes its model field under Model.Lock, raises a change notification and sets IsChanged. List
 * data is exposed through ViewModelItemCollection wrappers, which LoadModelData builds each time a
 * non-null model is assigned. The wrappers' events move items between this model and no parent,
 * and they are reported as collection changes or forwarded as error notifications. IsModelProperty
 * names the members that belong to the model, and Dispose releases the state and UI helper fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Caliburn.Micro;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.Model.Models;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Personalien
    /// </summary>
    public partial class PersonalienUe1ViewModel : ValidatableScreen, Interfaces.IPersonalienUe1, IModelContainer, Interfaces.IErgaenzendeAngabenProvider
    {
        #region DISPOSE

        /// <summary>
        /// Each state or UI helper is disposed only if it exists; fields that were never created
        /// are skipped. The base Dispose runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
			if (stateEnabled != null)
				stateEnabled.Dispose();
			if (stateEnabledPreviousName != null)
				stateEnabledPreviousName.Dispose();
			if (uiPreviousNameNew != null)
				uiPreviousNameNew.Dispose();
			if (uiPreviousNameRemove != null)
				uiPreviousNameRemove.Dispose();
			if (uiPreviousNameDetail != null)
				uiPreviousNameDetail.Dispose();
			if (uiVisibilityPreviousNameDetail != null)
				uiVisibilityPreviousNameDetail.Dispose();
			if (uiFirstNameNew != null)
				uiFirstNameNew.Dispose();
			if (uiFirstNameRemove != null)
				uiFirstNameRemove.Dispose();
			if (uiFirstNameDetail != null)
				uiFirstNameDetail.Dispose();
			if (uiVisibilityFirstNameDetail != null)
				uiVisibilityFirstNameDetail.Dispose();
			if (stateEnabledPreviousFirstName != null)
				stateEnabledPreviousFirstName.Dispose();
			if (uiPreviousFirstNameNew != null)
				uiPreviousFirstNameNew.Dispose();
			if (uiPreviousFirstNameRemove != null)
				uiPreviousFirstNameRemove.Dispose();
			if (uiPreviousFirstNameDetail != null)
				uiPreviousFirstNameDetail.Dispose();
			if (uiVisibilityPreviousFirstNameDetail != null)
				uiVisibilityPreviousFirstNameDetail.Dispose();
			if (uiNationalityNew != null)
				uiNationalityNew.Dispose();
			if (uiNationalityRemove != null)
				uiNationalityRemove.Dispose();
			if (uiNationalityDetail != null)
				uiNationalityDetail.Dispose();
			if (uiVisibilityNationalityDetail != null)
				uiVisibilityNationalityDetail.Dispose();
			if (uiFederalStates != null)
				uiFederalStates.Dispose();
			if (uiProfessionRanks != null)
				uiProfessionRanks.Dispose();
			if (uiStateSingle != null)
				uiStateSingle.Dispose();
			if (uiStateMarried != null)
				uiStateMarried.Dispose();
			if (uiStateWidowed != null)
				uiStateWidowed.Dispose();
			if (uiStateDivorced != null)
				uiStateDivorced.Dispose();
			if (uiStatePartnership != null)
				uiStatePartnership.Dispose();
			if (uiStateLivingApart != null)
				uiStateLivingApart.Dispose();
			if (uiStatePermanentPartnership != null)
				uiStatePermanentPartnership.Dispose();
			if (uiStatePartnerDied != null)
				uiStatePartnerDied.Dispose();
			if (stateCities != null)
				stateCities.Dispose();
			if (stateRanks != null)
				stateRanks.Dispose();
			if (stateStates != null)
				stateStates.Dispose();
			if (stateEnabledFormerNationality != null)
				stateEnabledFormerNationality.Dispose();
			if (uiFormerNationalityNew != null)
				uiFormerNationalityNew.Dispose();
			if (uiFormerNationalityRemove != null)
				uiFormerNationalityRemove.Dispose();
			if (uiFormerNationalityDetail != null)
				uiFormerNationalityDetail.Dispose();
			if (uiVisibilityFormerNationalityDetail != null)
				uiVisibilityFormerNationalityDetail.Dispose();
			base.Dispose(disposing);
        }

        #endregion

		/// <summary>
		/// Prüft, ob es sich bei der verlangten Eigenschaft um ein Modell-Property handelt. Collections und eigene Viewmodel-Properties sind nicht als Modell-Properties anzusehen.
        /// </summary>
        /// <param name="propertyName">Name der Eigenschaft</param>
        /// <returns>Wahrheitswert</returns>
        public static bool IsModelProperty(String propertyName)
        {
            // Null or empty names skip the switch and fall through to false. Matching is exact and
            // case-sensitive: "GeburtsDatum" gives true, "Geburtsdatum" gives false, and names
            // such as "Model" or "Collections" give false.
            if (!String.IsNullOrEmpty(propertyName))
                switch (propertyName)
                {
					case "AnzahlKinder":
					return true;
					case "FamilienstandGetrennt":
					return true;
					case "FamilienstandLedig":
					return true;
					case "FamilienstandVerheiratet":
					return true;
					case "FamilienstandGeschieden":
					return true;
					case "FamilienstandVerwitwet":
					return true;
					case "FamilienstandGemeinschaft":
					return true;
					case "FamilienstandLebenspartnerschaft":
					return true;
					case "FamilienstandLebenspartnerVerstorben":
					return true;
					case "PartnerVorhanden":
					return true;
					case "FamilienstandGueltig":
					return true;
					case "Geschlecht":
					return true;
					case "KeineFruehereVornamen":
					return true;
					case "FruehereVornamen":
					return true;
					case "DoktorTitel":
					return true;
					case "GeburtsDatumPKText":
					return true;
					case "PersonalNummer":
					return true;
					case "Staatsangehoerigkeiten":
					return true;
					case "KeineFrueherenStaatsangehoerigkeiten":
					return true;
					case "FruehereStaatsangehoerigkeiten":
					return true;
					case "StaatsangehoerigkeitenGueltig":
					return true;
					case "Beruf":
					return true;
					case "MDBeruf":
					return true;
					case "Dienstgrad":
					return true;
					case "Arbeitgeber":
					return true;
					case "ArbeitgeberLand":
					return true;
					case "ArbeitgeberLandText":
					return true;
					case "ArbeitgeberTelefon":
					return true;
					case "ArbeitgeberEmail":
					return true;
					case "NoNationalityEqualsBirthState":
					return true;
					case "AtLeastOneNationalityIsNotBirthState":
					return true;
					case "AtLeastOneNationalityIsNotGerman":
					return true;
					case "LichtbildDaten":
					return true;
					case "JahrDesFotos":
					return true;
					case "Name":
					return true;
					case "KeineFruehereNamen":
					return true;
					case "FruehereNamen":
					return true;
					case "Rufname":
					return true;
					case "WeitereVornamen":
					return true;
					case "KeineWeiterenVornamen":
					return true;
					case "GeburtsDatum":
					return true;
					case "WohnhaftInDDR":
					return true;
					case "Geburtsort":
					return true;
					case "Geburtskreis":
					return true;
					case "Geburtsbundesland":
					return true;
					case "Geburtsstaat":
					return true;
					case "GeburtsstaatText":
					return true;
					case "AlleNamen":
					return true;
					case "AlleVornamen":
					return true;
					case "AlleVornamenFormatiert":
					return true;
					case "GeborenIn":
					return true;
					case "GeborenAmUndIn":
					return true;
					case "DocumentId":
					return true;
				}

            return false;
        }

        #region MODEL-HANDLING

        /// <summary>
        /// Assigning a model rebuilds the collection wrappers around it and marks the view model as
        /// changed.
        /// </summary>
        public PersonalienUe1Model Model
        {
            get { return model; }
            set
            {
                // Assigning the same instance again does nothing. Assigning null still notifies
                // and sets IsChanged, but LoadModelData then creates no new collections.
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange(() => Model);
                    IsChanged = true;
                    // Collections are built before OnModelLoaded runs, so that hook already sees
                    // wrappers bound to the new model.
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }

        Base.Model.IModel IModelContainer.Model
        {
            get { return Model; }
            // The direct cast throws InvalidCastException for a model of any other type; null
            // passes through.
            set { Model = (PersonalienUe1Model)value; }
        }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// A new empty array on each read: this view model reports no sub view models.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels { get { return new IModelContainer[] { }; } }

        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Fields are read when the sequence is enumerated, so it returns whatever wrappers
        /// LoadModelData created last, or nulls before the first load.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                yield return FruehereVornamen;
                yield return Staatsangehoerigkeiten;
                yield return FruehereStaatsangehoerigkeiten;
                yield return FruehereNamen;
                yield return WeitereVornamen;
            }
        }

        #endregion

        #region INITIALISIERUNG

        private void InitializeViewModel()
        {

        }

        /// <summary>
        /// Each call creates new wrappers bound to the current Model and to the model member named
        /// by the string, then subscribes this class's handlers. With no model, nothing is
        /// replaced.
        /// </summary>
        private void LoadModelData()
        {
            if (Model != null)
            {
				// Each assignment goes through a private setter, so every wrapper raises its own
				// notification and sets IsChanged.
				FruehereVornamen = new ViewModelItemCollection<FruehererVornameViewItem, Model.Items.FruehererVornameItem, List<Model.Items.FruehererVornameItem>>(Model, "FruehereVornamen");
				FruehereVornamen.VMICollectionChanged += FruehereVornamen_VMICollectionChanged;
				Staatsangehoerigkeiten = new ViewModelItemCollection<NationalityViewItem, Model.Items.NationalityItem, List<Model.Items.NationalityItem>>(Model, "Staatsangehoerigkeiten");
				Staatsangehoerigkeiten.VMICollectionChanged += Staatsangehoerigkeiten_VMICollectionChanged;
				FruehereStaatsangehoerigkeiten = new ViewModelItemCollection<NationalityViewItem, Model.Items.NationalityItem, List<Model.Items.NationalityItem>>(Model, "FruehereStaatsangehoerigkeiten");
				FruehereStaatsangehoerigkeiten.VMICollectionChanged += FruehereStaatsangehoerigkeiten_VMICollectionChanged;
				FruehereNamen = new ViewModelItemCollection<FruehererNameViewItem, Model.Items.FruehererNameItem, List<Model.Items.FruehererNameItem>>(Model, "FruehereNamen");
				FruehereNamen.VMICollectionChanged += FruehereNamen_VMICollectionChanged;
				WeitereVornamen = new ViewModelItemCollection<VornameViewItem, Model.Items.VornameItem, List<Model.Items.VornameItem>>(Model, "WeitereVornamen");
				WeitereVornamen.VMICollectionChanged += WeitereVornamen_VMICollectionChanged;
			}
		}

        #endregion

		#region MODIFIED PROPERTIES

		/// <summary>
		/// Anzahl der Kinder
		/// </summary>
		public Nullable<int> AnzahlKinder
		{
			// Same pattern for all scalar properties: the value is read under Model.Lock, and
			// without a model the type's default is returned, which is null for nullable types.
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.AnzahlKinder;
				else
					return default(Nullable<int>);
			}
			set
			{
				// The setter is ignored when there is no model or the value is unchanged.
				// Equals(object, object) treats two nulls as equal, and 2 against 2 as equal, so
				// neither notifies. Going from 2 to null notifies.
				if (Model != null && !Equals(Model.AnzahlKinder, value))
				{
                    lock (Model.Lock)
						Model.AnzahlKinder = value;
					// The notification and IsChanged come after the lock is released, once the
					// write has finished.
					NotifyOfPropertyChange(() => AnzahlKinder);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Familienstand 'getrennt'
		/// </summary>
		public Nullable<bool> FamilienstandGetrennt
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.FamilienstandGetrennt;
				else
					return default(Nullable<bool>);
			}
			set
			{
				// The name raised here is the one that the PropertyChanged handler of this class
				// compares against to keep the marital states exclusive.
				if (Model != null && !Equals(Model.FamilienstandGetrennt, value))
				{
                    lock (Model.Lock)
						Model.FamilienstandGetrennt = value;
					NotifyOfPropertyChange(() => FamilienstandGetrennt);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Familienstand 'ledig'
		/// </summary>
		public Nullable<bool> FamilienstandLedig
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.FamilienstandLedig;
				else
					return default(Nullable<bool>);
			}
			set
			{
				if (Model != null && !Equals(Model.FamilienstandLedig, value))
				{
                    lock (Model.Lock)
						Model.FamilienstandLedig = value;
					NotifyOfPropertyChange(() => FamilienstandLedig);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Familienstand 'verheiratet'
		/// </summary>
		public Nullable<bool> FamilienstandVerheiratet
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.FamilienstandVerheiratet;
				else
					return default(Nullable<bool>);
			}
			set
			{
				if (Model != null && !Equals(Model.FamilienstandVerheiratet, value))
				{
                    lock (Model.Lock)
						Model.FamilienstandVerheiratet = value;
					NotifyOfPropertyChange(() => FamilienstandVerheiratet);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Familienstand 'geschieden'
		/// </summary>
		public Nullable<bool> FamilienstandGeschieden
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.FamilienstandGeschieden;
				else
					return default(Nullable<bool>);
			}
			set
			{
				if (Model != null && !Equals(Model.FamilienstandGeschieden, value))
				{
                    lock (Model.Lock)
						Model.FamilienstandGeschieden = value;
					NotifyOfPropertyChange(() => FamilienstandGeschieden);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Familienstand 'verwitwet'
		/// </summary>
		public Nullable<bool> FamilienstandVerwitwet
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.FamilienstandVerwitwet;
				else
					return default(Nullable<bool>);
			}
			set
			{
				if (Model != null && !Equals(Model.FamilienstandVerwitwet, value))
				{
                    lock (Model.Lock)
						Model.FamilienstandVerwitwet = value;
					NotifyOfPropertyChange(() => FamilienstandVerwitwet);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Familienstand 'Gemeinschaft'
		/// </summary>
		public Nullable<bool> FamilienstandGemeinschaft
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.FamilienstandGemeinschaft;
				else
					return default(Nullable<bool>);
			}
			set
			{
				if (Model != null && !Equals(Model.FamilienstandGemeinschaft, value))
				{
                    lock (Model.Lock)
						Model.FamilienstandGemeinschaft = value;
					NotifyOfPropertyChange(() => FamilienstandGemeinschaft);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Familienstand 'Lebenspartnerschaft'
		/// </summary>
		public Nullable<bool> FamilienstandLebenspartnerschaft
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.FamilienstandLebenspartnerschaft;
				else
					return default(Nullable<bool>);
			}
			set
			{
				if (Model != null && !Equals(Model.FamilienstandLebenspartnerschaft, value))
				{
                    lock (Model.Lock)
						Model.FamilienstandLebenspartnerschaft = value;
					NotifyOfPropertyChange(() => FamilienstandLebenspartnerschaft);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Familienstand 'Partner*in verstorben'
		/// </summary>
		public Nullable<bool> FamilienstandLebenspartnerVerstorben
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.FamilienstandLebenspartnerVerstorben;
				else
					return default(Nullable<bool>);
			}
			set
			{
				if (Model != null && !Equals(Model.FamilienstandLebenspartnerVerstorben, value))
				{
                    lock (Model.Lock)
						Model.FamilienstandLebenspartnerVerstorben = value;
					NotifyOfPropertyChange(() => FamilienstandLebenspartnerVerstorben);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Partner vorhanden
		/// </summary>
		public Nullable<bool> PartnerVorhanden
		{
			// Read-only: the value changes only through the model, and this class raises no
			// notification for it.
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.PartnerVorhanden;
				else
					return default(Nullable<bool>);
			}
		}

		/// <summary>
		/// True, wenn Auswahl des Familienstands gültig ist
		/// </summary>
		public Nullable<bool> FamilienstandGueltig
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.FamilienstandGueltig;
				else
					return default(Nullable<bool>);
			}
			set
			{
				// Besides this setter, the PropertyChanged handler revalidates and notifies this
				// property whenever an exclusive marital flag changes.
				if (Model != null && !Equals(Model.FamilienstandGueltig, value))
				{
                    lock (Model.Lock)
						Model.FamilienstandGueltig = value;
					NotifyOfPropertyChange(() => FamilienstandGueltig);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Geschlecht
		/// </summary>
		public Model.Types.Sex Geschlecht
		{
			get
			{
				// Without a model, the enum type's default value is returned.
				if (Model != null)
                    lock (Model.Lock)
						return Model.Geschlecht;
				else
					return default(Model.Types.Sex);
			}
			set
			{
				if (Model != null && !Equals(Model.Geschlecht, value))
				{
                    lock (Model.Lock)
						Model.Geschlecht = value;
					NotifyOfPropertyChange(() => Geschlecht);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Bestätigung, dass keine früheren Vornamen vorhanden sind
		/// </summary>
		public Nullable<bool> KeineFruehereVornamen
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.KeineFruehereVornamen;
				else
					return default(Nullable<bool>);
			}
			set
			{
				if (Model != null && !Equals(Model.KeineFruehereVornamen, value))
				{
                    lock (Model.Lock)
						Model.KeineFruehereVornamen = value;
					NotifyOfPropertyChange(() => KeineFruehereVornamen);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// List of FruehererVornameViewItem instances
		/// </summary>
		public ViewModelItemCollection<FruehererVornameViewItem, Model.Items.FruehererVornameItem, List<Model.Items.FruehererVornameItem>> FruehereVornamen
		{
			// The getter returns null until LoadModelData has run with a model.
			get { return _FruehereVornamen; }
			private set
			{
				// There is no equality check, so every assignment marks the view model changed and
				// notifies, including each one made by LoadModelData.
				_FruehereVornamen = value;
				IsChanged = true;
				NotifyOfPropertyChange(() => FruehereVornamen);
			}
		}

        /// <summary>
        /// Removed items are detached first and added items attached next, so every item the
        /// collection holds points back to the current Model.
        /// </summary>
        private void FruehereVornamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            FruehereVornamen_DetachModel(e.OldItems);
            FruehereVornamen_AttachModel(e.NewItems);
            // Any action other than ItemModified counts as a change. An item modification counts
            // only if the item type's IsModelProperty accepts the changed name.
            if (FruehererVornameViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("FruehereVornamen", e.ModifiedItemPropertyName);
            }
            else
            {
                // Other item properties are dropped, except the three error properties, which are
                // forwarded under the same name on this view model. A null name matches none of
                // them.
                if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
            }
        }

        private void FruehereVornamen_AttachModel(System.Collections.IEnumerable items)
        {
            // The cast requires FruehererVornameViewItem items. Each item's model is parented to
            // this view model's Model.
            if (items != null)
                foreach (var i in items)
                    ((FruehererVornameViewItem)i).ModelItem.ParentModel = Model;
        }

        private void FruehereVornamen_DetachModel(System.Collections.IEnumerable items)
        {
            // Detaching clears the parent link of each removed item's model.
            if (items != null)
                foreach (var i in items)
                    ((FruehererVornameViewItem)i).ModelItem.ParentModel = null;
        }

        /// <summary>
        /// Doktortitel vorhanden
        /// </summary>
        public bool DoktorTitel
		{
			get
			{
				// Without a model, false is returned.
				if (Model != null)
                    lock (Model.Lock)
						return Model.DoktorTitel;
				else
					return default(bool);
			}
			set
			{
				if (Model != null && !Equals(Model.DoktorTitel, value))
				{
                    lock (Model.Lock)
						Model.DoktorTitel = value;
					NotifyOfPropertyChange(() => DoktorTitel);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Berechneter Geburtsdatum-Wert
		/// </summary>
		public String GeburtsDatumPKText
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.GeburtsDatumPKText;
				else
					return default(String);
			}
			set
			{
				// string.Equals compares ordinally and case-sensitively, so "abc" to "ABC"
				// notifies, while null to null does not.
				if (Model != null && !string.Equals(Model.GeburtsDatumPKText, value))
				{
                    lock (Model.Lock)
						Model.GeburtsDatumPKText = value;
					NotifyOfPropertyChange(() => GeburtsDatumPKText);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Personalnummer des Mitarbeiters
		/// </summary>
		public String PersonalNummer
		{
			get
			{
				if (Model != null)
                    lock (Model.Lock)
						return Model.PersonalNummer;
				else
					return default(String);
			}
			set
			{
				// Same ordinal string comparison: only a real text change writes to the model and
				// notifies.
				if (Model != null && !string.Equals(Model.PersonalNummer, value))
				{
                    lock (Model.Lock)
						Model.PersonalNummer = value;
					NotifyOfPropertyChange(() => PersonalNummer);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// List of NationalityViewItem instances
		/// </summary>
		public ViewModelItemCollection<NationalityViewItem, Model.Items.NationalityItem, List<Model.Items.NationalityItem>> Staatsangehoerigkeiten
		{
			get { return _Staatsangehoerigkeiten; }
			private set
			{
				// As with FruehereVornamen, every assignment marks the view model changed and
				// notifies.
				_Staatsangehoerigkeiten = value;
				IsChanged = true;
				NotifyOfPropertyChange(() => Staatsangehoerigkeiten);
			}
		}

        /// <summary>
        /// Same flow as the earlier-first-names handler: detach, attach, then either report a
        /// collection change or forward an error property.
        /// </summary>
        private void Staatsangehoerigkeiten_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            Staatsangehoerigkeiten_DetachModel(e.OldItems);
            Staatsangehoerigkeiten_AttachModel(e.NewItems);
            if (NationalityViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("Staatsangehoerigkeiten", e.ModifiedItemPropertyName);
            }
            else
            {
                if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
            }
        }

        private void Staatsangehoerigkeiten_AttachModel(System.Collections.IEnumerable items)
        {
            // The cast requires NationalityViewItem items. Each added item's model is parented to
            // the current Model.
            if (items != null)
                foreach (var i in items)
                    ((NationalityViewItem)i).ModelItem.ParentModel = Model;
        }

		#endregion
    }
}
