/*
 * Exposes a person's data as bindable view-model properties that read and write a shared Model
 * under its lock. Each scalar property returns the type's default while no Model is set and drops
 * writes in that state. A setter returns early when the value is unchanged; otherwise it stores
 * the value under Model.Lock, raises a property notification and sets IsChanged. The four
 * view-item collections (nationalities, former nationalities, former names, further first names)
 * each have a private handler that re-parents added and removed model items to Model. The handler
 * marks the screen changed only for structural or model-relevant edits and relays item error-state
 * names as notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;

namespace Else.ViewModel.ViewModels
{
   public partial class PersonalienUe23ViewModel : ValidatableScreen, IPersonalienUe23
   {
      #region PersonalienUe23

      /// <summary>
      /// Passes the personnel number through to Model. Every read/write scalar property below
      /// repeats this getter/setter shape; only the type and the equality check change.
      /// </summary>
      public string PersonalNummer
      {
         get
         {
            // With no Model the getter yields null rather than throwing, so a binding read before
            // a model is assigned gets an empty value.
            if (Model == null)
            {
               return default(string);
            }

            // Reads take Model.Lock, the same lock the setter writes under, so a read through this
            // view model never overlaps a write made through it.
            lock (Model.Lock)
            {
               return Model.PersonalNummer;
            }
         }

         set
         {
            if (Model == null)
            {
               // A write while no Model is set is silently lost: no notification is raised and
               // IsChanged keeps its old value.
               return;
            }

            // string.Equals is an ordinal, case-sensitive comparison that treats null and null as
            // equal. Writing "A" over "A" returns here without a notification or IsChanged, but
            // writing "a" over "A" counts as a change.
            if (string.Equals(Model.PersonalNummer, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.PersonalNummer = value;
            }

            // The notification is raised after the lock is released, so handlers reacting to it do
            // not run while Model.Lock is held.
            this.NotifyOfPropertyChange(nameof(PersonalNummer));
            // IsChanged is set only on this path, that is, only after a value actually differed
            // and was stored.
            IsChanged = true;
         }
      }

      /// <summary>
      /// Handles change events of the nationality collection. For an add, OldItems is empty or null
      /// and each new item is attached. Because the action is not ItemModified, the screen is
      /// marked changed and the collection change is forwarded. For an ItemModified event naming
      /// "HasErrors", nothing is marked changed and only that name is re-raised.
      /// </summary>
      private void Staatsangehoerigkeiten_VMICollectionChanged(object 
sender, NotifyVMICollectionChangedEventArgs e)
      {
         // Detach runs before attach. An item listed in both OldItems and NewItems, as in a
         // replace of an item by itself, therefore ends up attached to Model.
         Staatsangehoerigkeiten_DetachModel(e.OldItems);
         Staatsangehoerigkeiten_AttachModel(e.NewItems);

         // Any action other than ItemModified counts as a data change. An item edit counts only
         // when NationalityViewItem.IsModelProperty accepts the edited property name.
         if (NationalityViewItem.IsModelProperty(e.ModifiedItemPropertyName)
             || e.Action != NotifyVMICollectionChangedAction.ItemModified)
         {
            IsChanged = true;
            // The collection's name and the edited item property name are passed on together, so
            // listeners can tell which collection and which field changed.
            OnCollectionChanged(nameof(Staatsangehoerigkeiten), e.ModifiedItemPropertyName);
         }
         else if ("HasErrors".Equals(e.ModifiedItemPropertyName)
                  || "AllErrors".Equals(e.ModifiedItemPropertyName)
                  || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
         {
            // Item validation names are re-raised under the same name on this view model, so error
            // bindings here refresh without marking the data as changed. Any other non-model item
            // property is ignored.
            this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
         }
      }

      /// <summary>
      /// Sets the parent of each added item's model item to the current Model; a null list does
      /// nothing. The foreach cast throws InvalidCastException for an element that is not a
      /// NationalityViewItem.
      /// </summary>
      private void Staatsangehoerigkeiten_AttachModel(IEnumerable items)
      {
         if (items != null)
         {
            foreach (NationalityViewItem vi in items)
            {
               // Model is read at call time, so items attached while Model is null get a null
               // parent.
               vi.ModelItem.ParentModel = Model;
            }
         }
      }

      /// <summary>
      /// Clears the parent of each removed item's model item, so removed items no longer point at
      /// Model; a null list does nothing.
      /// </summary>
      private void Staatsangehoerigkeiten_DetachModel(IEnumerable items)
      {
         if (items != null)
         {
            foreach (NationalityViewItem vi in items)
            {
               vi.ModelItem.ParentModel = null;
            }
         }
      }

      /// <summary>
      /// Only this class can replace the collection. The setter has no equality check, so assigning
      /// even the same instance sets IsChanged and raises a notification.
      /// </summary>
      public ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> Staatsangehoerigkeiten
      {
         get => _Staatsangehoerigkeiten;
         private set
         {
            _Staatsangehoerigkeiten = value;
            IsChanged = true;
            this.NotifyOfPropertyChange(nameof(Staatsangehoerigkeiten));
         }
      }

      /// <summary>
      /// A nullable flag for having no former nationalities, stored in Model.
      /// </summary>
      public bool? KeineFrueherenStaatsangehoerigkeiten
      {
         get
         {
            if (Model == null)
            {
               return default(bool?);
            }

            lock (Model.Lock)
            {
               return Model.KeineFrueherenStaatsangehoerigkeiten;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            // object.Equals compares the boxed nullable values. Null against null is equal, but
            // null against false differs, so moving from unset to false counts as a change.
            if (object.Equals(Model.KeineFrueherenStaatsangehoerigkeiten, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.KeineFrueherenStaatsangehoerigkeiten = value;
            }

            this.NotifyOfPropertyChange(nameof(KeineFrueherenStaatsangehoerigkeiten));
            IsChanged = true;
         }
      }

      /// <summary>
      /// Does the same work as the nationality handler, for the former-nationality collection. It
      /// uses NationalityViewItem.IsModelProperty as well, because this collection holds the same
      /// item type.
      /// </summary>
      private void FruehereStaatsangehoerigkeiten_VMICollectionChanged(object sender, 
NotifyVMICollectionChangedEventArgs e)
      {
         FruehereStaatsangehoerigkeiten_DetachModel(e.OldItems);
         FruehereStaatsangehoerigkeiten_AttachModel(e.NewItems);

         if (NationalityViewItem.IsModelProperty(e.ModifiedItemPropertyName)
             || e.Action != NotifyVMICollectionChangedAction.ItemModified)
         {
            IsChanged = true;
            OnCollectionChanged(nameof(FruehereStaatsangehoerigkeiten), e.ModifiedItemPropertyName);
         }
         else 
if ("HasErrors".Equals(e.ModifiedItemPropertyName)
                  || "AllErrors".Equals(e.ModifiedItemPropertyName)
                  || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
         {
            this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
         }
      }

      /// <summary>
      /// Attaches each added former-nationality item's model item to the current Model; a null list
      /// is a no-op.
      /// </summary>
      private void FruehereStaatsangehoerigkeiten_AttachModel(IEnumerable items)
      {
         if (items != null)
         {
            foreach (NationalityViewItem vi in items)
            {
               vi.ModelItem.ParentModel = Model;
            }
         }
      }

      /// <summary>
      /// Detaches each removed former-nationality item by clearing its parent; a null list is a
      /// no-op.
      /// </summary>
      private void FruehereStaatsangehoerigkeiten_DetachModel(IEnumerable items)
      {
         if (items != null)
         {
            foreach (NationalityViewItem vi in items)
            {
               vi.ModelItem.ParentModel = null;
            }
         }
      }

      /// <summary>
      /// Replacing this collection always marks the screen changed and notifies, with no comparison
      /// against the previous instance.
      /// </summary>
      public ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> 
FruehereStaatsangehoerigkeiten
      {
         get => _FruehereStaatsangehoerigkeiten;
         private set
         {
            _FruehereStaatsangehoerigkeiten = value;
            IsChanged = true;
            this.NotifyOfPropertyChange(nameof(FruehereStaatsangehoerigkeiten));
         }
      }

      /// <summary>
      /// A nullable validity flag for the nationalities, stored in Model. It goes through the same
      /// unset/false distinction as the other bool? setters.
      /// </summary>
      public bool? StaatsangehoerigkeitenGueltig
      {
         get
         {
            if (Model == null)
            {
               return default(bool?);
            }

            lock (Model.Lock)
            {
               return Model.StaatsangehoerigkeitenGueltig;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (object.Equals(Model.StaatsangehoerigkeitenGueltig, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.StaatsangehoerigkeitenGueltig = value;
            }

            this.NotifyOfPropertyChange(nameof(StaatsangehoerigkeitenGueltig));
            IsChanged = true;
         }
      }

      /// <summary>
      /// A free-text occupation stored separately from MDBeruf. Setting one here never changes the
      /// other.
      /// </summary>
      public string Beruf
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.Beruf;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.Beruf, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.Beruf = value;
            }

            this.NotifyOfPropertyChange(nameof(Beruf));
            IsChanged = true;
         }
      }

      /// <summary>
      /// Occupation as a master-data text value, passed through to Model.
      /// </summary>
      public MDLocalizedText MDBeruf
      {
         get
         {
            if (Model == null)
            {
               return default(MDLocalizedText);
            }

            lock (Model.Lock)
            {
               return Model.MDBeruf;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            // Master-data values are compared with MDValue.Equals rather than by reference, so the
            // result of the unchanged check depends on that method.
            if (MDValue.Equals(Model.MDBeruf, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.MDBeruf = value;
            }

            this.NotifyOfPropertyChange(nameof(MDBeruf));
            IsChanged = true;
         }
      }

      /// <summary>
      /// Rank text passed through to Model, with ordinal, case-sensitive change detection.
      /// </summary>
      public string Dienstgrad
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.Dienstgrad;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.Dienstgrad, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.Dienstgrad = value;
            }

            this.NotifyOfPropertyChange(nameof(Dienstgrad));
            IsChanged = true;
         }
      }

      /// <summary>
      /// Employer name text passed through to Model.
      /// </summary>
      public string Arbeitgeber
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.Arbeitgeber;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.Arbeitgeber, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.Arbeitgeber = value;
            }

            this.NotifyOfPropertyChange(nameof(Arbeitgeber));
            IsChanged = true;
         }
      }

      /// <summary>
      /// The employer's country as a master-data state value, compared with MDValue.Equals before
      /// any write.
      /// </summary>
      public MDState ArbeitgeberLand
      {
         get
         {
            if (Model == null)
            {
               return default(MDState);
            }

            lock (Model.Lock)
            {
               return Model.ArbeitgeberLand;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            // When MDValue.Equals reports equal, the write is skipped and IsChanged is left as it
            // was.
            if (MDValue.Equals(Model.ArbeitgeberLand, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.ArbeitgeberLand = value;
            }

            this.NotifyOfPropertyChange(nameof(ArbeitgeberLand));
            IsChanged = true;
         }
      }

      /// <summary>
      /// The employer country as free text, kept independently of ArbeitgeberLand. Neither setter
      /// updates the other.
      /// </summary>
      public string ArbeitgeberLandText
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.ArbeitgeberLandText;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.ArbeitgeberLandText, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.ArbeitgeberLandText = value;
            }

            this.NotifyOfPropertyChange(nameof(ArbeitgeberLandText));
            IsChanged = true;
         }
      }

      /// <summary>
      /// The employer's phone number is stored exactly as given; nothing here checks its format.
      /// </summary>
      public string ArbeitgeberTelefon
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.ArbeitgeberTelefon;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.ArbeitgeberTelefon, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.ArbeitgeberTelefon = value;
            }

            this.NotifyOfPropertyChange(nameof(ArbeitgeberTelefon));
            IsChanged = true;
         }
      }

      /// <summary>
      /// The employer's email address is stored unvalidated; only its change against the previous
      /// string is checked.
      /// </summary>
      public string ArbeitgeberEmail
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.ArbeitgeberEmail;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.ArbeitgeberEmail, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.ArbeitgeberEmail = value;
            }

            this.NotifyOfPropertyChange(nameof(ArbeitgeberEmail));
            IsChanged = true;
         }
      }

      /// <summary>
      /// A read-only flag computed by Model. With no Model it reads false, which a binding cannot
      /// tell apart from a real false.
      /// </summary>
      public bool NoNationalityEqualsBirthState
      {
         get
         {
            if (Model == null)
            {
               return default(bool);
            }

            lock (Model.Lock)
            {
               return Model.NoNationalityEqualsBirthState;
            }
         }
      }

      /// <summary>
      /// A read-only pass-through of a Model-computed flag, read under the lock. This class raises
      /// no notification for it when nationalities change.
      /// </summary>
      public bool 
AtLeastOneNationalityIsNotBirthState
      {
         get
         {
            if (Model == null)
            {
               return default(bool);
            }

            lock (Model.Lock)
            {
               return Model.AtLeastOneNationalityIsNotBirthState;
            }
         }
      }

      /// <summary>
      /// A read-only Model-computed flag; without a Model it reports false.
      /// </summary>
      public bool AtLeastOneNationalityIsNotGerman
      {
         get
         {
            if (Model == null)
            {
               return default(bool);
            }

            lock (Model.Lock)
            {
               return Model.AtLeastOneNationalityIsNotGerman;
            }
         }
      }

      /// <summary>
      /// Photo data passed through to Model.
      /// </summary>
      public Base.ImageSelectHandler.ImageData LichtbildDaten
      {
         get
         {
            if (Model == null)
            {
               return default(Base.ImageSelectHandler.ImageData);
            }

            lock (Model.Lock)
            {
               return Model.LichtbildDaten;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            // object.Equals falls back to reference equality unless ImageData overrides Equals. In
            // that case a new instance with identical content still counts as a change.
            if (object.Equals(Model.LichtbildDaten, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.LichtbildDaten = value;
            }

            this.NotifyOfPropertyChange(nameof(LichtbildDaten));
            IsChanged = true;
         }
      }

      /// <summary>
      /// The photo year as a nullable int. No range is enforced here, so any int value, or null, is
      /// stored as given.
      /// </summary>
      public int? JahrDesFotos
      {
         get
         {
            if (Model == null)
            {
               return default(int?);
            }

            lock (Model.Lock)
            {
               return Model.JahrDesFotos;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            // Boxed int? comparison: 2020 over 2020 is skipped, but null over 2020 or 2020 over
            // null triggers the write.
            if (object.Equals(Model.JahrDesFotos, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.JahrDesFotos = value;
            }

            this.NotifyOfPropertyChange(nameof(JahrDesFotos));
            IsChanged = true;
         }
      }

      #endregion

      #region Personalien

      /// <summary>
      /// Surname text passed through to Model, with ordinal change detection.
      /// </summary>
      public string Name
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.Name;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.Name, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.Name = value;
            }

            this.NotifyOfPropertyChange(nameof(Name));
            IsChanged = true;
         }
      }

      /// <summary>
      /// A nullable flag for having no former names. Null and false are distinct stored states.
      /// </summary>
      public bool? KeineFruehereNamen
      {
         get
         {
            if (Model == null)
            {
               return default(bool?);
            }

            lock (Model.Lock)
            {
               return Model.KeineFruehereNamen;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (object.Equals(Model.KeineFruehereNamen, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.KeineFruehereNamen = value;
            }

            this.NotifyOfPropertyChange(nameof(KeineFruehereNamen));
            IsChanged = true;
         }
      }

      /// <summary>
      /// Mirrors the nationality handler for the former-name collection, using
      /// FruehererNameViewItem.IsModelProperty to decide which item edits are data changes.
      /// </summary>
      private void FruehereNamen_VMICollectionChanged(object sender, 
NotifyVMICollectionChangedEventArgs e)
      {
         FruehereNamen_DetachModel(e.OldItems);
         FruehereNamen_AttachModel(e.NewItems);

         // Adds, removes and the other non-ItemModified actions always mark the screen changed.
         // Item edits do so only for model properties.
         if (FruehererNameViewItem.IsModelProperty(e.ModifiedItemPropertyName)
             || e.Action != NotifyVMICollectionChangedAction.ItemModified)
         {
            IsChanged = true;
            OnCollectionChanged(nameof(FruehereNamen), e.ModifiedItemPropertyName);
         }
         else if ("HasErrors".Equals(e.ModifiedItemPropertyName)
                  || "AllErrors".Equals(e.ModifiedItemPropertyName)
                  || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
         {
            this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
         }
      }

      /// <summary>
      /// Sets Model as the parent of each added former-name item's model item; a null list is
      /// ignored.
      /// </summary>
      private void FruehereNamen_AttachModel(IEnumerable items)
      {
         if (items != null)
         {
            foreach (FruehererNameViewItem vi in items)
            {
               vi.ModelItem.ParentModel = Model;
            }
         }
      }

      /// <summary>
      /// Clears the parent of each removed former-name item; a null list is ignored.
      /// </summary>
      private void FruehereNamen_DetachModel(IEnumerable items)
      {
         if (items != null)
         {
            foreach (FruehererNameViewItem vi in items)
            {
               vi.ModelItem.ParentModel = null;
            }
         }
      }

      /// <summary>
      /// A privately settable collection. Any assignment sets IsChanged and notifies.
      /// </summary>
      public ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, 
List<FruehererNameItem>> FruehereNamen
      {
         get => _FruehereNamen;
         private set
         {
            _FruehereNamen = value;
            IsChanged = true;
            this.NotifyOfPropertyChange(nameof(FruehereNamen));
         }
      }

      /// <summary>
      /// The preferred first name, passed through to Model.
      /// </summary>
      public string Rufname
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.Rufname;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.Rufname, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.Rufname = value;
            }

            this.NotifyOfPropertyChange(nameof(Rufname));
            IsChanged = true;
         }
      }

      /// <summary>
      /// Mirrors the other collection handlers for further first names. It uses
      /// VornameViewItem.IsModelProperty to separate data edits from other item property changes.
      /// </summary>
      private void WeitereVornamen_VMICollectionChanged(object sender, 
NotifyVMICollectionChangedEventArgs e)
      {
         WeitereVornamen_DetachModel(e.OldItems);
         WeitereVornamen_AttachModel(e.NewItems);

         if (VornameViewItem.IsModelProperty(e.ModifiedItemPropertyName)
             || e.Action != NotifyVMICollectionChangedAction.ItemModified)
         {
            IsChanged = true;
            OnCollectionChanged(nameof(WeitereVornamen), e.ModifiedItemPropertyName);
         }
         else if ("HasErrors".Equals(e.ModifiedItemPropertyName)
                  || "AllErrors".Equals(e.ModifiedItemPropertyName)
                  || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
         {
            this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
         }
      }

      /// <summary>
      /// Attaches added first-name items to the current Model by setting their parent; a null list
      /// does nothing.
      /// </summary>
      private void WeitereVornamen_AttachModel(IEnumerable items)
      {
         if (items != null)
         {
            foreach (VornameViewItem vi in items)
            {
               vi.ModelItem.ParentModel = Model;
            }
         }
      }

      /// <summary>
      /// Detaches removed first-name items by clearing their parent; a null list does nothing.
      /// </summary>
      private void WeitereVornamen_DetachModel(IEnumerable items)
      {
         if (items != null)
         {
            foreach (VornameViewItem vi in items)
            {
               vi.ModelItem.ParentModel = null;
            }
         }
      }

      /// <summary>
      /// Assigning this collection marks the screen changed and notifies, whatever the previous
      /// instance was.
      /// </summary>
      public ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> WeitereVornamen
      {
         get => _WeitereVornamen;
         private set
         {
            _WeitereVornamen = value;
            IsChanged = true;
            this.NotifyOfPropertyChange(nameof(WeitereVornamen));
         }
      }

      /// <summary>
      /// A nullable flag for having no further first names. Moving from null to false is stored as
      /// a change.
      /// </summary>
      public bool? KeineWeiterenVornamen
      {
         get
         {
            if (Model == null)
            {
               return default(bool?);
            }

            lock (Model.Lock)
            {
               return Model.KeineWeiterenVornamen;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (object.Equals(Model.KeineWeiterenVornamen, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.KeineWeiterenVornamen = value;
            }

            this.NotifyOfPropertyChange(nameof(KeineWeiterenVornamen));
            IsChanged = true;
         }
      }

      /// <summary>
      /// The birth date as a nullable Date. The value is boxed for object.Equals, so equality
      /// follows Date's Equals, and null differs from any date.
      /// </summary>
      public Date? GeburtsDatum
      {
         get
         {
            if (Model == null)
            {
               return default(Date?);
            }

            lock (Model.Lock)
            {
               return Model.GeburtsDatum;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (object.Equals(Model.GeburtsDatum, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.GeburtsDatum = value;
            }

            this.NotifyOfPropertyChange(nameof(GeburtsDatum));
            IsChanged = true;
         }
      }

      /// <summary>
      /// A nullable flag stored in Model. It uses the same boxed comparison as the other bool?
      /// properties.
      /// </summary>
      public bool? WohnhaftInDDR
      {
         get
         {
            if (Model == null)
            {
               return default(bool?);
            }

            lock (Model.Lock)
            {
               return Model.WohnhaftInDDR;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (object.Equals(Model.WohnhaftInDDR, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.WohnhaftInDDR = value;
            }

            this.NotifyOfPropertyChange(nameof(WohnhaftInDDR));
            IsChanged = true;
         }
      }

      /// <summary>
      /// Place of birth text, stored as given after an ordinal change check.
      /// </summary>
      public string Geburtsort
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.Geburtsort;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.Geburtsort, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.Geburtsort = value;
            }

            this.NotifyOfPropertyChange(nameof(Geburtsort));
            IsChanged = true;
         }
      }

      /// <summary>
      /// The birth district text, passed through to Model.
      /// </summary>
      public string Geburtskreis
      {
         get
         {
            if (Model == null)
            {
               return default(string);
            }

            lock (Model.Lock)
            {
               return Model.Geburtskreis;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            if (string.Equals(Model.Geburtskreis, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.Geburtskreis = value;
            }

            this.NotifyOfPropertyChange(nameof(Geburtskreis));
            IsChanged = true;
         }
      }

      /// <summary>
      /// The birth state as a master-data localized text. Its unchanged check goes through
      /// MDValue.Equals, as MDBeruf's does.
      /// </summary>
      public MDLocalizedText Geburtsbundesland
      {
         get
         {
            if (Model == null)
            {
               return default(MDLocalizedText);
            }

            lock (Model.Lock)
            {
               return Model.Geburtsbundesland;
            }
         }

         set
         {
            if (Model == null)
            {
               return;
            }

            // A value that MDValue.Equals reports as equal is not written, so IsChanged is not
            // set.
            if (MDValue.Equals(Model.Geburtsbundesland, value))
            {
               return;
            }

            lock (Model.Lock)
            {
               Model.Geburtsbundesland = value;
            }

            this.NotifyOfPropertyChange(nameof(Geburtsbundesland));
            IsChanged = true;
         }
      }

      #endregion
   }
}
