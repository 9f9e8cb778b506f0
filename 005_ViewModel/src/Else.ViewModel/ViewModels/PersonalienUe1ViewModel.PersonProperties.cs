using System;
using System.Collections.Generic;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using System.Collections;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.MasterData;

#pragma warning disable 1591

namespace Else.ViewModel.ViewModels
{
  /// <summary>
  /// A view model that represents <see cref="PersonalienUe1Model"/> instances.
  /// </summary>
  public partial class PersonalienUe1ViewModel : ValidatableScreen, IPersonalienUe1
  {
    #region FruehereStaatsangehoerigkeiten

    private void Staatsangehoerigkeiten_DetachModel(System.Collections.IEnumerable items)
    {
      if (null != items)
      {
        foreach (NationalityViewItem viewItem in items)
          ((ModelItemBase)viewItem.ModelItem).ParentModel = null;
      }
    }
    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'KeineFrueherenStaatsangehoerigkeiten'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Boolean? KeineFrueherenStaatsangehoerigkeiten
    {
      // Reads of Model fields are taken under Model.Lock. When no model is attached, the getter
      // returns null instead of throwing, so bindings stay empty before a model is set.
      get { if (null != Model) lock (Model.Lock)  { return Model.KeineFrueherenStaatsangehoerigkeiten; } return default(Boolean?); }
      // With no model the assignment is silently dropped. Equal values also return early, so
      // IsChanged and the change notification fire only on a real change. For Boolean?, null and
      // false are distinct values: moving from null to false counts as a change.
      set { if (null != Model && !Equals(Model.KeineFrueherenStaatsangehoerigkeiten,value))
          { lock (Model.Lock) { Model.KeineFrueherenStaatsangehoerigkeiten = value; }
              // The notification is raised after the lock is released, so property-changed
              // handlers run without holding Model.Lock. IsChanged is set after the notification,
              // so a handler that reads IsChanged still sees its old value.
              NotifyOfPropertyChange("KeineFrueherenStaatsangehoerigkeiten"); IsChanged = true; } }
    }

    /// <summary>
    /// Gets or sets the <see cref="ViewModelItemCollection{NationalityViewItem,NationalityItem,List}"/> containing all <see cref="NationalityViewItem" /> s .
    /// </summary>
    /// <value>
    /// The <see cref="ViewModelItemCollection{NationalityViewItem,NationalityItem,List}"/> containing all <see cref="NationalityViewItem" /> s .
    /// </value>
    public ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>>
      FruehereStaatsangehoerigkeiten
    {
      get => _FruehereStaatsangehoerigkeiten;
      // Replacing the collection always marks the view model changed, even if the same instance is
      // assigned again. The setter is private because the collection-changed handlers below are
      // wired per instance.
      private set
      {
        _FruehereStaatsangehoerigkeiten = value;
        IsChanged = true;
        NotifyOfPropertyChange("FruehereStaatsangehoerigkeiten");
      }
    }

    /// <summary>
    /// Keeps each item's ParentModel in step with the collection and decides whether a change
    /// dirties this view model or only refreshes error state.
    /// </summary>
    private void FruehereStaatsangehoerigkeiten_VMICollectionChanged(
      object sender,
      NotifyVMICollectionChangedEventArgs e)
    {
      // Detach runs before attach, and the order matters. Take an item listed in both OldItems and
      // NewItems, such as one replaced by itself or moved. It ends up with ParentModel = Model.
      // The reverse order would leave it with ParentModel = null.
      FruehereStaatsangehoerigkeiten_DetachModel(e.OldItems);
      FruehereStaatsangehoerigkeiten_AttachModel(e.NewItems);

      // Every structural change (any action other than ItemModified) marks the view model changed,
      // whatever ModifiedItemPropertyName holds. An item edit counts only when the property
      // belongs to the item's model. View-only item properties are ignored here.
      if (NationalityViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
          e.Action != NotifyVMICollectionChangedAction.ItemModified)
      {
        IsChanged = true;
        // OnCollectionChanged receives the item property name as well. For structural actions that
        // name may be empty or null.
        OnCollectionChanged(
          "FruehereStaatsangehoerigkeiten",
          e.ModifiedItemPropertyName);
      }
      else if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
               "AllErrors".Equals(e.ModifiedItemPropertyName) ||
               "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
      {
        // Error-state changes on an item are re-raised under the same property name on this view
        // model. Screen-level HasErrors/AllErrors bindings then refresh without the view model
        // being marked changed.
        NotifyOfPropertyChange(e.ModifiedItemPropertyName);
      }
    }

    /// <summary>
    /// A null list (for example, an event that carries no new items) is a no-op. Every element must
    /// be a NationalityViewItem whose ModelItem is a ModelItemBase; otherwise the foreach or the
    /// cast throws.
    /// </summary>
    private void FruehereStaatsangehoerigkeiten_AttachModel(System.Collections.IEnumerable items)
    {
      if (null != items)
      {
        // Items are parented to the Model current at the time of the event.
        foreach (NationalityViewItem viewItem in items)
          ((ModelItemBase)viewItem.ModelItem).ParentModel = Model;
      }
    }

    /// <summary>
    /// Clearing ParentModel cuts the link from a removed item back to this model. A null list is a
    /// no-op.
    /// </summary>
    private void FruehereStaatsangehoerigkeiten_DetachModel(System.Collections.IEnumerable items)
    {
      if (null != items)
      {
        foreach (NationalityViewItem viewItem in items)
          ((ModelItemBase)viewItem.ModelItem).ParentModel = null;
      }
    }
    #endregion

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'StaatsangehoerigkeitenGueltig'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Boolean? StaatsangehoerigkeitenGueltig
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.StaatsangehoerigkeitenGueltig; } return default(Boolean?); }
      set { if (null != Model && !Equals(Model.StaatsangehoerigkeitenGueltig,value))
          { lock (Model.Lock) { Model.StaatsangehoerigkeitenGueltig = value; }
              NotifyOfPropertyChange("StaatsangehoerigkeitenGueltig"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'Beruf'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String Beruf
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.Beruf; } return default(string); }
      // string.Equals compares ordinally and case-sensitively, and null and "" differ. Clearing a
      // field from null to "" therefore marks the view model changed.
      set { if (null != Model && !string.Equals(Model.Beruf,value))
          { lock (Model.Lock) { Model.Beruf = value; }
              NotifyOfPropertyChange("Beruf"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'MDBeruf'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public MDLocalizedText MDBeruf
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.MDBeruf; } return default(MDLocalizedText); }
      // Master-data values are compared through MDValue.Equals, not by reference, so a different
      // instance that MDValue.Equals treats as equal causes no change or notification.
      set { if (null != Model && !MDValue.Equals(Model.MDBeruf,value))
          { lock (Model.Lock) { Model.MDBeruf = value; }
              NotifyOfPropertyChange("MDBeruf"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'Dienstgrad'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String Dienstgrad
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.Dienstgrad; } return default(string); }
      set { if (null != Model && !string.Equals(Model.Dienstgrad,value))
          { lock (Model.Lock) { Model.Dienstgrad = value; }
              NotifyOfPropertyChange("Dienstgrad"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'Arbeitgeber'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String Arbeitgeber
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.Arbeitgeber; } return default(string); }
      set { if (null != Model && !string.Equals(Model.Arbeitgeber,value))
          { lock (Model.Lock) { Model.Arbeitgeber = value; }
              NotifyOfPropertyChange("Arbeitgeber"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'ArbeitgeberLand'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public MDState ArbeitgeberLand
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.ArbeitgeberLand; } return default(MDState); }
      set { if (null != Model && !MDValue.Equals(Model.ArbeitgeberLand,value))
          { lock (Model.Lock) { Model.ArbeitgeberLand = value; }
              NotifyOfPropertyChange("ArbeitgeberLand"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'ArbeitgeberLandText'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String ArbeitgeberLandText
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.ArbeitgeberLandText; } return default(string); }
      set { if (null != Model && !string.Equals(Model.ArbeitgeberLandText,value))
          { lock (Model.Lock) { Model.ArbeitgeberLandText = value; }
              NotifyOfPropertyChange("ArbeitgeberLandText"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'ArbeitgeberTelefon'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String ArbeitgeberTelefon
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.ArbeitgeberTelefon; } return default(string); }
      set { if (null != Model && !string.Equals(Model.ArbeitgeberTelefon,value))
          { lock (Model.Lock) { Model.ArbeitgeberTelefon = value; }
              NotifyOfPropertyChange("ArbeitgeberTelefon"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'ArbeitgeberEmail'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String ArbeitgeberEmail
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.ArbeitgeberEmail; } return default(string); }
      set { if (null != Model && !string.Equals(Model.ArbeitgeberEmail,value))
          { lock (Model.Lock) { Model.ArbeitgeberEmail = value; }
              NotifyOfPropertyChange("ArbeitgeberEmail"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets the property value for the corresponding model property 'NoNationalityEqualsBirthState'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Boolean NoNationalityEqualsBirthState
    {
      // Read-only pass-through of a model value. It returns false when no model is attached. This
      // file raises no change notification for it.
      get { if (null != Model) lock (Model.Lock)  { return Model.NoNationalityEqualsBirthState; } return default(bool); }
    }

    /// <summary>
    ///Gets the property value for the corresponding model property 'AtLeastOneNationalityIsNotBirthState'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Boolean AtLeastOneNationalityIsNotBirthState
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.AtLeastOneNationalityIsNotBirthState; } return default(bool); }
    }

    /// <summary>
    ///Gets the property value for the corresponding model property 'AtLeastOneNationalityIsNotGerman'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Boolean AtLeastOneNationalityIsNotGerman
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.AtLeastOneNationalityIsNotGerman; } return default(bool); }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'LichtbildDaten'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public ImageData LichtbildDaten
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.LichtbildDaten; } return default(ImageData); }
      // Equals(object, object) is used here, so the comparison depends on ImageData's own Equals.
      // Assigning a new instance that compares equal raises nothing.
      set { if (null != Model && !Equals(Model.LichtbildDaten,value))
          { lock (Model.Lock) { Model.LichtbildDaten = value; }
              NotifyOfPropertyChange("LichtbildDaten"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'JahrDesFotos'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Int32? JahrDesFotos
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.JahrDesFotos; } return default(Int32?); }
      // Int32? values are compared boxed; null and 0 are different, so setting 0 over null counts
      // as a change.
      set { if (null != Model && !Equals(Model.JahrDesFotos,value))
          { lock (Model.Lock) { Model.JahrDesFotos = value; }
              NotifyOfPropertyChange("JahrDesFotos"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'Name'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String Name
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.Name; } return default(string); }
      set { if (null != Model && !string.Equals(Model.Name,value))
          { lock (Model.Lock) { Model.Name = value; }
              NotifyOfPropertyChange("Name"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'KeineFruehereNamen'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Boolean? KeineFruehereNamen
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.KeineFruehereNamen; } return default(Boolean?); }
      set { if (null != Model && !Equals(Model.KeineFruehereNamen,value))
          { lock (Model.Lock) { Model.KeineFruehereNamen = value; }
              NotifyOfPropertyChange("KeineFruehereNamen"); IsChanged = true; } }
    }

    /// <summary>
    /// Gets or sets the <see cref="ViewModelItemCollection{FruehererNameViewItem,FruehererNameItem,List}"/> containing all <see cref="FruehererNameViewItem" /> s .
    /// </summary>
    /// <value>
    /// The <see cref="ViewModelItemCollection{FruehererNameViewItem,FruehererNameItem,List}"/> containing all <see cref="FruehererNameViewItem" /> s .
    /// </value>
    public ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>>
      FruehereNamen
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
    /// Same pattern as FruehereStaatsangehoerigkeiten_VMICollectionChanged, for
    /// FruehererNameViewItem items.
    /// </summary>
    private void FruehereNamen_VMICollectionChanged(
      object sender,
      NotifyVMICollectionChangedEventArgs e)
    {
      // Detach before attach, so an item present in both OldItems and NewItems stays attached to
      // Model.
      FruehereNamen_DetachModel(e.OldItems);
      FruehereNamen_AttachModel(e.NewItems);

      // Structural changes always dirty the view model; item edits do so only for model properties
      // of FruehererNameViewItem.
      if (FruehererNameViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
          e.Action != NotifyVMICollectionChangedAction.ItemModified)
      {
        IsChanged = true;
        OnCollectionChanged(
          "FruehereNamen",
          e.ModifiedItemPropertyName);
      }
      else if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
               "AllErrors".Equals(e.ModifiedItemPropertyName) ||
               "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
      {
        // Item error-state changes are forwarded by name without setting IsChanged.
        NotifyOfPropertyChange(e.ModifiedItemPropertyName);
      }
    }

    /// <summary>
    /// A null list is a no-op. Each ModelItem must be a ModelItemBase, or the cast throws.
    /// </summary>
    private void FruehereNamen_AttachModel(System.Collections.IEnumerable items)
    {
      if (null != items)
      {
        foreach (FruehererNameViewItem viewItem in items)
          ((ModelItemBase)viewItem.ModelItem).ParentModel = Model;
      }
    }

    private void FruehereNamen_DetachModel(System.Collections.IEnumerable items)
    {
      if (null != items)
      {
        foreach (FruehererNameViewItem viewItem in items)
          ((ModelItemBase)viewItem.ModelItem).ParentModel = null;
      }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'Rufname'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String Rufname
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.Rufname; } return default(string); }
      set { if (null != Model && !string.Equals(Model.Rufname,value))
          { lock (Model.Lock) { Model.Rufname = value; }
              NotifyOfPropertyChange("Rufname"); IsChanged = true; } }
    }

    /// <summary>
    /// Gets or sets the <see cref="ViewModelItemCollection{VornameViewItem,VornameItem,List}"/> containing all <see cref="VornameViewItem" /> s .
    /// </summary>
    /// <value>
    /// The <see cref="ViewModelItemCollection{VornameViewItem,VornameItem,List}"/> containing all <see cref="VornameViewItem" /> s .
    /// </value>
    public ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>>
      WeitereVornamen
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
    /// Same pattern as the other collection handlers, for VornameViewItem items.
    /// </summary>
    private void WeitereVornamen_VMICollectionChanged(
      object sender,
      NotifyVMICollectionChangedEventArgs e)
    {
      // Detach before attach, so an item listed as both removed and added keeps ParentModel =
      // Model.
      WeitereVornamen_DetachModel(e.OldItems);
      WeitereVornamen_AttachModel(e.NewItems);

      // Structural changes always dirty the view model; item edits do so only for model properties
      // of VornameViewItem.
      if (VornameViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
          e.Action != NotifyVMICollectionChangedAction.ItemModified)
      {
        IsChanged = true;
        OnCollectionChanged(
          "WeitereVornamen",
          e.ModifiedItemPropertyName);
      }
      else if ("HasErrors".Equals(e.ModifiedItemPropertyName) ||
               "AllErrors".Equals(e.ModifiedItemPropertyName) ||
               "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
      {
        // Item error-state changes are forwarded by name without setting IsChanged.
        NotifyOfPropertyChange(e.ModifiedItemPropertyName);
      }
    }

    /// <summary>
    /// A null list is a no-op. Each ModelItem must be a ModelItemBase, or the cast throws.
    /// </summary>
    private void WeitereVornamen_AttachModel(System.Collections.IEnumerable items)
    {
      if (null != items)
      {
        foreach (VornameViewItem viewItem in items)
          ((ModelItemBase)viewItem.ModelItem).ParentModel = Model;
      }
    }

    private void WeitereVornamen_DetachModel(System.Collections.IEnumerable items)
    {
      if (null != items)
      {
        foreach (VornameViewItem viewItem in items)
          ((ModelItemBase)viewItem.ModelItem).ParentModel = null;
      }
    }
    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'KeineWeiterenVornamen'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Boolean? KeineWeiterenVornamen
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.KeineWeiterenVornamen; } return default(Boolean?); }
      set { if (null != Model && !Equals(Model.KeineWeiterenVornamen,value))
          { lock (Model.Lock) { Model.KeineWeiterenVornamen = value; }
              NotifyOfPropertyChange("KeineWeiterenVornamen"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'GeburtsDatum'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Date? GeburtsDatum
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.GeburtsDatum; } return default(Date?); }
      // Date? is compared with Equals(object, object); null and any date differ, so clearing or
      // first setting the date counts as a change.
      set { if (null != Model && !Equals(Model.GeburtsDatum,value))
          { lock (Model.Lock) { Model.GeburtsDatum = value; }
              NotifyOfPropertyChange("GeburtsDatum"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'WohnhaftInDDR'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public Boolean? WohnhaftInDDR
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.WohnhaftInDDR; } return default(Boolean?); }
      set { if (null != Model && !Equals(Model.WohnhaftInDDR,value))
          { lock (Model.Lock) { Model.WohnhaftInDDR = value; }
              NotifyOfPropertyChange("WohnhaftInDDR"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'Geburtsort'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String Geburtsort
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.Geburtsort; } return default(string); }
      set { if (null != Model && !string.Equals(Model.Geburtsort,value))
          { lock (Model.Lock) { Model.Geburtsort = value; }
              NotifyOfPropertyChange("Geburtsort"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'Geburtskreis'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String Geburtskreis
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.Geburtskreis; } return default(string); }
      set { if (null != Model && !string.Equals(Model.Geburtskreis,value))
          { lock (Model.Lock) { Model.Geburtskreis = value; }
              NotifyOfPropertyChange("Geburtskreis"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'Geburtsbundesland'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public MDLocalizedText Geburtsbundesland
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.Geburtsbundesland; } return default(MDLocalizedText); }
      set { if (null != Model && !MDValue.Equals(Model.Geburtsbundesland,value))
          { lock (Model.Lock) { Model.Geburtsbundesland = value; }
              NotifyOfPropertyChange("Geburtsbundesland"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'Geburtsstaat'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public MDState Geburtsstaat
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.Geburtsstaat; } return default(MDState); }
      // MDValue.Equals decides equality here as for the other master-data properties. An equal
      // value leaves IsChanged untouched.
      set { if (null != Model && !MDValue.Equals(Model.Geburtsstaat,value))
          { lock (Model.Lock) { Model.Geburtsstaat = value; }
              NotifyOfPropertyChange("Geburtsstaat"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'GeburtsstaatText'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String GeburtsstaatText
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.GeburtsstaatText; } return default(string); }
      set { if (null != Model && !string.Equals(Model.GeburtsstaatText,value))
          { lock (Model.Lock) { Model.GeburtsstaatText = value; }
              NotifyOfPropertyChange("GeburtsstaatText"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'AlleNamen'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String AlleNamen
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.AlleNamen; } return default(string); }
      // AlleNamen is stored as given, with no link to Name or FruehereNamen in this setter.
      // Setting it marks only this property changed.
      set { if (null != Model && !string.Equals(Model.AlleNamen,value))
          { lock (Model.Lock) { Model.AlleNamen = value; }
              NotifyOfPropertyChange("AlleNamen"); IsChanged = true; } }
    }

    /// <summary>
    ///Gets or sets the property value for the corresponding model property 'AlleVornamen'.
    /// </summary>
    /// <value>
    /// The property value.
    /// </value>
    public String AlleVornamen
    {
      get { if (null != Model) lock (Model.Lock)  { return Model.AlleVornamen; } return default(string); }
      // AlleVornamen is likewise stored directly. Editing WeitereVornamen does not update it here.
      set { if (null != Model && !string.Equals(Model.AlleVornamen,value))
          { lock (Model.Lock) { Model.AlleVornamen = value; }
              NotifyOfPropertyChange("AlleVornamen"); IsChanged = true; } }
    }
  }
}

#pragma warning restore 1591
