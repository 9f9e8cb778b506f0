/*
 * Exposes a partner's personal data, held in a shared Model object, as bindable view-model
 * properties. Each scalar property reads and writes the matching Model member while holding
 * Model.Lock. Getters return null, or false for plain bool, when no model is loaded. Setters drop
 * the assignment when there is no model or the value is equal to the current one; otherwise they
 * write, raise a change notification and set IsChanged. The two item lists of former names and
 * further first names are kept in step by collection-changed handlers that link each item's model
 * to Model through ParentModel, forward validation notifications, and mark the view model dirty
 * only for changes that matter to the model.
 */
using System.Collections;
using System.Collections.Generic;
using Else.Base;
using Else.Base.MasterData;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner
    {
        #region Personalienlebenspartner-Felder

        #region Personalienb

        #region MDBeruf

        /// <summary>
        /// MDValue.Equals, rather than reference equality, decides whether an assigned master-data
        /// value counts as a change, so only a value it treats as different is written and marks
        /// the view model dirty.
        /// </summary>
        public MDLocalizedText MDBeruf
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.MDBeruf;
                }
            }
            set
            {
                // With no model the assignment is silently dropped: nothing is written, no
                // notification is raised and IsChanged keeps whatever value it had.
                if (Model == null || MDValue.Equals(Model.MDBeruf, value)) return;

                // The lock covers only the write. The notification and IsChanged follow outside
                // it, so handlers that read the property back take the lock again instead of
                // running while it is held.
                lock (Model.Lock)
                {
                    Model.MDBeruf = value;
                }
                // When this notification fires, IsChanged has not yet been set, so a listener
                // checking IsChanged inside its handler still sees the old flag.
                NotifyOfPropertyChange("MDBeruf");
                IsChanged = true;
            }
        }

        #endregion

        #region Dienstgrad

        public string Dienstgrad
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.Dienstgrad;
                }
            }
            set
            {
                // The static string.Equals compares ordinally and case-sensitively, and treats
                // null and "" as different. For example, with Dienstgrad null, assigning "" writes
                // "", notifies and sets IsChanged; assigning a value that differs only in letter
                // case also counts as a change.
                if (Model == null || string.Equals(Model.Dienstgrad, value)) return;

                lock (Model.Lock)
                {
                    Model.Dienstgrad = value;
                }
                NotifyOfPropertyChange("Dienstgrad");
                IsChanged = true;
            }
        }

        #endregion
        

        #region ArbeitgeberName
        public string Arbeitgeber
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.Arbeitgeber;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.Arbeitgeber, value)) return;

                lock (Model.Lock)
                {
                    Model.Arbeitgeber = value;
                }
                NotifyOfPropertyChange("Arbeitgeber");
                IsChanged = true;
            }
        }
        #endregion

        #region ArbeitgeberLand
        /// <summary>
        /// This master-data value and ArbeitgeberLandText are stored separately; setting one
        /// neither clears nor updates the other in these accessors.
        /// </summary>
        public MDState ArbeitgeberLand
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.ArbeitgeberLand;
                }
            }
            set
            {
                if (Model == null || MDValue.Equals(Model.ArbeitgeberLand, value)) return;

                lock (Model.Lock)
                {
                    Model.ArbeitgeberLand = value;
                }
                NotifyOfPropertyChange("ArbeitgeberLand");
                IsChanged = true;
            }
        }
        #endregion

        #region ArbeitgeberLandText
        /// <summary>
        /// Free-text counterpart to ArbeitgeberLand. Like every other string property here, it is
        /// passed to the model unchanged, with no trimming or format check.
        /// </summary>
        public string ArbeitgeberLandText
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.ArbeitgeberLandText;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.ArbeitgeberLandText, value)) return;

                lock (Model.Lock)
                {
                    Model.ArbeitgeberLandText = value;
                }
                NotifyOfPropertyChange("ArbeitgeberLandText");
                IsChanged = true;
            }
        }
        #endregion

        #region ArbeitgeberTelefon
        /// <summary>
        /// No format check is made on the phone number; whatever string the view supplies is
        /// written as is.
        /// </summary>
        public string ArbeitgeberTelefon
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.ArbeitgeberTelefon;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.ArbeitgeberTelefon, value)) return;

                lock (Model.Lock)
                {
                    Model.ArbeitgeberTelefon = value;
                }
                NotifyOfPropertyChange("ArbeitgeberTelefon");
                IsChanged = true;
            }
        }
        #endregion

        #region ArbeitgeberEmail
        /// <summary>
        /// The e-mail string is likewise not validated here; any validation has to happen outside
        /// these accessors.
        /// </summary>
        public string ArbeitgeberEmail
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.ArbeitgeberEmail;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.ArbeitgeberEmail, value)) return;

                lock (Model.Lock)
                {
                    Model.ArbeitgeberEmail = value;
                }
                NotifyOfPropertyChange("ArbeitgeberEmail");
                IsChanged = true;
            }
        }
        #endregion

        #region NoNationalityEqualsBirthState
        /// <summary>
        /// Read-only mirror of a model value. None of the setters in this class raises a
        /// notification under this name, so a bound view learns of a new value only if something
        /// else notifies it.
        /// </summary>
        public bool NoNationalityEqualsBirthState
        {
            get
            {
                // The property type is non-nullable bool, so a missing model is reported as false
                // rather than as an unknown state.
                if (Model == null) return false;

                lock (Model.Lock)
                {
                    return Model.NoNationalityEqualsBirthState;
                }
            }
        }

        #endregion

        #region AtLeastOneNationalityIsNotBirthState
        /// <summary>
        /// Read-only like NoNationalityEqualsBirthState; it also falls back to false without a
        /// model, and no setter here notifies under this name.
        /// </summary>
        public bool AtLeastOneNationalityIsNotBirthState
        {
            get
            {
                if (Model == null) return false;

                lock (Model.Lock)
                {
                    return Model.AtLeastOneNationalityIsNotBirthState;
                }
            }
        }

        #endregion

        #region AtLeastOneNationalityIsNotGerman
        /// <summary>
        /// Same read-only pattern. These three accessors hold no logic of their own: the value is
        /// whatever the model reports under its lock.
        /// </summary>
        public bool AtLeastOneNationalityIsNotGerman
        {
            get
            {
                if (Model == null) return false;

                lock (Model.Lock)
                {
                    return Model.AtLeastOneNationalityIsNotGerman;
                }
            }
        }

        #endregion

        #region LichtbildDaten

        /// <summary>
        /// The static object.Equals returns true for the same reference or both null, and otherwise
        /// calls the stored instance's Equals. A fresh ImageData therefore counts as a change
        /// unless that type's Equals treats the two as equal.
        /// </summary>
        public Base.ImageSelectHandler.ImageData LichtbildDaten
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.LichtbildDaten;
                }
            }
            set
            {
                if (Model == null || Equals(Model.LichtbildDaten, value)) return;
                lock (Model.Lock)
                {
                    Model.LichtbildDaten = value;
                }
                NotifyOfPropertyChange("LichtbildDaten");
                IsChanged = true;
            }
        }

        #endregion
        #region JahrDesFotos
        /// <summary>
        /// The nullable int is boxed for object.Equals: null equals null and equal years compare
        /// equal, so reassigning the same year causes no notification. No range check is made; any
        /// int or null reaches the model.
        /// </summary>
        public int? JahrDesFotos
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.JahrDesFotos;
                }
            }
            set
            {
                if (Model == null || Equals(Model.JahrDesFotos, value)) return;

                lock (Model.Lock)
                {
                    Model.JahrDesFotos = value;
                }
                NotifyOfPropertyChange("JahrDesFotos");
                IsChanged = true;
            }
        }
        #endregion

        #endregion

        #region Personaliencbpmbp

        #region Name

        public string Name
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.Name;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.Name, value)) return;

                lock (Model.Lock)
                {
                    Model.Name = value;
                }
                NotifyOfPropertyChange("Name");
                IsChanged = true;
            }
        }

        #region KeineFruehereNamen

        /// <summary>
        /// Tri-state answer: null (not answered) and false are different values. Changing null to
        /// false writes, notifies and sets IsChanged.
        /// </summary>
        public bool? KeineFruehereNamen
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.KeineFruehereNamen;
                }
            }
            set
            {
                if (Model == null || Equals(Model.KeineFruehereNamen, value)) return;

                lock (Model.Lock)
                {
                    Model.KeineFruehereNamen = value;
                }
                NotifyOfPropertyChange("KeineFruehereNamen");
                IsChanged = true;
            }
        }

        #endregion

        /// <summary>
        /// Backed by the field _FruehereNamen, which is read without the model lock and is not
        /// taken from Model. The private setter sets IsChanged before notifying, the reverse of the
        /// scalar properties, and marks the view model dirty even when the same instance is
        /// assigned again.
        /// </summary>
        public ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>> FruehereNamen
        {
            get => _FruehereNamen;
            private set
            {
                _FruehereNamen = value;
                IsChanged = true;
                NotifyOfPropertyChange("FruehereNamen");
            }
        }

        /// <summary>
        /// Removed items are detached before added items are attached. An item that appears in both
        /// OldItems and NewItems of one event therefore ends up linked to Model and not left with a
        /// null parent.
        /// </summary>
        private void FruehereNamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            FruehereNamen_DetachModel(e.OldItems);
            FruehereNamen_AttachModel(e.NewItems);

            // Only an ItemModified event for a property that is not a model property is
            // short-circuited, so view-only item changes never mark the partner data as changed.
            // Every other action, and any modification of a model property, falls through to the
            // dirty flag and the collection notification.
            if (!FruehererNameViewItem.IsModelProperty(e.ModifiedItemPropertyName) &&
                e.Action == NotifyVMICollectionChangedAction.ItemModified)
            {
                // The three validation properties are re-raised on this view model under the same
                // name, so an aggregated error display follows the items. For example, an
                // ItemModified event for "HasErrors" raises "HasErrors" here and leaves IsChanged
                // untouched.
                if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
                return;
            }

            IsChanged = true;
            // Passes the collection name together with the modified item property, so listeners
            // can tell which list and which field changed.
            OnCollectionChanged("FruehereNamen", e.ModifiedItemPropertyName);
        }

        /// <summary>
        /// Each element is cast to FruehererNameViewItem by the foreach, so any other element type
        /// throws InvalidCastException. Items are linked to whatever Model is current when the
        /// event arrives; if Model is null at that moment, they get a null parent.
        /// </summary>
        private void FruehereNamen_AttachModel(IEnumerable items)
        {
            if (items == null) return;

            foreach (FruehererNameViewItem item in items)
            {
                item.ModelItem.ParentModel = Model;
            }
        }

        /// <summary>
        /// A null list, for an event that carries no removed items, is tolerated. Unlinking sets
        /// the parent to null, so a removed item no longer points at this partner's model.
        /// </summary>
        private void FruehereNamen_DetachModel(IEnumerable items)
        {
            if (items == null) return;

            foreach (FruehererNameViewItem item in items)
            {
                item.ModelItem.ParentModel = null;
            }
        }

        #endregion

        #region Rufname

        public string Rufname
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.Rufname;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.Rufname, value)) return;

                lock (Model.Lock)
                {
                    Model.Rufname = value;
                }
                NotifyOfPropertyChange("Rufname");
                IsChanged = true;
            }
        }

        #endregion

        /// <summary>
        /// Works exactly like FruehereNamen for the list of further first names: backed by
        /// _WeitereVornamen, and replacing it always sets IsChanged before notifying.
        /// </summary>
        public ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> WeitereVornamen
        {
            get => _WeitereVornamen;
            private set
            {
                _WeitereVornamen = value;
                IsChanged = true;
                NotifyOfPropertyChange("WeitereVornamen");
            }
        }

        /// <summary>
        /// Same flow as the former-names handler. Detach runs before attach, only non-model
        /// ItemModified events are short-circuited, and the three validation properties are
        /// forwarded.
        /// </summary>
        private void WeitereVornamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            WeitereVornamen_DetachModel(e.OldItems);
            WeitereVornamen_AttachModel(e.NewItems);

            if (!VornameViewItem.IsModelProperty(e.ModifiedItemPropertyName) &&
                e.Action == NotifyVMICollectionChangedAction.ItemModified)
            {
                if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }

                return;
            }

            IsChanged = true;
            OnCollectionChanged("WeitereVornamen", e.ModifiedItemPropertyName);
        }

        /// <summary>
        /// The foreach casts each element to VornameViewItem and sets its ParentModel to the Model
        /// current when the event arrives.
        /// </summary>
        private void WeitereVornamen_AttachModel(IEnumerable items)
        {
            if (items == null) return;

            foreach (VornameViewItem item in items)
            {
                item.ModelItem.ParentModel = Model;
            }
        }

        /// <summary>
        /// A null removed-items list is ignored; each removed item's ParentModel is cleared.
        /// </summary>
        private void WeitereVornamen_DetachModel(IEnumerable items)
        {
            if (items == null) return;

            foreach (VornameViewItem item in items)
            {
                item.ModelItem.ParentModel = null;
            }
        }

        #region KeineWeiterenVornamen

        /// <summary>
        /// Independent of the WeitereVornamen list: setting this to true neither clears nor checks
        /// the list in this code.
        /// </summary>
        public bool? KeineWeiterenVornamen
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.KeineWeiterenVornamen;
                }
            }
            set
            {
                if (Model == null || Equals(Model.KeineWeiterenVornamen, value)) return;

                lock (Model.Lock)
                {
                    Model.KeineWeiterenVornamen = value;
                }
                NotifyOfPropertyChange("KeineWeiterenVornamen");
                IsChanged = true;
            }
        }

        #endregion

        #region GeburtsDatum

        /// <summary>
        /// The nullable Date is compared with object.Equals after boxing, so whether an assigned
        /// date counts as a change depends on the Equals of Else.Base.Types.Date.
        /// </summary>
        public Else.Base.Types.Date? GeburtsDatum
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.GeburtsDatum;
                }
            }
            set
            {
                if (Model == null || Equals(Model.GeburtsDatum, value)) return;

                lock (Model.Lock)
                {
                    Model.GeburtsDatum = value;
                }
                NotifyOfPropertyChange("GeburtsDatum");
                IsChanged = true;
            }
        }

        #endregion
        #region WohnhaftInDDR

        /// <summary>
        /// Tri-state, like the other bool? answers: null, false and true are three different stored
        /// states.
        /// </summary>
        public bool? WohnhaftInDDR
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.WohnhaftInDDR;
                }
            }
            set
            {
                if (Model == null || Equals(Model.WohnhaftInDDR, value)) return;

                lock (Model.Lock)
                {
                    Model.WohnhaftInDDR = value;
                }
                NotifyOfPropertyChange("WohnhaftInDDR");
                IsChanged = true;
            }
        }

        #endregion

        #region Geburtsort

        public string Geburtsort
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.Geburtsort;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.Geburtsort, value)) return;

                lock (Model.Lock)
                {
                    Model.Geburtsort = value;
                }
                NotifyOfPropertyChange("Geburtsort");
                IsChanged = true;
            }
        }

        #endregion

        #region Geburtskreis

        public string Geburtskreis
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.Geburtskreis;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.Geburtskreis, value)) return;

                lock (Model.Lock)
                {
                    Model.Geburtskreis = value;
                }
                NotifyOfPropertyChange("Geburtskreis");
                IsChanged = true;
            }
        }

        #endregion

        #region Geburtsbundesland

        /// <summary>
        /// Master-data value compared with MDValue.Equals, so assigning a value it treats as equal
        /// is not a change.
        /// </summary>
        public MDLocalizedText Geburtsbundesland
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.Geburtsbundesland;
                }
            }
            set
            {
                if (Model == null || MDValue.Equals(Model.Geburtsbundesland, value)) return;

                lock (Model.Lock)
                {
                    Model.Geburtsbundesland = value;
                }
                NotifyOfPropertyChange("Geburtsbundesland");
                IsChanged = true;
            }
        }

        #endregion
        #region Geburtsstaat
        /// <summary>
        /// Structured birth state; GeburtsstaatText is stored separately, and neither setter
        /// updates the other.
        /// </summary>
        public MDState Geburtsstaat
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.Geburtsstaat;
                }
            }
            set
            {
                if (Model == null || MDValue.Equals(Model.Geburtsstaat, value)) return;

                lock (Model.Lock)
                {
                    Model.Geburtsstaat = value;
                }
                NotifyOfPropertyChange("Geburtsstaat");
                IsChanged = true;
            }
        }
        #endregion

        #region GeburtsstaatText

        /// <summary>
        /// Ordinal string comparison applies as for every string here; null and "" count as
        /// different values.
        /// </summary>
        public string GeburtsstaatText
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.GeburtsstaatText;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.GeburtsstaatText, value)) return;

                lock (Model.Lock)
                {
                    Model.GeburtsstaatText = value;
                }
                NotifyOfPropertyChange("GeburtsstaatText");
                IsChanged = true;
            }
        }

        #endregion

        #region AlleNamen

        /// <summary>
        /// Plain read-write pass-through to the model. Setting Name or changing WeitereVornamen
        /// raises only their own notifications in this class, never "AlleNamen".
        /// </summary>
        public string AlleNamen
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.AlleNamen;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.AlleNamen, value)) return;

                lock (Model.Lock)
                {
                    Model.AlleNamen = value;
                }
                NotifyOfPropertyChange("AlleNamen");
                IsChanged = true;
            }
        }

        #endregion

        #region AlleVornamen

        /// <summary>
        /// Also read-write; a value assigned here goes straight to the model and is not rebuilt
        /// from the name list by these accessors.
        /// </summary>
        public string AlleVornamen
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.AlleVornamen;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.AlleVornamen, value)) return;

                lock (Model.Lock)
                {
                    Model.AlleVornamen = value;
                }
                NotifyOfPropertyChange("AlleVornamen");
                IsChanged = true;
            }
        }

        #endregion

        #region AlleVornamenFormatiert

        /// <summary>
        /// Same pass-through pattern; any formatting belongs to whoever computes or supplies the
        /// string, not to these accessors.
        /// </summary>
        public string AlleVornamenFormatiert
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.AlleVornamenFormatiert;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.AlleVornamenFormatiert, value)) return;

                lock (Model.Lock)
                {
                    Model.AlleVornamenFormatiert = value;
                }
                NotifyOfPropertyChange("AlleVornamenFormatiert");
                IsChanged = true;
            }
        }

        #endregion

        #region GeborenIn

        /// <summary>
        /// Setting Geburtsort or Geburtsstaat does not raise a notification under this name; it
        /// changes only when assigned itself.
        /// </summary>
        public string GeborenIn
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.GeborenIn;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.GeborenIn, value)) return;

                lock (Model.Lock)
                {
                    Model.GeborenIn = value;
                }
                NotifyOfPropertyChange("GeborenIn");
                IsChanged = true;
            }
        }

        #endregion

        #region GeborenAmUndIn

        /// <summary>
        /// Not linked to GeburtsDatum or GeborenIn in these accessors; each is written and notified
        /// on its own.
        /// </summary>
        public string GeborenAmUndIn
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.GeborenAmUndIn;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.GeborenAmUndIn, value)) return;

                lock (Model.Lock)
                {
                    Model.GeborenAmUndIn = value;
                }
                NotifyOfPropertyChange("GeborenAmUndIn");
                IsChanged = true;
            }
        }

        #endregion

        #region DocumentId

        /// <summary>
        /// Treated like any other editable field: assigning a new identifier marks the view model
        /// as changed.
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (Model == null) return null;

                lock (Model.Lock)
                {
                    return Model.DocumentId;
                }
            }
            set
            {
                if (Model == null || string.Equals(Model.DocumentId, value)) return;

                lock (Model.Lock)
                {
                    Model.DocumentId = value;
                }
                NotifyOfPropertyChange("DocumentId");
                IsChanged = true;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
