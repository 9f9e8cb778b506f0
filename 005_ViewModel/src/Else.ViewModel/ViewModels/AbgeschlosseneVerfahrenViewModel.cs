/*
 * Drives a screen with two editable lists, ErmittlungsStrafverfahren and Disziplinarmassnahmen,
 * each paired with a nullable Keine flag stored on the model. Assigning Model rebuilds both
 * ViewModelItemCollections over the model's lists, then builds state rules that enable or show the
 * new, remove and detail controls from the flag and the current selection. Every collection event
 * reattaches ParentModel on the items, marks IsChanged and passes through OnCollectionChanged,
 * which turns an unset flag into false once its list holds items. Scalar properties read and write
 * the model under Model.Lock, and validation goes to Validator only for names that IsModelProperty
 * accepts.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Else.Base.Validation;
using Caliburn.Micro;
using Else.WpfBase.Utils;
using Else.Model.Models;
using Else.Model.Items;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.ResourceLib.Properties;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.MessageBoxHandler;
using Else.WpfBase.Authorization;

namespace Else.ViewModel.ViewModels
{
  /// <summary>
  /// Implements IModelContainer, so the containing view model can reach Model, the item Collections
  /// and the (empty) SubViewModels through the interface.
  /// </summary>
  public class AbgeschlosseneVerfahrenViewModel : ValidatableScreen, IAbgeschlosseneVerfahren, IModelContainer
  {
    #region construction and initialization

    public AbgeschlosseneVerfahrenViewModel()
    {
      InitializeViewModel();

      // Each flag is registered against its collection, flag first and collection second, so the
      // two are tied together for the base class.
      AddPropertyDependency(() => this.KeineErmittlungsStrafverfahren,
                            () => this.ErmittlungsStrafverfahren);
      AddPropertyDependency(() => this.KeineDisziplinarmassnahmen,
                            () => this.Disziplinarmassnahmen);
    }

    #region event handling

    /// <summary>
    /// Receives the collection name from the VMICollectionChanged handlers. When a list holds at
    /// least one item and its flag is null, the flag becomes false; a flag already true or false is
    /// left alone. Example: flag null, one item added, Count 1, so the flag is set to false, its
    /// setter notifies and marks IsChanged, then the notification below fires again. The
    /// notification is raised in every case for that list, so bindings re-read the flag.
    /// </summary>
    protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
    {
      base.OnCollectionChanged(propertyName, itemPropertyName);

      // CSUtils.PN yields the property name, which must equal the literal
      // "ErmittlungsStrafverfahren" passed by the handler for this branch to run.
      if (propertyName.Equals(CSUtils.PN(() => this.ErmittlungsStrafverfahren)))
      {
        if (this.ErmittlungsStrafverfahren.Count > 0)
        {
          if (!this.KeineErmittlungsStrafverfahren.HasValue)
          {
            this.KeineErmittlungsStrafverfahren = false;
          }
        }
        NotifyOfPropertyChange(() => KeineErmittlungsStrafverfahren);
      }
      if (propertyName.Equals(CSUtils.PN(() => this.Disziplinarmassnahmen)))
      {
        if (this.Disziplinarmassnahmen.Count > 0)
        {
          if (!this.KeineDisziplinarmassnahmen.HasValue)
          {
            this.KeineDisziplinarmassnahmen = false;
          }
        }
        NotifyOfPropertyChange(() => KeineDisziplinarmassnahmen);
      }
    }

    #region Model specific event handling

    /// <summary>
    /// Runs after LoadModelData in the Model setter, so the rules below see the new collections and
    /// flags; each new non-null model replaces every rule field with fresh objects.
    /// </summary>
    protected override void OnModelLoaded()
    {
      base.OnModelLoaded();

      if (this.Model != null)
      {
        InitUIStateRules();
      }
    }
    #endregion

    private void InitUIStateRules()
    {
      // Enabled unless the flag is true; GetValueOrDefault(false) makes null count as false.
      // Example: flag null gives false, negated to true, so the list stays editable.
      statePenaltyEnabled = new StateRule
      {
        Rule = () => { return !KeineErmittlungsStrafverfahren.GetValueOrDefault(false); }
      };
      statePenaltyEnabled.AddObservedProperty(this, () => KeineErmittlungsStrafverfahren);
      // The new button depends only on the state rule, registered via AddStateValue so it follows
      // that rule's value.
      uiPenaltyNew = new UIStateValue(UIStateKeyPenaltyNew)
      {
        Rule = () => { return statePenaltyEnabled.Value; }
      };
      uiPenaltyNew.AddStateValue(statePenaltyEnabled);
      // Remove and detail also need a selection, so they observe SelectedPenaltyItem, whose setter
      // raises the notification they listen for.
      uiPenaltyRemove = new UIStateValue(UIStateKeyPenaltyRemove)
      {
        Rule = () => { return statePenaltyEnabled.Value && SelectedPenaltyItem != null; }
      };
      uiPenaltyRemove.AddStateValue(statePenaltyEnabled);
      uiPenaltyRemove.AddObservedProperty(this, () => SelectedPenaltyItem);
      uiPenaltyDetail = new UIStateValue(UIStateKeyPenaltyDetail)
      {
        Rule = () => { return statePenaltyEnabled.Value && SelectedPenaltyItem != null; }
      };
      uiPenaltyDetail.AddStateValue(statePenaltyEnabled);
      uiPenaltyDetail.AddObservedProperty(this, () => SelectedPenaltyItem);
      // Visibility uses the same condition as the state rule but observes the flag directly, with
      // UIStateFlag.Visible instead of the default flag.
      uiPenaltyVisiblityDetail = new UIStateValue(UIStateKeyPenalties, UIStateFlag.Visible)
      {
        Rule = () => { return !KeineErmittlungsStrafverfahren.GetValueOrDefault(false); }
      };
      uiPenaltyVisiblityDetail.AddObservedProperty(this, () => KeineErmittlungsStrafverfahren);

      // Same arrangement as the block above, driven by KeineDisziplinarmassnahmen and
      // SelectedActionItem.
      stateActionEnabled = new StateRule
      {
        Rule = () => { return !KeineDisziplinarmassnahmen.GetValueOrDefault(false); }
      };
      stateActionEnabled.AddObservedProperty(this, () => KeineDisziplinarmassnahmen);
      uiActionNew = new UIStateValue(UIStateKeyActionNew)
      {
        Rule = () => { return stateActionEnabled.Value; }
      };
      uiActionNew.AddStateValue(stateActionEnabled);
      uiActionRemove = new UIStateValue(UIStateKeyActionRemove)
      {
        Rule = () => { return stateActionEnabled.Value && SelectedActionItem != null; }
      };
      uiActionRemove.AddStateValue(stateActionEnabled);
      uiActionRemove.AddObservedProperty(this, () => SelectedActionItem);
      uiActionDetail = new UIStateValue(UIStateKeyActionDetail)
      {
        Rule = () => { return stateActionEnabled.Value && SelectedActionItem != null; }
      };
      uiActionDetail.AddStateValue(stateActionEnabled);
      uiActionDetail.AddObservedProperty(this, () => SelectedActionItem);
      uiActionVisiblityDetail = new UIStateValue(UIStateKeyActions, UIStateFlag.Visible)
      {
        Rule = () => { return !KeineDisziplinarmassnahmen.GetValueOrDefault(false); }
      };
      uiActionVisiblityDetail.AddObservedProperty(this, () => KeineDisziplinarmassnahmen);
    }

    #endregion

    #endregion

    #region model access
    #region UI state

    /// <summary>
    /// The UIStateKey properties below map UIStateKeys constants through this instance's context;
    /// the same getters are passed to the UIStateValue constructors, so the view and the rules use
    /// identical key strings.
    /// </summary>
    private UIStateContext uiStateContext = new UIStateContext();
    private StateRule statePenaltyEnabled;
    private UIStateValue uiPenaltyNew;
    private UIStateValue uiPenaltyRemove;
    private UIStateValue uiPenaltyDetail;
    private UIStateValue uiPenaltyVisiblityDetail;
    private StateRule stateActionEnabled;
    private UIStateValue uiActionNew;
    private UIStateValue uiActionRemove;
    private UIStateValue uiActionDetail;
    private UIStateValue uiActionVisiblityDetail;

    public string UIStateKeyPenaltyNew { get { return uiStateContext.GetContextKey(UIStateKeys.PenaltyNew); } }
    public string UIStateKeyPenaltyRemove { get { return uiStateContext.GetContextKey(UIStateKeys.PenaltyRemove); } }
    public string UIStateKeyPenaltyDetail { get { return uiStateContext.GetContextKey(UIStateKeys.PenaltyDetail); } }
    public string UIStateKeyPenalties { get { return uiStateContext.GetContextKey(UIStateKeys.Penalties); } }
    public string UIStateKeyActionNew { get { return uiStateContext.GetContextKey(UIStateKeys.ActionNew); } }
    public string UIStateKeyActionRemove { get { return uiStateContext.GetContextKey(UIStateKeys.ActionRemove); } }
    public string UIStateKeyActionDetail { get { return uiStateContext.GetContextKey(UIStateKeys.ActionDetail); } }
    public string UIStateKeyActions { get { return uiStateContext.GetContextKey(UIStateKeys.Actions); } }

    #endregion

    private ErmittlungsStrafVerfahrenViewItem selectedPenaltyItem;

    /// <summary>
    /// Notifies only when the reference changes; the remove and detail rules observe this property.
    /// </summary>
    public ErmittlungsStrafVerfahrenViewItem SelectedPenaltyItem
    {
      get
      {
        return selectedPenaltyItem;
      }

      set
      {
        if (selectedPenaltyItem != value)
        {
          selectedPenaltyItem = value;
          this.NotifyOfPropertyChange(() => SelectedPenaltyItem);
        }
      }
    }

    /// <summary>
    /// ParentModel is set before the add, and the add raises VMICollectionChanged, which attaches
    /// again, marks IsChanged and may set the flag to false. Selecting the item is deferred to
    /// ApplicationIdle priority, so it runs after the dispatcher has processed the add.
    /// </summary>
    public void NewPenalty()
    {
      ErmittlungsStrafVerfahrenViewItem newItem = new ErmittlungsStrafVerfahrenViewItem();
      newItem.ModelItem.ParentModel = this.Model;
      lock (Lock)
      {
        this.ErmittlungsStrafverfahren.Add(newItem);
      }
      WpfUtils.InvokeDelayed(
          (t, i) => { t.SelectedPenaltyItem = i; },
          this, newItem, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// async void, so callers cannot await it. An item whose CheckEmpty returns false has content
    /// and needs a Yes before removal; an empty item is removed without asking. A null selection
    /// does nothing, and the selection is not cleared here.
    /// </summary>
    public async void RemovePenalty()
    {
      ErmittlungsStrafVerfahrenViewItem selItem = this.SelectedPenaltyItem;

      if (selItem != null)
      {
        EmptyCheckContext ctx = new EmptyCheckContext();
        if (!selItem.ModelItem.CheckEmpty(ctx))
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null,
             $"{Resources.const_selektierte_ErmittlungsStrafVerfahren_entfernen}") == MBResult.No)
          {
            return;
          }
        }
        lock (Lock)
        {
          this.ErmittlungsStrafverfahren.Remove(selItem);
        }
      }
    }

    /// <summary>
    /// Acts only when the list has items and the flag currently reads true. Answering No resets the
    /// flag to false and keeps the items; Yes clears the list. Example: two items, flag set true,
    /// answer No, flag back to false, both items stay. With an empty list the flag is left as set.
    /// </summary>
    public async void NoPenalties()
    {
      if (ErmittlungsStrafverfahren != null && ErmittlungsStrafverfahren.Count > 0)
      {
        if (KeineErmittlungsStrafverfahren.GetValueOrDefault(false))
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null,
                                    $"{Resources.const_alle_ErmittlungsStrafVerfahren_entfernen}") == MBResult.No)
          {
            KeineErmittlungsStrafverfahren = false;
          }
          else
          {
            lock (Lock)
            {
              this.ErmittlungsStrafverfahren.Clear();
            }
          }
        }
      }
    }

    private VerfahrenViewItem selectedActionItem;

    public VerfahrenViewItem SelectedActionItem
    {
      get
      {
        return selectedActionItem;
      }

      set
      {
        if (selectedActionItem != value)
        {
          selectedActionItem = value;
          this.NotifyOfPropertyChange(() => SelectedActionItem);
        }
      }
    }

    public void NewAction()
    {
      VerfahrenViewItem newItem = new VerfahrenViewItem();
      newItem.ModelItem.ParentModel = this.Model;
      lock (Lock)
      {
        this.Disziplinarmassnahmen.Add(newItem);
      }
      WpfUtils.InvokeDelayed(
          (t, i) => { t.SelectedActionItem = i; },
          this, newItem, DispatcherPriority.ApplicationIdle);
    }

    public async void RemoveAction()
    {
      VerfahrenViewItem selItem = this.SelectedActionItem;

      if (selItem != null)
      {
        EmptyCheckContext ctx = new EmptyCheckContext();
        if (!selItem.ModelItem.CheckEmpty(ctx))
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null,
             $"{Resources.const_selektierte_Diziplinarmassnahme_entfernen}") == MBResult.No)
          {
            return;
          }
        }
        lock (Lock)
        {
          this.Disziplinarmassnahmen.Remove(selItem);
        }
      }
    }

    public async void NoActions()
    {
      if (Disziplinarmassnahmen != null && Disziplinarmassnahmen.Count > 0)
      {
        if (KeineDisziplinarmassnahmen.GetValueOrDefault(false))
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null,
                                    $"{Resources.const_alle_Diziplinarmassnahmen_entfernen}") == MBResult.No)
          {
            KeineDisziplinarmassnahmen = false;
          }
          else
          {
            lock (Lock)
            {
              this.Disziplinarmassnahmen.Clear();
            }
          }
        }
      }
    }

    /// <summary>
    /// Names whose values live on the model and go to Validator; null or empty returns false, and
    /// matching is case-sensitive. A new model property needs a case here to be validated per
    /// property.
    /// </summary>
    public static bool IsModelProperty(string propertyName)
    {
      if (!string.IsNullOrEmpty(propertyName))
      {
        switch (propertyName)
        {
          case "KeineErmittlungsStrafverfahren":
            return true;
          case "ErmittlungsStrafverfahren":
            return true;
          case "KeineDisziplinarmassnahmen":
            return true;
          case "Disziplinarmassnahmen":
            return true;
          case "DocumentId":
            return true;
        }
      }
      return false;
    }

    private AbgeschlosseneVerfahrenModel model;

    /// <summary>
    /// Order matters: store, notify, mark changed, rebuild collections and hook their handlers,
    /// then build the state rules that read them. Assigning the same reference does nothing;
    /// assigning null keeps the existing collections because LoadModelData skips them.
    /// </summary>
    public AbgeschlosseneVerfahrenModel Model
    {
      get
      {
        return model;
      }
      set
      {
        if (model != value)
        {
          this.model = value;
          NotifyOfPropertyChange(() => Model);
          IsChanged = true;
          LoadModelData();
          OnModelLoaded();
        }
      }
    }

    /// <summary>
    /// The cast throws InvalidCastException for any other IModel type; null passes through.
    /// </summary>
    IModel IModelContainer.Model
    {
      get
      {
        return this.Model;
      }

      set
      {
        this.Model = (AbgeschlosseneVerfahrenModel)value;
      }
    }

    public IModelContainer ParentViewModel { get; set; }

    /// <summary>
    /// No child containers; a new empty array is returned on each read.
    /// </summary>
    public IEnumerable<IModelContainer> SubViewModels
    {
      get
      {
        return new IModelContainer[] { };
      }
    }

    public int CollectionModifiedCount { get; set; }

    /// <summary>
    /// Yielded lazily in a fixed order, so each enumeration returns the current collection
    /// instances, which are null before a model is loaded.
    /// </summary>
    public IEnumerable<IList> Collections
    {
      get
      {
        yield return ErmittlungsStrafverfahren;
        yield return Disziplinarmassnahmen;
      }
    }

    private void InitializeViewModel()
    {
    }

    /// <summary>
    /// Each collection receives the model and the name of the model list it wraps; that string must
    /// match the model's property name.
    /// </summary>
    private void LoadModelData()
    {
      if (this.Model != null)
      {
        ErmittlungsStrafverfahren = new ViewModelItemCollection<ErmittlungsStrafVerfahrenViewItem, ErmittlungsStrafVerfahrenItem, List<ErmittlungsStrafVerfahrenItem>>(this.Model, "ErmittlungsStrafverfahren");
        ErmittlungsStrafverfahren.VMICollectionChanged += ErmittlungsStrafverfahren_VMICollectionChanged;
        Disziplinarmassnahmen = new ViewModelItemCollection<VerfahrenViewItem, VerfahrenItem, List<VerfahrenItem>>(this.Model, "Disziplinarmassnahmen");
        Disziplinarmassnahmen.VMICollectionChanged += Disziplinarmassnahmen_VMICollectionChanged;
      }
    }

    /// <summary>
    /// Reads under Model.Lock and returns null while no model is set. The setter compares with
    /// object.Equals, so null equal to null is no change; it writes under the lock, then notifies
    /// and marks IsChanged outside it. Without a model the setter does nothing.
    /// </summary>
    public bool? KeineErmittlungsStrafverfahren
    {
      get
      {
        if (this.Model != null)
        {
          lock (this.Model.Lock)
          {
            return this.Model.KeineErmittlungsStrafverfahren;
          }
        }
        return null;
      }
      set
      {
        if (this.Model != null && !object.Equals(this.Model.KeineErmittlungsStrafverfahren, value))
        {
          lock (this.Model.Lock)
          {
            this.Model.KeineErmittlungsStrafverfahren = value;
          }
          NotifyOfPropertyChange(() => KeineErmittlungsStrafverfahren);
          IsChanged = true;
        }
      }
    }

    private ViewModelItemCollection<ErmittlungsStrafVerfahrenViewItem, ErmittlungsStrafVerfahrenItem, List<ErmittlungsStrafVerfahrenItem>> _ErmittlungsStrafverfahren;

    public ViewModelItemCollection<ErmittlungsStrafVerfahrenViewItem, ErmittlungsStrafVerfahrenItem, List<ErmittlungsStrafVerfahrenItem>> ErmittlungsStrafverfahren
    {
      get
      {
        return _ErmittlungsStrafverfahren;
      }
      // Marks IsChanged and notifies on every assignment, even of the same instance; only
      // LoadModelData assigns it.
      private set
      {
        _ErmittlungsStrafverfahren = value;
        IsChanged = true;
        NotifyOfPropertyChange(() => ErmittlungsStrafverfahren);
      }
    }

    /// <summary>
    /// Old items are detached before new ones are attached, so an item present in both ends with
    /// ParentModel set. Structural changes, and item changes to a model property, mark IsChanged
    /// and reach OnCollectionChanged. Changes to HasErrors, AllErrors or AllErrorsSorted that are
    /// not model properties are re-raised under the same name on this view model, so its error
    /// display refreshes; any other item property change is ignored.
    /// </summary>
    private void ErmittlungsStrafverfahren_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
    {
      ErmittlungsStrafverfahren_DetachModel(e.OldItems);
      ErmittlungsStrafverfahren_AttachModel(e.NewItems);
      if (ErmittlungsStrafVerfahrenViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
      {
        IsChanged = true;
        OnCollectionChanged("ErmittlungsStrafverfahren", e.ModifiedItemPropertyName);
      }
      else if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
      {
        NotifyOfPropertyChange(e.ModifiedItemPropertyName);
      }
    }

    /// <summary>
    /// The foreach cast throws if an entry is not an ErmittlungsStrafVerfahrenViewItem.
    /// </summary>
    private void ErmittlungsStrafverfahren_AttachModel(System.Collections.IEnumerable items)
    {
      if (items != null)
      {
        foreach (ErmittlungsStrafVerfahrenViewItem item in items)
        {
          item.ModelItem.ParentModel = this.Model;
        }
      }
    }

    /// <summary>
    /// Clears the back reference of removed items so they no longer point at this model.
    /// </summary>
    private void ErmittlungsStrafverfahren_DetachModel(System.Collections.IEnumerable items)
    {
      if (items != null)
      {
        foreach (ErmittlungsStrafVerfahrenViewItem item in items)
        {
          item.ModelItem.ParentModel = null;
        }
      }
    }

    /// <summary>
    /// Same pattern as KeineErmittlungsStrafverfahren: locked read, null without model, change-only
    /// write followed by notify and IsChanged.
    /// </summary>
    public bool? KeineDisziplinarmassnahmen
    {
      get
      {
        if (this.Model != null)
        {
          lock (this.Model.Lock)
          {
            return this.Model.KeineDisziplinarmassnahmen;
          }
        }
        return null;
      }
      set
      {
        if (this.Model != null && !object.Equals(this.Model.KeineDisziplinarmassnahmen, value))
        {
          lock (this.Model.Lock)
          {
            this.Model.KeineDisziplinarmassnahmen = value;
          }
          NotifyOfPropertyChange(() => KeineDisziplinarmassnahmen);
          IsChanged = true;
        }
      }
    }

    private ViewModelItemCollection<VerfahrenViewItem, VerfahrenItem, List<VerfahrenItem>> _Disziplinarmassnahmen;

    /// <summary>
    /// Same rule as the other collection property: always marks IsChanged and notifies, assigned
    /// only from LoadModelData.
    /// </summary>
    public ViewModelItemCollection<VerfahrenViewItem, VerfahrenItem, List<VerfahrenItem>> Disziplinarmassnahmen
    {
      get
      {
        return _Disziplinarmassnahmen;
      }
      private set
      {
        _Disziplinarmassnahmen = value;
        IsChanged = true;
        NotifyOfPropertyChange(() => Disziplinarmassnahmen);
      }
    }

    /// <summary>
    /// Same routing as the ErmittlungsStrafverfahren handler, using
    /// VerfahrenViewItem.IsModelProperty and the name "Disziplinarmassnahmen".
    /// </summary>
    private void Disziplinarmassnahmen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
    {
      Disziplinarmassnahmen_DetachModel(e.OldItems);
      Disziplinarmassnahmen_AttachModel(e.NewItems);
      if (VerfahrenViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
      {
        IsChanged = true;
        OnCollectionChanged("Disziplinarmassnahmen", e.ModifiedItemPropertyName);
      }
      else if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
      {
        NotifyOfPropertyChange(e.ModifiedItemPropertyName);
      }
    }

    /// <summary>
    /// Sets ParentModel to the current Model; the cast throws for any other item type.
    /// </summary>
    private void Disziplinarmassnahmen_AttachModel(System.Collections.IEnumerable items)
    {
      if (items != null)
      {
        foreach (VerfahrenViewItem item in items)
        {
          item.ModelItem.ParentModel = this.Model;
        }
      }
    }

    /// <summary>
    /// Clears ParentModel on items leaving the list.
    /// </summary>
    private void Disziplinarmassnahmen_DetachModel(System.Collections.IEnumerable items)
    {
      if (items != null)
      {
        foreach (VerfahrenViewItem item in items)
        {
          item.ModelItem.ParentModel = null;
        }
      }
    }

    /// <summary>
    /// string.Equals compares ordinally and treats two nulls as equal, so assigning null over null
    /// is no change.
    /// </summary>
    public string DocumentId
    {
      get
      {
        if (this.Model != null)
        {
          lock (this.Model.Lock)
          {
            return this.Model.DocumentId;
          }
        }
        return null;
      }
      set
      {
        if (this.Model != null && !string.Equals(this.Model.DocumentId, value))
        {
          lock (this.Model.Lock)
          {
            this.Model.DocumentId = value;
          }
          NotifyOfPropertyChange(() => DocumentId);
          IsChanged = true;
        }
      }
    }

    /// <summary>
    /// A null result means this level reports nothing for names outside IsModelProperty or while no
    /// model is set.
    /// </summary>
    protected override ValidationResult OnValidateModelProperty(string propertyName)
    {
      if (this.Model != null && IsModelProperty(propertyName))
      {
        return Validator.ValidateProperty(this.Model, propertyName);
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Validates the whole model object through Validator.
    /// </summary>
    protected override ValidationResult OnValidateModel()
    {
      return Validator.ValidateObject(this.Model);
    }
    #endregion

  }
}
