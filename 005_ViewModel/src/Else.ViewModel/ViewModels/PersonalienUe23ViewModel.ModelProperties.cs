/*
 * Binds a personal-data screen to a PersonalienUe23Model. Scalar properties pass reads and writes
 * through to the model under Model.Lock, and five item collections wrap list properties of the
 * model by name. Assigning Model stores it, raises a change notification, marks the screen
 * changed, rebuilds the collections in LoadModelData and then calls OnModelLoaded, so every
 * wrapped property depends on that assignment having happened. Scalar setters write only when the
 * value differs, then notify and set IsChanged. Collection events re-parent item models and pass
 * changes on. Dispose releases the screen's disposable fields and unhooks the birthday handler
 * from the document.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe23ViewModel : ValidatableScreen,
        IPersonalienUe23, IModelContainer, IErgaenzendeAngabenProvider
    {
        /// <summary>
        /// Disposes each helper field that has been created, then unhooks GeburtstagChanged from
        /// the document, and runs the base disposal last. The disposing flag is passed on to the
        /// base class without being checked here, so these steps run on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Every field is null-checked first, so a field that was never created is skipped
            // instead of throwing NullReferenceException.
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

            // This runs only when a model is attached. The callback receives the document object d
            // for this model and removes the GeburtstagChanged handler, so the document stops
            // calling into this view model after disposal. With no model there is nothing to
            // unhook.
            if (Model != null)
                DocumentModel.ApplyToDocument(Model, d =>
                {
                    d.GeburtstagChanged -= GeburtstagChanged;
                });

            // The base disposal comes after all fields of this class have been released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// ForReflection
        /// </summary>
        /// <param name="propertyName">propertyName</param>
        /// <returns>true, if the property is backed by the model</returns>
        public static bool IsModelProperty(string propertyName)
        {
            // A null or empty name skips the switch and falls through to false.
            if (!string.IsNullOrEmpty(propertyName))
            {
                // The match is exact and case-sensitive: "Name" returns true, while "name" or "
                // Name" returns false. Scalar properties, collection names such as
                // FruehereVornamen and read-only values such as PartnerVorhanden, which has only a
                // getter here, are all listed together.
                switch (propertyName)
                {
                    case "AusweisNummerText":
                    case "AusstellendeBehoerde":
                    case "Ausstellungsdatum":
                    case "AnzahlKinder":
                    case "FamilienstandGetrennt":
                    case "FamilienstandLedig":
                    case "FamilienstandVerheiratet":
                    case "FamilienstandGeschieden":
                    case "FamilienstandVerwitwet":
                    case "FamilienstandGemeinschaft":
                    case "FamilienstandLebenspartnerschaft":
                    case "FamilienstandLebenspartnerVerstorben":
                    case "PartnerVorhanden":
                    case "FamilienstandGueltig":
                    case "Geschlecht":
                    case "KeineFruehereVornamen":
                    case "FruehereVornamen":
                    case "DoktorTitel":
                    case "GeburtsDatumPKText":
                    case "PersonalNummer":
                    case "Staatsangehoerigkeiten":
                    case "KeineFrueherenStaatsangehoerigkeiten":
                    case "FruehereStaatsangehoerigkeiten":
                    case "StaatsangehoerigkeitenGueltig":
                    case "Beruf":
                    case "MDBeruf":
                    case "Dienstgrad":
                    case "Arbeitgeber":
                    case "ArbeitgeberLand":
                    case "ArbeitgeberLandText":
                    case "ArbeitgeberTelefon":
                    case "ArbeitgeberEmail":
                    case "NoNationalityEqualsBirthState":
                    case "AtLeastOneNationalityIsNotBirthState":
                    case "AtLeastOneNationalityIsNotGerman":
                    case "LichtbildDaten":
                    case "JahrDesFotos":
                    case "Name":
                    case "KeineFruehereNamen":
                    case "FruehereNamen":
                    case "Rufname":
                    case "WeitereVornamen":
                    case "KeineWeiterenVornamen":
                    case "GeburtsDatum":
                    case "WohnhaftInDDR":
                    case "Geburtsort":
                    case "Geburtskreis":
                    case "Geburtsbundesland":
                    case "Geburtsstaat":
                    case "GeburtsstaatText":
                    case "AlleNamen":
                    case "AlleVornamen":
                    case "AlleVornamenFormatiert":
                    case "GeborenIn":
                    case "GeborenAmUndIn":
                    case "DocumentId":
                        return true;
                }
            }

            // Any name that is not listed ends here with false, for example "HasErrors" or
            // "IsChanged".
            return false;
        }

        /// <summary>
        /// ModelFromViewModel accessor.
        /// </summary>
        /// <seealso cref="IModelContainer.Model"/>
        public PersonalienUe23Model Model
        {
            // The backing field is converted with as. If it holds a model of another type, this
            // property reads as null and every getter below returns its default.
            get { return model as PersonalienUe23Model; }
            set
            {
                // Assigning the same instance again does nothing: it raises no notification, sets
                // no IsChanged and triggers no reload.
                if (model != value)
                {
                    // The order matters. The field is stored first so that LoadModelData and
                    // OnModelLoaded see the new model, and the collections are rebuilt before
                    // OnModelLoaded runs. Assigning null still notifies and marks the screen
                    // changed, but LoadModelData then creates no collections, so the previous
                    // collection objects remain in place.
                    model = value;
                    NotifyOfPropertyChange(() => Model);
                    IsChanged = true;
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }
        /// <summary>
        /// Setting through the interface uses a direct cast, so a model of any other type throws
        /// InvalidCastException, while null passes through and clears the model.
        /// </summary>
        IModel IModelContainer.Model { get { return Model; } set { Model = (PersonalienUe23Model)value; } }

        public IModelContainer ParentViewModel { get; set; }

        public IEnumerable<IModelContainer> SubViewModels
        {
            // Returns a new empty array on each read, so this screen reports no nested containers.
            get { return new IModelContainer[] { }; }
        }

        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Lists the five item collections in a fixed order. Because the getter is an iterator,
        /// each property is read only when enumeration reaches it, so the result reflects the
        /// collections built by the latest LoadModelData call.
        /// </summary>
        public IEnumerable<System.Collections.IList> Collections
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

        /// <summary>
        /// Initializes the ViewModel
        /// </summary>
        private void InitializeViewModel()
        {
        }

        /// <summary>
        /// Loads ViewItemsCollections
        /// </summary>
        private void LoadModelData()
        {
            // Without a model no collections are built, and the existing ones are left untouched.
            if (Model != null)
            {
                // Each collection receives the model and the name of the model property it wraps,
                // so the string must match that property name exactly. Each call builds new
                // collection objects and subscribes this view model's handler to each new one.
                FruehereVornamen = new ViewModelItemCollection<FruehererVornameViewItem, FruehererVornameItem, List<FruehererVornameItem>>(Model, "FruehereVornamen");
                FruehereVornamen.VMICollectionChanged += FruehereVornamen_VMICollectionChanged;


                // Current and former nationalities use the same item types but wrap different
                // model properties.
                Staatsangehoerigkeiten = new ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>>(Model, "Staatsangehoerigkeiten");
                Staatsangehoerigkeiten.VMICollectionChanged += Staatsangehoerigkeiten_VMICollectionChanged;

                FruehereStaatsangehoerigkeiten = new ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>>(Model, "FruehereStaatsangehoerigkeiten");
                FruehereStaatsangehoerigkeiten.VMICollectionChanged += FruehereStaatsangehoerigkeiten_VMICollectionChanged;

                FruehereNamen = new ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>>(Model, "FruehereNamen");
                FruehereNamen.VMICollectionChanged += FruehereNamen_VMICollectionChanged;

                WeitereVornamen = new ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>>(Model, "WeitereVornamen");
                WeitereVornamen.VMICollectionChanged += WeitereVornamen_VMICollectionChanged;
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.AusweisNummerText"/>.
        /// </summary>
        public string AusweisNummerText
        {
            get
            {
                // With no model the getter returns null instead of throwing, so reads made before
                // a model is assigned yield null.
                if (Model == null)
                    return null;
                // Reads take Model.Lock, which is the same lock the setter holds while writing.
                lock (Model.Lock)
                {
                    return Model.AusweisNummerText;
                }
            }
            set
            {
                // This setter pattern is shared by most scalar properties below. object.Equals
                // compares the current and the new value, so an equal value, including null to
                // null, causes no write, no notification and no IsChanged. A null model also skips
                // everything. The comparison reads the model value before the lock is taken, and
                // only the write happens under Model.Lock.
                if (Model != null && !object.Equals(Model.AusweisNummerText, value))
                {
                    lock (Model.Lock)
                    {
                        Model.AusweisNummerText = value;
                    }
                    // The notification is raised after the lock is released and before IsChanged
                    // is set, so listeners of this property still see IsChanged at its previous
                    // value.
                    NotifyOfPropertyChange(nameof(AusweisNummerText));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.AusstellendeBehoerde"/>.
        /// </summary>
        public string AusstellendeBehoerde
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.AusstellendeBehoerde;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.AusstellendeBehoerde, value))
                {
                    lock (Model.Lock)
                    {
                        Model.AusstellendeBehoerde = value;
                    }
                    NotifyOfPropertyChange(nameof(AusstellendeBehoerde));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.Ausstellungsdatum"/>.
        /// </summary>
        public Date? Ausstellungsdatum
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.Ausstellungsdatum;
                }
            }
            set
            {
                // Date? values are compared as boxed values: two nulls are equal and null versus a
                // date is unequal, so clearing a date counts as a change.
                if (Model != null && !object.Equals(Model.Ausstellungsdatum, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Ausstellungsdatum = value;
                    }
                    NotifyOfPropertyChange(nameof(Ausstellungsdatum));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.AnzahlKinder"/>.
        /// </summary>
        public int? AnzahlKinder
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.AnzahlKinder;
                }
            }
            set
            {
                // Any int value, negatives included, or null goes to the model unchanged. Here 0
                // and null compare unequal, so switching between them is a change.
                if (Model != null && !object.Equals(Model.AnzahlKinder, value))
                {
                    lock (Model.Lock)
                    {
                        Model.AnzahlKinder = value;
                    }
                    NotifyOfPropertyChange(nameof(AnzahlKinder));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FamilienstandGetrennt"/>.
        /// </summary>
        public bool? FamilienstandGetrennt
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.FamilienstandGetrennt;
                }
            }
            set
            {
                // The Familienstand flags are three-state. null, false and true are distinct, so
                // setting false where null was stored writes and notifies. Each flag is written on
                // its own, and this setter changes no other flag.
                if (Model != null && !object.Equals(Model.FamilienstandGetrennt, value))
                {
                    lock (Model.Lock)
                    {
                        Model.FamilienstandGetrennt = value;
                    }
                    NotifyOfPropertyChange(nameof(FamilienstandGetrennt));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FamilienstandLedig"/>.
        /// </summary>
        public bool? FamilienstandLedig
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.FamilienstandLedig;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.FamilienstandLedig, value))
                {
                    lock (Model.Lock)
                    {
                        Model.FamilienstandLedig = value;
                    }
                    NotifyOfPropertyChange(nameof(FamilienstandLedig));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FamilienstandVerheiratet"/>.
        /// </summary>
        public bool? FamilienstandVerheiratet
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.FamilienstandVerheiratet;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.FamilienstandVerheiratet, value))
                {
                    lock (Model.Lock)
                    {
                        Model.FamilienstandVerheiratet = value;
                    }
                    NotifyOfPropertyChange(nameof(FamilienstandVerheiratet));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FamilienstandGeschieden"/>.
        /// </summary>
        public bool? FamilienstandGeschieden
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.FamilienstandGeschieden;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.FamilienstandGeschieden, value))
                {
                    lock (Model.Lock)
                    {
                        Model.FamilienstandGeschieden = value;
                    }
                    NotifyOfPropertyChange(nameof(FamilienstandGeschieden));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FamilienstandVerwitwet"/>.
        /// </summary>
        public bool? FamilienstandVerwitwet
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.FamilienstandVerwitwet;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.FamilienstandVerwitwet, value))
                {
                    lock (Model.Lock)
                    {
                        Model.FamilienstandVerwitwet = value;
                    }
                    NotifyOfPropertyChange(nameof(FamilienstandVerwitwet));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FamilienstandGemeinschaft"/>.
        /// </summary>
        public bool? FamilienstandGemeinschaft
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.FamilienstandGemeinschaft;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.FamilienstandGemeinschaft, value))
                {
                    lock (Model.Lock)
                    {
                        Model.FamilienstandGemeinschaft = value;
                    }
                    NotifyOfPropertyChange(nameof(FamilienstandGemeinschaft));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FamilienstandLebenspartnerschaft"/>.
        /// </summary>
        public bool? FamilienstandLebenspartnerschaft
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.FamilienstandLebenspartnerschaft;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.FamilienstandLebenspartnerschaft, value))
                {
                    lock (Model.Lock)
                    {
                        Model.FamilienstandLebenspartnerschaft = value;
                    }
                    NotifyOfPropertyChange(nameof(FamilienstandLebenspartnerschaft));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FamilienstandLebenspartnerVerstorben"/>.
        /// </summary>
        public bool? FamilienstandLebenspartnerVerstorben
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.FamilienstandLebenspartnerVerstorben;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.FamilienstandLebenspartnerVerstorben, value))
                {
                    lock (Model.Lock)
                    {
                        Model.FamilienstandLebenspartnerVerstorben = value;
                    }
                    NotifyOfPropertyChange(nameof(FamilienstandLebenspartnerVerstorben));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.PartnerVorhanden"/>.
        /// </summary>
        public bool? PartnerVorhanden
        {
            // There is no setter, so this value can only be read through this view model, always
            // under the model lock.
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.PartnerVorhanden;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FamilienstandGueltig"/>.
        /// </summary>
        public bool? FamilienstandGueltig
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.FamilienstandGueltig;
                }
            }
            set
            {
                // This setter writes only this value and leaves the individual Familienstand flags
                // unchanged.
                if (Model != null && !object.Equals(Model.FamilienstandGueltig, value))
                {
                    lock (Model.Lock)
                    {
                        Model.FamilienstandGueltig = value;
                    }
                    NotifyOfPropertyChange(nameof(FamilienstandGueltig));
                    IsChanged = true;
                }
            }

        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.Geschlecht"/>.
        /// </summary>
        public Sex Geschlecht
        {
            get
            {
                // With no model the default value of Sex is returned, not null, so callers cannot
                // tell a missing model from a stored default.
                if (Model == null)
                    return default(Sex);
                lock (Model.Lock)
                {
                    return Model.Geschlecht;
                }
            }
            set
            {
                // object.Equals boxes both values here, and equal values skip the write.
                if (Model != null && !object.Equals(Model.Geschlecht, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geschlecht = value;
                    }
                    NotifyOfPropertyChange(nameof(Geschlecht));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.KeineFruehereVornamen"/>.
        /// </summary>
        public bool? KeineFruehereVornamen
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.KeineFruehereVornamen;
                }
            }
            set
            {
                // This flag and the FruehereVornamen collection are set independently: the setter
                // neither clears nor checks the collection.
                if (Model != null && !object.Equals(Model.KeineFruehereVornamen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.KeineFruehereVornamen = value;
                    }
                    NotifyOfPropertyChange(nameof(KeineFruehereVornamen));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.FruehereVornamen"/>.
        /// </summary>
        public ViewModelItemCollection<FruehererVornameViewItem, FruehererVornameItem, List<FruehererVornameItem>> FruehereVornamen
        {
            get { return _FruehereVornamen; }
            // Unlike the scalar setters, this setter has no equality check and sets IsChanged
            // before notifying. It is called from LoadModelData on each model load, so every such
            // call marks the screen changed.
            private set
            {
                _FruehereVornamen = value;
                IsChanged = true;
                NotifyOfPropertyChange(nameof(FruehereVornamen));
            }
        }
        /// <summary>
        /// Called, if the VMI collection <see cref="FruehereVornamen"/> has been changed.
        /// </summary>
        private void FruehereVornamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            // Old items are detached before new ones are attached, so when an item is replaced,
            // the removed item's model loses its parent and the new item's model gets this Model.
            // Either list may be null and is then skipped.
            FruehereVornamen_DetachModel(e.OldItems);
            FruehereVornamen_AttachModel(e.NewItems);

            // A structural change, meaning any Action other than ItemModified, always marks the
            // screen changed. For ItemModified, only a property that the item type reports as
            // model-backed does so: an edit of such a property calls OnCollectionChanged with that
            // property name, while a change of HasErrors goes on to the next branch instead.
            if (FruehererVornameViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
                e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged(nameof(FruehereVornamen), e.ModifiedItemPropertyName);
            }
            else if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
                "AllErrors".Equals(e.ModifiedItemPropertyName) ||
                "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
            {
                // The three error properties are passed on under the same name on this view model
                // without setting IsChanged. Any other property change that is not model-backed is
                // ignored.
                NotifyOfPropertyChange(e.ModifiedItemPropertyName);
            }
        }
        /// <summary>
        /// Called to attach the items (if any) of the <see cref="ViewModelItemCollection{VIT, MIT, L}"/>
        /// the <see cref="FruehereVornamen"/> to the <see cref="Model"/>.
        /// </summary>
        private void FruehereVornamen_AttachModel(IEnumerable items)
        {
            // Each item's model is given the current Model as its parent. The cast in the foreach
            // means an element that is not a FruehererVornameViewItem throws InvalidCastException.
            if (items != null)
            {
                foreach (FruehererVornameViewItem item in items)
                    item.ModelItem.ParentModel = this.Model;
            }
        }
        /// <summary>
        /// Called to detach the items (if any) of the <see cref="ViewModelItemCollection{VIT, MIT, L}"/>
        /// the <see cref="FruehereVornamen"/> from the <see cref="Model"/>.
        /// </summary>
        private void FruehereVornamen_DetachModel(IEnumerable items)
        {
            // Clears the parent of each removed item's model. A null input is valid and does
            // nothing.
            if (items != null)
                foreach (FruehererVornameViewItem item in items)
                    item.ModelItem.ParentModel = null;
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.DoktorTitel"/>.
        /// </summary>
        public bool DoktorTitel
        {
            get
            {
                // With no model false is returned, the same value a stored false would give.
                if (Model == null)
                    return false;
                lock (Model.Lock)
                {
                    return Model.DoktorTitel;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.DoktorTitel, value))
                {
                    lock (Model.Lock)
                    {
                        Model.DoktorTitel = value;
                    }
                    NotifyOfPropertyChange(nameof(DoktorTitel));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Represents the IPersonalienUe23.<see cref="Persistent.PersonalienUe23Model.GeburtsDatumPKText"/>.
        /// </summary>
        public string GeburtsDatumPKText
        {
            get
            {
                if (Model == null)
                    return null;
                lock (Model.Lock)
                {
                    return Model.GeburtsDatumPKText;
                }
            }
            set
            {
                // This property compares with string.Equals, which is ordinal and case-sensitive:
                // "ab" and "AB" count as different, and null equals only null.
                if (Model != null && !string.Equals(Model.GeburtsDatumPKText, value))
                {
                    lock (Model.Lock)
                    {
                        // The text is stored exactly as given, with no trimming or parsing in this
                        // setter.
                        Model.GeburtsDatumPKText = value;
                    }
                    // As in the other scalar setters, the notification comes before IsChanged is
                    // set.
                    NotifyOfPropertyChange(nameof(GeburtsDatumPKText));
                    IsChanged = true;
                }
            }
        }
    }
}
