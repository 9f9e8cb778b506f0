/*
 * Wraps a PersonalienLebenspartnerModel for binding. Each scalar property reads and writes through
 * to the model while holding the model's Lock. A property raises a change notification and sets
 * IsChanged only when the new value differs from the stored one. Assigning Model rebuilds five
 * item collections over the model and subscribes to their change events. Their handlers re-parent
 * added and removed model items, then either mark the view model changed and forward the event
 * through OnCollectionChanged, or relay only error-related property names. Without a model,
 * getters return null, false or default and setters do nothing.
 */
using Caliburn.Micro;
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

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner
    {
        #region Model

        /// <summary>
        /// Assigning a new instance runs a fixed sequence: store it, notify, set IsChanged, rebuild
        /// the collections, then call OnModelLoaded. LoadModelData reads this.Model, so it must run
        /// after the field is stored. OnModelLoaded runs last, so it already sees the new
        /// collections. Assigning null skips the rebuild, because LoadModelData returns without
        /// doing anything when there is no model.
        /// </summary>
        public PersonalienLebenspartnerModel Model
        {
            get
            {
                return this.model;
            }
            set
            {
                // Only a model that is not equal to the current one triggers the reload.
                // Reassigning the same instance leaves the collections, the notifications and
                // IsChanged untouched.
                if (this.model != value)
                {
                    this.model = value;
                    NotifyOfPropertyChange(() => Model);

                    // Set even on the first assignment of a model. A freshly loaded view model
                    // therefore reports itself as changed.
                    IsChanged = true;

                    this.LoadModelData();
                    OnModelLoaded();
                }
            }
        }
        /// <summary>
        /// Explicit interface form of Model. The setter casts, so an IModel of any other type
        /// throws InvalidCastException. Null passes the cast and reaches the typed setter.
        /// </summary>
        IModel IModelContainer.Model
        {
            get
            {
                return this.Model;
            }

            set
            {
                this.Model = (PersonalienLebenspartnerModel)value;
            }
        }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Allocates a new empty array on every read. This container reports no child containers.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                return new IModelContainer[0];
            }
        }
        #endregion
        public int CollectionModifiedCount
        {
            get;set;
        }
        /// <summary>
        /// An iterator: each enumeration reads the five collection properties at that moment. After
        /// Model is replaced, it yields the newly built collections, always in this order.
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



        #region OverallStruktur
        void InitializeViewModel()
        {

        }
        #endregion
        #region ModelData
        /// <summary>
        /// For each list, builds a ViewModelItemCollection from the model and a name string, then
        /// subscribes the matching handler. Each name is the same literal that the handler later
        /// passes to OnCollectionChanged, so rename the two together. Every assignment goes through
        /// a private setter that sets IsChanged and raises a notification. The notification for a
        /// collection is therefore raised before its handler is subscribed. When Model is null,
        /// none of the collections are rebuilt.
        /// </summary>
        void LoadModelData()
        {
            if (this.Model != null)
            {
                this.FruehereVornamen = new ViewModelItemCollection<FruehererVornameViewItem, FruehererVornameItem, List<FruehererVornameItem>>(this.Model, "FruehereVornamen");
                this.FruehereVornamen.VMICollectionChanged += new VMICollectionChangedEventHandler(FruehereVornamen_VMICollectionChanged);
                this.Staatsangehoerigkeiten = new ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>>(this.Model, "Staatsangehoerigkeiten");
                this.Staatsangehoerigkeiten.VMICollectionChanged += new VMICollectionChangedEventHandler(Staatsangehoerigkeiten_VMICollectionChanged);
                this.FruehereStaatsangehoerigkeiten = new ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>>(this.Model, "FruehereStaatsangehoerigkeiten");
                this.FruehereStaatsangehoerigkeiten.VMICollectionChanged += new VMICollectionChangedEventHandler(FruehereStaatsangehoerigkeiten_VMICollectionChanged);
                this.FruehereNamen = new ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>>(this.Model, "FruehereNamen");
                this.FruehereNamen.VMICollectionChanged += new VMICollectionChangedEventHandler(FruehereNamen_VMICollectionChanged);
                this.WeitereVornamen = new ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>>(this.Model, "WeitereVornamen");
                this.WeitereVornamen.VMICollectionChanged += new VMICollectionChangedEventHandler(WeitereVornamen_VMICollectionChanged);
            }
        }
        #endregion






        /// <summary>
        /// This property shows the pattern shared by the scalar properties. The getter reads under
        /// Model.Lock and returns null when there is no model. The setter compares with
        /// Object.Equals: two nulls are equal, while null and false are not. It writes under the
        /// lock, then notifies and sets IsChanged outside it. Example: stored null, new value
        /// false, so the values differ, the value is written and IsChanged becomes true. Setting
        /// false again does nothing.
        /// </summary>
        public bool? Entfaellt
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.Entfaellt;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.Entfaellt, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.Entfaellt = value;
                    }
                    NotifyOfPropertyChange(() => Entfaellt);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// String setters compare with String.Equals, which is ordinal and case-sensitive. Changing
        /// "ab" to "AB" counts as a change, and so does replacing null with an empty string.
        /// </summary>
        public string AusweisNummerText
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.AusweisNummerText;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !String.Equals(this.Model.AusweisNummerText, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.AusweisNummerText = value;
                    }
                    NotifyOfPropertyChange(() => AusweisNummerText);
                    IsChanged = true;
                }
            }
        }




        /// <summary>
        /// Same pass-through rules as AusweisNummerText: ordinal comparison, and null when there is
        /// no model.
        /// </summary>
        public string AusstellendeBehoerde
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.AusstellendeBehoerde;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !String.Equals(this.Model.AusstellendeBehoerde, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.AusstellendeBehoerde = value;
                    }
                    NotifyOfPropertyChange(() => AusstellendeBehoerde);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// The comparison goes through Object.Equals, so equality is whatever Date's Equals
        /// defines. A nullable with no value on both sides counts as equal and is not rewritten.
        /// </summary>
        public Date? Ausstellungsdatum
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.Ausstellungsdatum;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.Ausstellungsdatum, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.Ausstellungsdatum = value;
                    }
                    NotifyOfPropertyChange(() => Ausstellungsdatum);
                    IsChanged = true;
                }
            }
        }






        /// <summary>
        /// Each marital-status flag is a separate nullable bool on the model. A setter writes only
        /// its own flag and notifies only its own name, so this class never clears the other flags
        /// and several can be true at once.
        /// </summary>
        public Boolean? FamilienstandGetrennt
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.FamilienstandGetrennt;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.FamilienstandGetrennt, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.FamilienstandGetrennt = value;
                    }
                    NotifyOfPropertyChange(() => FamilienstandGetrennt);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// Independent of the other Familienstand flags; same read and write rules as
        /// FamilienstandGetrennt.
        /// </summary>
        public Boolean? FamilienstandLedig
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.FamilienstandLedig;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.FamilienstandLedig, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.FamilienstandLedig = value;
                    }
                    NotifyOfPropertyChange(() => FamilienstandLedig);
                    IsChanged = true;
                }
            }
        }



        /// <summary>
        /// Independent flag; same pass-through pattern, and null when no model is loaded.
        /// </summary>
        public Boolean? FamilienstandVerheiratet
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.FamilienstandVerheiratet;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.FamilienstandVerheiratet, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.FamilienstandVerheiratet = value;
                    }
                    NotifyOfPropertyChange(() => FamilienstandVerheiratet);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// Independent flag; same pass-through pattern.
        /// </summary>
        public Boolean? FamilienstandGeschieden
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.FamilienstandGeschieden;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.FamilienstandGeschieden, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.FamilienstandGeschieden = value;
                    }
                    NotifyOfPropertyChange(() => FamilienstandGeschieden);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// Independent flag; same pass-through pattern.
        /// </summary>
        public Boolean? FamilienstandVerwitwet
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.FamilienstandVerwitwet;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.FamilienstandVerwitwet, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.FamilienstandVerwitwet = value;
                    }
                    NotifyOfPropertyChange(() => FamilienstandVerwitwet);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// Independent flag; same pass-through pattern.
        /// </summary>
        public Boolean? FamilienstandGemeinschaft
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.FamilienstandGemeinschaft;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.FamilienstandGemeinschaft, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.FamilienstandGemeinschaft = value;
                    }
                    NotifyOfPropertyChange(() => FamilienstandGemeinschaft);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// Independent flag; same pass-through pattern.
        /// </summary>
        public Boolean? FamilienstandLebenspartnerschaft
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.FamilienstandLebenspartnerschaft;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.FamilienstandLebenspartnerschaft, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.FamilienstandLebenspartnerschaft = value;
                    }
                    NotifyOfPropertyChange(() => FamilienstandLebenspartnerschaft);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// Independent flag; same pass-through pattern.
        /// </summary>
        public Boolean? FamilienstandLebenspartnerVerstorben
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.FamilienstandLebenspartnerVerstorben;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.FamilienstandLebenspartnerVerstorben, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.FamilienstandLebenspartnerVerstorben = value;
                    }
                    NotifyOfPropertyChange(() => FamilienstandLebenspartnerVerstorben);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Read-only: the value comes only from the model. None of the setters here raises a
        /// notification under this name, so bindings refresh it only when something else raises
        /// PartnerVorhanden.
        /// </summary>
        public Boolean? PartnerVorhanden
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.PartnerVorhanden;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Writable here like the flags. Setting any Familienstand flag does not update it in this
        /// class.
        /// </summary>
        public Boolean? FamilienstandGueltig
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.FamilienstandGueltig;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.FamilienstandGueltig, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.FamilienstandGueltig = value;
                    }
                    NotifyOfPropertyChange(() => FamilienstandGueltig);
                    IsChanged = true;
                }
            }
        }







        /// <summary>
        /// Sex is not nullable here. Without a model the getter returns default(Sex), the zero
        /// value, so bound controls cannot tell "no model" apart from that value. Both sides are
        /// boxed for Object.Equals.
        /// </summary>
        public Sex Geschlecht
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.Geschlecht;
                    }
                }
                else
                {
                    return default(Sex);
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.Geschlecht, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.Geschlecht = value;
                    }
                    NotifyOfPropertyChange(() => Geschlecht);
                    IsChanged = true;
                }
            }
        }




        /// <summary>
        /// Not linked to the FruehereVornamen collection here. Setting it to true leaves existing
        /// entries in place, and adding entries does not reset it.
        /// </summary>
        public Boolean? KeineFruehereVornamen
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.KeineFruehereVornamen;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.KeineFruehereVornamen, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.KeineFruehereVornamen = value;
                    }
                    NotifyOfPropertyChange(() => KeineFruehereVornamen);
                    IsChanged = true;
                }
            }
        }



        /// <summary>
        /// Only LoadModelData assigns this. Each assignment sets IsChanged before the notification,
        /// so a handler of the notification already sees the view model as changed.
        /// </summary>
        public ViewModelItemCollection<FruehererVornameViewItem, FruehererVornameItem, List<FruehererVornameItem>> FruehereVornamen
        {
            get
            {
                return this._FruehereVornamen;
            }
            private set
            {
                this._FruehereVornamen = value;
                IsChanged = true;
                NotifyOfPropertyChange(() => FruehereVornamen);
            }
        }

        /// <summary>
        /// Items are detached before new ones are attached. In a replace, the old items lose their
        /// parent before the new ones gain it. A structural change (any action other than
        /// ItemModified) or an edit of a property that IsModelProperty accepts marks the view model
        /// changed and is forwarded. Otherwise only the three error names are re-raised on this
        /// view model. Example: an item raises HasErrors with ItemModified; if IsModelProperty
        /// rejects that name, the handler raises "HasErrors" here and IsChanged stays as it was.
        /// </summary>
        void FruehereVornamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            this.FruehereVornamen_DetachModel(e.OldItems);
            this.FruehereVornamen_AttachModel(e.NewItems);

            // The name check comes first, but the action check makes every add, remove or reset
            // count as a change whatever name is carried.
            if (FruehererVornameViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
                e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("FruehereVornamen", e.ModifiedItemPropertyName);
            }
            else
            {
                // IDataErrorInfo-Properties
                if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        /// <summary>
        /// Points each added item's ModelItem back at the current model. A null list is skipped.
        /// The foreach casts every element, so an element of another type throws
        /// InvalidCastException.
        /// </summary>
        void FruehereVornamen_AttachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (FruehererVornameViewItem item in items)
                {
                    item.ModelItem.ParentModel = this.Model;
                }
            }
        }

        /// <summary>
        /// Clears the parent link of removed items so they no longer refer to this model. It
        /// tolerates a null list for actions that remove nothing.
        /// </summary>
        void FruehereVornamen_DetachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (FruehererVornameViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }






        /// <summary>
        /// Non-nullable: returns false when there is no model, the same value as an unset title.
        /// Writes follow the usual compare, lock and notify order.
        /// </summary>
        public Boolean DoktorTitel
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.DoktorTitel;
                    }
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.DoktorTitel, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.DoktorTitel = value;
                    }
                    NotifyOfPropertyChange(() => DoktorTitel);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// Holds the birth date as text. Comparison is ordinal, so a reformatted but equivalent
        /// string still counts as a change.
        /// </summary>
        public string GeburtsDatumPKText
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.GeburtsDatumPKText;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !String.Equals(this.Model.GeburtsDatumPKText, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.GeburtsDatumPKText = value;
                    }
                    NotifyOfPropertyChange(() => GeburtsDatumPKText);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// Text pass-through with ordinal comparison; null when there is no model.
        /// </summary>
        public string PersonalNummer
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.PersonalNummer;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !String.Equals(this.Model.PersonalNummer, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.PersonalNummer = value;
                    }
                    NotifyOfPropertyChange(() => PersonalNummer);
                    IsChanged = true;
                }
            }
        }


        /// <summary>
        /// Uses the same item types as FruehereStaatsangehoerigkeiten. The two are separate
        /// collections over different model lists, each with its own handler.
        /// </summary>
        public ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> Staatsangehoerigkeiten
        {
            get
            {
                return this._Staatsangehoerigkeiten;
            }
            private set
            {
                this._Staatsangehoerigkeiten = value;
                IsChanged = true;
                NotifyOfPropertyChange(() => Staatsangehoerigkeiten);
            }
        }

        /// <summary>
        /// Same flow as the FruehereVornamen handler, but NationalityViewItem.IsModelProperty
        /// decides which item edits count as model changes. Forwarded events name
        /// "Staatsangehoerigkeiten".
        /// </summary>
        void Staatsangehoerigkeiten_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            this.Staatsangehoerigkeiten_DetachModel(e.OldItems);
            this.Staatsangehoerigkeiten_AttachModel(e.NewItems);

            if (NationalityViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
                e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("Staatsangehoerigkeiten", e.ModifiedItemPropertyName);
            }
            else
            {
                // IDataErrorInfo-Properties
                if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        /// <summary>
        /// Re-parents added nationality items to the current model. A null list is skipped.
        /// </summary>
        void Staatsangehoerigkeiten_AttachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (NationalityViewItem item in items)
                {
                    item.ModelItem.ParentModel = this.Model;
                }
            }
        }

        /// <summary>
        /// Clears the parent of removed nationality items.
        /// </summary>
        void Staatsangehoerigkeiten_DetachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (NationalityViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }



        /// <summary>
        /// Not linked to the FruehereStaatsangehoerigkeiten collection here. Setting it leaves
        /// existing entries untouched.
        /// </summary>
        public Boolean? KeineFrueherenStaatsangehoerigkeiten
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.KeineFrueherenStaatsangehoerigkeiten;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.KeineFrueherenStaatsangehoerigkeiten, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.KeineFrueherenStaatsangehoerigkeiten = value;
                    }
                    NotifyOfPropertyChange(() => KeineFrueherenStaatsangehoerigkeiten);
                    IsChanged = true;
                }
            }
        }




        /// <summary>
        /// Same collection type as Staatsangehoerigkeiten. It is built in LoadModelData under its
        /// own name, so its entries stay apart from the current nationalities.
        /// </summary>
        public ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> FruehereStaatsangehoerigkeiten
        {
            get
            {
                return this._FruehereStaatsangehoerigkeiten;
            }
            private set
            {
                this._FruehereStaatsangehoerigkeiten = value;
                IsChanged = true;
                NotifyOfPropertyChange(() => FruehereStaatsangehoerigkeiten);
            }
        }

        /// <summary>
        /// Mirrors the Staatsangehoerigkeiten handler. Only the forwarded name
        /// "FruehereStaatsangehoerigkeiten" differs, and callers of OnCollectionChanged use that
        /// name to tell the two lists apart.
        /// </summary>
        void FruehereStaatsangehoerigkeiten_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            this.FruehereStaatsangehoerigkeiten_DetachModel(e.OldItems);
            this.FruehereStaatsangehoerigkeiten_AttachModel(e.NewItems);

            if (NationalityViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
                e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("FruehereStaatsangehoerigkeiten", e.ModifiedItemPropertyName);
            }
            else
            {
                // IDataErrorInfo-Properties
                if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrors".Equals(e.ModifiedItemPropertyName) ||
                    "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        /// <summary>
        /// Re-parents added items of the earlier-nationality list to the current model.
        /// </summary>
        void FruehereStaatsangehoerigkeiten_AttachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (NationalityViewItem item in items)
                {
                    item.ModelItem.ParentModel = this.Model;
                }
            }
        }

        /// <summary>
        /// Clears the parent of removed items of the earlier-nationality list.
        /// </summary>
        void FruehereStaatsangehoerigkeiten_DetachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (NationalityViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }





        /// <summary>
        /// Stored as a plain flag. Changes to either nationality collection do not update it in
        /// this class.
        /// </summary>
        public Boolean? StaatsangehoerigkeitenGueltig
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.StaatsangehoerigkeitenGueltig;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !Object.Equals(this.Model.StaatsangehoerigkeitenGueltig, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.StaatsangehoerigkeitenGueltig = value;
                    }
                    NotifyOfPropertyChange(() => StaatsangehoerigkeitenGueltig);
                    IsChanged = true;
                }
            }
        }





        /// <summary>
        /// Text pass-through with ordinal comparison. Like every setter here, it does nothing while
        /// no model is loaded.
        /// </summary>
        public string Beruf
        {
            get
            {
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        return this.Model.Beruf;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.Model != null && !String.Equals(this.Model.Beruf, value))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.Beruf = value;
                    }
                    NotifyOfPropertyChange(() => Beruf);
                    IsChanged = true;
                }
            }
        }
    }
}
