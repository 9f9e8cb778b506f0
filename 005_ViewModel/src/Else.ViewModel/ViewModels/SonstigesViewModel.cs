/*
 * Wraps a SonstigesModel for a WPF view. Assigning Model rebuilds the FruehereUeberpruefungen item
 * collection from the model's list and then builds the UI-state rules for the New, Remove and
 * Detail commands and for list visibility. Scalar properties read and write straight through to
 * the model under its lock, and only a real change raises a notification and sets IsChanged.
 * VorherigeUeberpruefung and the list are kept in step both ways. Adding items while the flag is
 * unset sets it to true, and switching the flag to false clears the list, asking first if any item
 * holds data. Until a model is assigned, FruehereUeberpruefungen is null and the state rules do
 * not exist.
 */
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Else.WpfBase;
using Caliburn.Micro;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using System;
using Else.Base.MessageBoxHandler;
using Else.ResourceLib.Properties;
using System.Windows.Threading;
using Else.WpfBase.Utils;
namespace Else.ViewModel.ViewModels
{
  public class SonstigesViewModel : ValidatableScreen, Interfaces.ISonstiges
  {
    /// <summary>
    /// Turns the four UIStateKeys into the context-specific key strings that the UI-state values
    /// below register under.
    /// </summary>
    private WpfBase.Authorization.UIStateContext uiStateContext = new WpfBase.Authorization.UIStateContext();
    /// <summary>
    /// Shared rule that New, Remove and Detail all depend on; it is true when
    /// VorherigeUeberpruefung is true or still unset.
    /// </summary>
    private WpfBase.Authorization.StateRule stateEnabled;
    private WpfBase.Authorization.UIStateValue uiMiscNew;
    private WpfBase.Authorization.UIStateValue uiMiscRemove;
    private WpfBase.Authorization.UIStateValue uiMiscDetail;
    private WpfBase.Authorization.UIStateValue uiVisibilityMiscDetail;
    public SonstigesViewModel()
    {
      InitializeViewModel();
      AddPropertyDependency(() => VorherigeUeberpruefung, () => FruehereUeberpruefungen, false);
      // Listening to its own PropertyChanged lets Self_PropertyChanged react when
      // VorherigeUeberpruefung is switched to false.
      PropertyChanged += Self_PropertyChanged;
    }
    protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
    {
      base.OnCollectionChanged(propertyName, itemPropertyName);
      // Reacts only to changes of this collection; the name comes from an expression, so it
      // follows a rename of the property.
      if (propertyName.Equals(CSUtils.PN<ViewModelItemCollection<FruehereUeberpruefungViewItem, FruehereUeberpruefungItem, List<FruehereUeberpruefungItem>>>(() => FruehereUeberpruefungen)))
      {
        if (FruehereUeberpruefungen.Count > 0)
        {
          // Only an unset flag is promoted: null with one or more items becomes true, while an
          // explicit false stays false.
          if (!VorherigeUeberpruefung.HasValue)
          {
            VorherigeUeberpruefung = true;
          }
        }
        // Raised even when the flag did not change, so bound views re-read it after every
        // structural change of the list.
        NotifyOfPropertyChange(() => VorherigeUeberpruefung);
      }
    }
    protected override void OnModelLoaded()
    {
      base.OnModelLoaded();
      // Rules are only built for a real model; assigning null keeps the previously built rules.
      if (Model != null)
      {
        InitUIStateRules();
      }
    }
    private void InitUIStateRules()
    {
      // GetValueOrDefault(true) treats an unset flag as enabled: null gives true, true gives true,
      // false gives false.
      stateEnabled = new StateRule { Rule = () => VorherigeUeberpruefung.GetValueOrDefault(true) };
      stateEnabled.AddObservedProperty(this, () => VorherigeUeberpruefung);
      uiMiscNew = new UIStateValue(UIStateKeyMiscNew, UIStateFlag.Enabled) { Rule = () => stateEnabled.Value };
      uiMiscNew.AddStateValue(stateEnabled);
      // Remove and Detail also need a selection; observing SelectedItem makes them re-evaluate
      // whenever the selection changes.
      uiMiscRemove = new UIStateValue(UIStateKeyMiscRemove, UIStateFlag.Enabled) { Rule = () => stateEnabled.Value && SelectedItem != null };
      uiMiscRemove.AddStateValue(stateEnabled);
      uiMiscRemove.AddObservedProperty(this, () => SelectedItem);
      uiMiscDetail = new UIStateValue(UIStateKeyMiscDetail, UIStateFlag.Enabled) { Rule = () => stateEnabled.Value && SelectedItem != null };
      uiMiscDetail.AddStateValue(stateEnabled);
      uiMiscDetail.AddObservedProperty(this, () => SelectedItem);

      // Unlike stateEnabled this defaults to false, so with an unset flag the list stays hidden
      // while New is already enabled.
      uiVisibilityMiscDetail = new UIStateValue(UIStateKeyMiscs, UIStateFlag.Visible) { Rule = () => VorherigeUeberpruefung.GetValueOrDefault(false) };
      uiVisibilityMiscDetail.AddObservedProperty(this, () => VorherigeUeberpruefung);
    }
    public string UIStateKeyMiscNew
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.MiscNew); }
    }
    public string UIStateKeyMiscRemove
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.MiscRemove); }
    }
    public string UIStateKeyMiscDetail
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.MiscDetail); }
    }
    public string UIStateKeyMiscs
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.Miscs); }
    }

    private FruehereUeberpruefungViewItem selectedItem;
    public FruehereUeberpruefungViewItem SelectedItem
    {
      get { return selectedItem; }
      set
      {
        // Reference comparison; setting the same item again raises no notification.
        if (selectedItem != value)
        {
          selectedItem = value;
          NotifyOfPropertyChange(() => SelectedItem);
        }
      }
    }
    public void NewMisc()
    {
      var item = new FruehereUeberpruefungViewItem();
      // Parent is set before adding; the attach handler sets it again when the collection reports
      // the new item.
      item.ModelItem.ParentModel = this.Model;
      lock (Lock)
      {
        // Collection changes are made under the base-class Lock, as in RemoveMisc and the clear
        // below.
        FruehereUeberpruefungen.Add(item);
      }
      // Selection is deferred until the dispatcher reaches ApplicationIdle, so it happens after
      // the add has been processed by pending UI work.
      WpfUtils.InvokeDelayed<SonstigesViewModel, FruehereUeberpruefungViewItem>((t, i) => { t.SelectedItem = i; }, this, item, DispatcherPriority.ApplicationIdle);
    }
    /// <summary>
    /// Does nothing without a selection; an item whose model is empty is removed without asking.
    /// </summary>
    public async void RemoveMisc()
    {
      var item = SelectedItem;
      if (item != null)
      {
        if (!item.ModelItem.IsEmpty)
        {
          var result = await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_selektierte_fruehere_Ueberpruefung_entfernen);
          // Only an explicit No cancels; any other answer goes on to remove the item.
          if (result == MBResult.No)
          {
            return;
          }
        }
        lock (Lock)
        {
          FruehereUeberpruefungen.Remove(item);
        }
      }
    }
    private async void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals(CSUtils.PN(() => VorherigeUeberpruefung)))
      {
        // Fires only for an explicit false (null counts as true) and only when there is something
        // to clear.
        if (!VorherigeUeberpruefung.GetValueOrDefault(true) && FruehereUeberpruefungen.Count > 0)
        {
          // Confirmation is asked only if at least one item has data; a list of empty items is
          // cleared silently.
          if (HatFruehereUeberpruefungenDaten)
          {
            if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_frueheren_Ueberpruefungen_entfernen) == MBResult.No)
            {
              // Setting true raises PropertyChanged again and re-enters this handler, but the
              // false check then fails, so nothing more happens.
              VorherigeUeberpruefung = true;
              return;
            }
          }
          lock (Lock)
          {
            FruehereUeberpruefungen.Clear();
          }
        }
      }
    }
    /// <summary>
    /// Returns true at the first item with a non-null, non-empty model; a null or empty collection
    /// gives false.
    /// </summary>
    private bool HatFruehereUeberpruefungenDaten { get { bool hasData = false; if (FruehereUeberpruefungen != null && FruehereUeberpruefungen.Count > 0) { foreach (var item in FruehereUeberpruefungen) { if (item.ModelItem != null && !item.ModelItem.IsEmpty) { return true; } } } return hasData; } }
    /// <summary>
    /// Prüft, ob propertyName eine Model-Property ist
    /// </summary>
    /// <param name="propertyName">Zu prüfender Property-Name</param>
    /// <returns>True, falls es eine Model-Property ist, andernfalls False</returns>
    public static bool IsModelProperty(string propertyName)
    {
      // Null or empty names give false; the switch compares names exactly, so case must match.
      if (!string.IsNullOrEmpty(propertyName))
      {
        switch (propertyName)
        {
          case nameof(SonstigeUmstaende):
            return true;
          case nameof(Gespraech):
            return true;
          case nameof(VorherigeUeberpruefung):
            return true;
          case nameof(FruehereUeberpruefungen):
            return true;
          case nameof(DocumentId):
            return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Das Model des View-Models
    /// </summary>
    private SonstigesModel model;
    /// <summary>
    /// Order matters: LoadModelData must build the collection before OnModelLoaded creates the
    /// rules; assigning null leaves the old collection in place.
    /// </summary>
    public SonstigesModel Model
    {
      get { return model; }
      set
      {
        if (model != value)
        {
          model = value;
          base.NotifyOfPropertyChange("Model");
          IsChanged = true;
          LoadModelData();
          OnModelLoaded();
        }
      }
    }
    /// <summary>
    /// Non-generic access casts, so any model that is not a SonstigesModel throws
    /// InvalidCastException; null passes through.
    /// </summary>
    IModel IModelContainer.Model { get => Model; set => Model = (SonstigesModel)value; }
    /// <summary>
    /// Das übergeordnete ViewModel
    /// </summary>
    public IModelContainer ParentViewModel { get; set; }
    /// <summary>
    /// Eine Aufzählung der untergeordneten ViemModel
    /// </summary>
    public IEnumerable<IModelContainer> SubViewModels
    {
      // No child view models; a new empty array is returned on each call.
      get { return new IModelContainer[] { }; }
    }
    /// <summary>
    /// Die Anzahl der geänderten Elemente in der letzten tiefen Prüfung
    /// </summary>
    public int CollectionModifiedCount { get; set; }

    public IEnumerable<IList> Collections
    {
      get
      {
        // Yields the current collection, which is null before a model has been assigned.
        yield return this.FruehereUeberpruefungen;
      }
    }
    /// <summary>
    /// Property-Initialisierung im ViewModel
    /// </summary>
    private void InitializeViewModel()
    {
    
    }
    /// <summary>
    /// Alle ViewModelItemCollection´s und deren Events im ViewModel initialisieren
    /// </summary>
    private void LoadModelData()
    {
      if (Model != null)
      {
        // A new collection is created for each assigned model, wrapping the model's list by its
        // property name.
        FruehereUeberpruefungen = new ViewModelItemCollection<FruehereUeberpruefungViewItem, FruehereUeberpruefungItem, List<FruehereUeberpruefungItem>>(Model, nameof(Model.FruehereUeberpruefungen));
        FruehereUeberpruefungen.VMICollectionChanged += FruehereUeberpruefungen_VMICollectionChanged;
      }
    }
    /// <summary>
    /// Model-Property SonstigeUmstaende
    /// </summary>
    public bool? SonstigeUmstaende
    {
      get
      {
        if (Model == null)
        {
          return null;
        }
        // Reads and writes take the lock of the model's ModelBase so they are serialized with
        // other access to the model.
        lock ((Model as ModelBase).Lock)
        {
          return Model?.SonstigeUmstaende;
        }
      }
      set
      {
        // Nullable Equals compares value and null state; an unchanged value or a missing model
        // does nothing, so IsChanged stays untouched.
        if (Model != null && !(Model.SonstigeUmstaende.Equals(value)))
        {
          lock ((Model as ModelBase).Lock)
          {
            Model.SonstigeUmstaende = value;
          }
          // Notification and IsChanged happen after the lock is released.
          NotifyOfPropertyChange("SonstigeUmstaende");
          IsChanged = true;
        }
      }
    }
    /// <summary>
    /// Model-Property Gespraech
    /// </summary>
    public bool? Gespraech
    {
      get
      {
        if (Model == null)
        {
          return null;
        }
        lock ((Model as ModelBase).Lock)
        {
          return Model?.Gespraech;
        }
      }
      set
      {
        if (Model != null && !(Model.Gespraech.Equals(value)))
        {
          lock ((Model as ModelBase).Lock)
          {
            Model.Gespraech = value;
          }
          NotifyOfPropertyChange("Gespraech");
          IsChanged = true;
        }
      }
    }
    /// <summary>
    /// Model-Property VorherigeUeberpruefung
    /// </summary>
    public bool? VorherigeUeberpruefung
    {
      get
      {
        if (Model == null)
        {
          return null;
        }
        lock ((Model as ModelBase).Lock)
        {
          return Model?.VorherigeUeberpruefung;
        }
      }
      set
      {
        if (Model != null && !(Model.VorherigeUeberpruefung.Equals(value)))
        {
          lock ((Model as ModelBase).Lock)
          {
            Model.VorherigeUeberpruefung = value;
          }
          NotifyOfPropertyChange("VorherigeUeberpruefung");
          IsChanged = true;
        }
      }
    }
    private ViewModelItemCollection<FruehereUeberpruefungViewItem, FruehereUeberpruefungItem, List<FruehereUeberpruefungItem>> _FruehereUeberpruefungen;
    /// <summary>
    /// ViewModel-Property FruehereUeberpruefungen (ViewModel für Model-Property Item)
    /// </summary>
    public ViewModelItemCollection<FruehereUeberpruefungViewItem, FruehereUeberpruefungItem, List<FruehereUeberpruefungItem>> FruehereUeberpruefungen
    {
      get
      {
        return _FruehereUeberpruefungen;
      }
      private set
      {
        // No equality check here: every assignment, even of the same instance, marks the view
        // model changed and notifies.
        _FruehereUeberpruefungen = value;
        IsChanged = true;
        NotifyOfPropertyChange("FruehereUeberpruefungen");
      }
    }
    /// <summary>
    /// Event für Änderung (add, remove, modified, reset) in der ViewModel-Property FruehereUeberpruefungen
    /// </summary>
    /// <param name="sender">Der Auslöser des Events</param>
    /// <param name="e">Die Event-Parameter</param>
    private void FruehereUeberpruefungen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
    {
      // Removed items lose their parent first, then added items get this model, which also covers
      // replace actions.
      FruehereUeberpruefungen_DetachModel(e.OldItems);
      FruehereUeberpruefungen_AttachModel(e.NewItems);
      // Adds, removes and resets, and edits to an item's model properties, mark the view model
      // changed; other item-property edits do not.
      if ((FruehereUeberpruefungViewItem.IsModelProperty(e.ModifiedItemPropertyName)) || (e.Action != NotifyVMICollectionChangedAction.ItemModified))
      {
        IsChanged = true;
        OnCollectionChanged(nameof(FruehereUeberpruefungen), e.ModifiedItemPropertyName);
      }
      else
      {
        // Error-state changes of an item are forwarded under the same name so this view model's
        // own error bindings update.
        if (("HasErrors".Equals(e.ModifiedItemPropertyName)) || ("AllErrors".Equals(e.ModifiedItemPropertyName)) || ("AllErrorsSorted".Equals(e.ModifiedItemPropertyName)))
        {
          NotifyOfPropertyChange(e.ModifiedItemPropertyName);
        }
      }
    }
    /// <summary>
    /// Event, falls neue Elemente der ViewModelItemCollection hinzugefügt werden. (Model wird mit ParentModel gesetzt)
    /// </summary>
    /// <param name="items">Die hinzugefügten Elemente</param>
    private void FruehereUeberpruefungen_AttachModel(IEnumerable items)
    {
      if (items != null)
      {
        // The cast in foreach throws if the collection reports items of another type.
        foreach (FruehereUeberpruefungViewItem item in items)
        {
          item.ModelItem.ParentModel = this.Model;
        }
      }
    }
    /// <summary>
    /// Event, falls Elemente der ViewModelItemCollection entfernt werden. (Model wird mit ParentModel = null gesetzt)
    /// </summary>
    /// <param name="items">Die entfernten Elemente</param>
    private void FruehereUeberpruefungen_DetachModel(IEnumerable items)
    {
      if (items != null)
      {
        foreach (FruehereUeberpruefungViewItem item in items)
        {
          item.ModelItem.ParentModel = null;
        }
      }
    }
    /// <summary>
    /// Model-Property DocumentId
    /// </summary>
    public string DocumentId
    {
      get
      {
        if (Model == null)
        {
          return null;
        }
        lock ((Model as ModelBase).Lock)
        {
          return Model?.DocumentId;
        }
      }
      set
      {
        // string.Equals compares ordinally and treats two nulls as equal, so null to null is no
        // change.
        if (Model != null && !string.Equals(Model.DocumentId, value))
        {
          lock ((Model as ModelBase).Lock)
          {
            Model.DocumentId = value;
          }
          NotifyOfPropertyChange("DocumentId");
          IsChanged = true;
        }
      }
    }
    /// <summary>
    /// Validiert die angegebene Model-Property
    /// </summary>
    /// <param name="propertyName">Der Name der Model-Property</param>
    /// <returns></returns>
    protected override ValidationResult OnValidateModelProperty(string propertyName)
    {
      ValidationResult result = null;
      if (this.Model != null)
      {
        // Each known model property is validated on the model by name; any other name, or a
        // missing model, yields null.
        switch (propertyName)
        {

          case nameof(SonstigeUmstaende):
            result = Validator.ValidateProperty<SonstigesModel>(this.Model, propertyName);
            break;
          case nameof(Gespraech):
            result = Validator.ValidateProperty<SonstigesModel>(this.Model, propertyName);
            break;
          case nameof(VorherigeUeberpruefung):
            result = Validator.ValidateProperty<SonstigesModel>(this.Model, propertyName);
            break;
          case nameof(FruehereUeberpruefungen):
            result = Validator.ValidateProperty<SonstigesModel>(this.Model, propertyName);
            break;
          case nameof(DocumentId):
            result = Validator.ValidateProperty<SonstigesModel>(this.Model, propertyName);
            break;
        }
      }
      return result;
    }
    /// <summary>
    /// Validiert das Model des ViewModels.
    /// </summary>
    /// <returns>Das ValidationResult des Model</returns>
    protected override ValidationResult OnValidateModel()
    {
      // Validates the whole model; unlike the per-property check there is no model null check
      // here.
      return Validator.ValidateObject<SonstigesModel>(this.Model);
    }
  }
}
