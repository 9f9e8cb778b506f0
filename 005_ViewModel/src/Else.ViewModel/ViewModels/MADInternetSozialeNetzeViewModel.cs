/*
 * Collects a person's web presences and social network memberships for one document section, each
 * kept in two parallel lists named Bp and Mbp behind a nullable yes/no flag. Assigning Model
 * builds the four item collections over the model and then, in OnModelLoaded, creates the UI state
 * rules that enable the New, Remove and Detail actions and show or hide each list. Collection
 * events run through the per-list VMICollectionChanged handlers into OnCollectionChanged, which
 * turns a still-unanswered flag into true once entries exist and tells the parent collector that
 * the automatic supplementary entries changed. AutomatischeErgaenzendeAngaben renders the entries
 * as text and splits that text into blocks of at most 2500 counted characters through
 * AngabenBlock. The flag and document properties read and write the model under the model's lock,
 * while list edits take the view model's Lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.ViewModel.Navigator;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Acts as the screen's view model, as the model container the framework walks through
    /// IModelContainer, and as a source of automatic supplementary entries through
    /// IErgaenzendeAngabenProvider.
    /// </summary>
    public class MADInternetSozialeNetzeViewModel :
      ValidatableScreen,
      IMADInternetSozialeNetze,
      IModelContainer,
      IErgaenzendeAngabenProvider
  {
    /// <summary>
    /// Turns UIStateKeys values into the string keys used by every UIStateKey property, so the
    /// state values below and those properties resolve the same key.
    /// </summary>
    private UIStateContext uiStateContext = new UIStateContext();
    /// <summary>
    /// True unless EigeneInternetSeiten is explicitly false; the New, Remove and Detail values of
    /// both web presence lists combine it with their own conditions.
    /// </summary>
    private StateRule stateInternetpraesenzEnabled;
    private UIStateValue uiInternetpraesenzNewBp;
    private UIStateValue uiInternetpraesenzRemoveBp;
    private UIStateValue uiInternetpraesenzDetailBp;
    /// <summary>
    /// Visibility value keyed on the Bp list itself rather than on an action, driven straight from
    /// the flag.
    /// </summary>
    private UIStateValue uiInternetpraesenzVisiblityDetailBp;
    private UIStateValue uiInternetpraesenzNewMbp;
    private UIStateValue uiInternetpraesenzRemoveMbp;
    private UIStateValue uiInternetpraesenzDetailMbp;
    private UIStateValue uiInternetpraesenzVisiblityDetailMbp;
    /// <summary>
    /// Same role as stateInternetpraesenzEnabled, but for the social network lists and
    /// MitgliedschaftSozialeNetze.
    /// </summary>
    private StateRule stateSozialesNetzEnabled;
    private UIStateValue uiSozialesNetzNewBp;
    private UIStateValue uiSozialesNetzRemoveBp;
    private UIStateValue uiSozialesNetzDetailBp;
    private UIStateValue uiSozialesNetzVisiblityDetailBp;
    private UIStateValue uiSozialesNetzNewMbp;
    private UIStateValue uiSozialesNetzRemoveMbp;
    private UIStateValue uiSozialesNetzDetailMbp;
    private UIStateValue uiSozialesNetzVisiblityDetailMbp;

    /// <summary>
    /// All state values stay null until a model is loaded, because they are only created in
    /// InitUIStateRules.
    /// </summary>
    public MADInternetSozialeNetzeViewModel()
    {
      this.InitializeViewModel();
      // Registers each list as dependent on its yes/no flag: the two web presence lists on
      // EigeneInternetSeiten and the two social network lists on MitgliedschaftSozialeNetze.
      this.AddPropertyDependency<bool?, ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>>>((Expression<Func<bool?>>) (() => this.EigeneInternetSeiten), (Expression<Func<ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>>>>) (() => this.InternetpraesenzenBp), false);
      this.AddPropertyDependency<bool?, ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>>>((Expression<Func<bool?>>) (() => this.EigeneInternetSeiten), (Expression<Func<ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>>>>) (() => this.InternetpraesenzenMbp), false);
      this.AddPropertyDependency<bool?, ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>>>((Expression<Func<bool?>>) (() => this.MitgliedschaftSozialeNetze), (Expression<Func<ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>>>>) (() => this.SozialeNetzeBp), false);
      this.AddPropertyDependency<bool?, ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>>>((Expression<Func<bool?>>) (() => this.MitgliedschaftSozialeNetze), (Expression<Func<ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>>>>) (() => this.SozialeNetzeMbp), false);
    }

    /// <summary>
    /// Runs from the Model setter after LoadModelData. Rules are built only when a model exists
    /// because every rule reads the flags through Model; each new model replaces all state fields
    /// with fresh instances.
    /// </summary>
    protected override void OnModelLoaded()
    {
      base.OnModelLoaded();
      if (this.Model == null)
        return;
      this.InitUIStateRules();
    }

    /// <summary>
    /// Handles changes for any of the four lists. If either list of a pair holds entries and its
    /// flag is still null, the flag becomes true, so adding a first item answers the question
    /// implicitly; an explicit false is left alone. The flag notification is raised even when the
    /// value did not change so that dependents re-read it.
    /// </summary>
    protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
    {
      base.OnCollectionChanged(propertyName, itemPropertyName);
      // Records whether one of the four lists caused the call; only then is the parent collector
      // told to rebuild its automatic entries.
      bool flag = false;
      if (propertyName.Equals(CSUtils.PN((Expression<Func<ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>>>>) (() => this.InternetpraesenzenBp))) || propertyName.Equals(CSUtils.PN((Expression<Func<ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>>>>) (() => this.InternetpraesenzenMbp))))
      {
        if (this.InternetpraesenzenBp.Count > 0 || this.InternetpraesenzenMbp.Count > 0)
        {
          if (!this.EigeneInternetSeiten.HasValue)
            this.EigeneInternetSeiten = new bool?(true);
        }
        this.NotifyOfPropertyChange((Expression<Func<bool?>>) (() => this.EigeneInternetSeiten));
        flag = true;
      }
      else if (propertyName.Equals(CSUtils.PN((Expression<Func<ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>>>>) (() => this.SozialeNetzeBp))) || propertyName.Equals(CSUtils.PN((Expression<Func<ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>>>>) (() => this.SozialeNetzeMbp))))
      {
        if (this.SozialeNetzeBp.Count > 0 || this.SozialeNetzeMbp.Count > 0)
        {
          if (!this.MitgliedschaftSozialeNetze.HasValue)
            this.MitgliedschaftSozialeNetze = new bool?(true);
        }
        this.NotifyOfPropertyChange((Expression<Func<bool?>>) (() => this.MitgliedschaftSozialeNetze));
        flag = true;
      }
      // Skipped without a model because AutomatischeErgaenzendeAngaben yields nothing then anyway.
      if (!flag || this.Model == null)
        return;
      // The supplementary entries are built from these lists, so the nearest parent implementing
      // IErgaenzendeAngabenCollector is asked to recompute them.
      ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this, (Func<IErgaenzendeAngabenCollector, object, bool>) ((eac, userData) =>
      {
        eac.AutomatischeErgaenzendeAngabenChanged();
        return true;
      }), (object) null);
    }

    /// <summary>
    /// Builds the state values for both pairs of lists. New depends only on the enabled state;
    /// Remove and Detail additionally need a selection in their list, so they also observe the
    /// matching Selected property. Example with the flag null: enabled is true, so New is active,
    /// but the list visibility is false because visibility treats null as no.
    /// </summary>
    private void InitUIStateRules()
    {
      this.stateInternetpraesenzEnabled = new StateRule();
      // Null counts as enabled here, whereas the visibility rules below treat null as hidden.
      this.stateInternetpraesenzEnabled.Rule = (Func<bool>) (() => this.EigeneInternetSeiten.GetValueOrDefault(true));
      this.stateInternetpraesenzEnabled.AddObservedProperty<bool?>((INotifyPropertyChanged) this, (Expression<Func<bool?>>) (() => this.EigeneInternetSeiten));
      this.uiInternetpraesenzNewBp = new UIStateValue((object) this.UIStateKeyInternetpraesenzNewBp);
      // Attaching the shared StateRule lets this value react when the enabled state changes, not
      // only when its own observed properties do.
      this.uiInternetpraesenzNewBp.Rule = (Func<bool>) (() => this.stateInternetpraesenzEnabled.Value);
      this.uiInternetpraesenzNewBp.AddStateValue((StateValue) this.stateInternetpraesenzEnabled);
      this.uiInternetpraesenzRemoveBp = new UIStateValue((object) this.UIStateKeyInternetpraesenzRemoveBp);
      this.uiInternetpraesenzRemoveBp.Rule = (Func<bool>) (() => this.stateInternetpraesenzEnabled.Value && this.SelectedInternetpraesenzBp != null);
      this.uiInternetpraesenzRemoveBp.AddStateValue((StateValue) this.stateInternetpraesenzEnabled);
      this.uiInternetpraesenzRemoveBp.AddObservedProperty<InternetPraesenzViewItem>((INotifyPropertyChanged) this, (Expression<Func<InternetPraesenzViewItem>>) (() => this.SelectedInternetpraesenzBp));
      this.uiInternetpraesenzDetailBp = new UIStateValue((object) this.UIStateKeyInternetpraesenzDetailBp);
      this.uiInternetpraesenzDetailBp.Rule = (Func<bool>) (() => this.stateInternetpraesenzEnabled.Value && this.SelectedInternetpraesenzBp != null);
      this.uiInternetpraesenzDetailBp.AddStateValue((StateValue) this.stateInternetpraesenzEnabled);
      this.uiInternetpraesenzDetailBp.AddObservedProperty<InternetPraesenzViewItem>((INotifyPropertyChanged) this, (Expression<Func<InternetPraesenzViewItem>>) (() => this.SelectedInternetpraesenzBp));
      this.uiInternetpraesenzVisiblityDetailBp = new UIStateValue((object) this.UIStateKeyInternetpraesenzenBp, UIStateFlag.Visible);
      // Shows the Bp list only for an explicit yes; null and false both hide it.
      this.uiInternetpraesenzVisiblityDetailBp.Rule = (Func<bool>) (() => this.EigeneInternetSeiten.GetValueOrDefault(false));
      this.uiInternetpraesenzVisiblityDetailBp.AddObservedProperty<bool?>((INotifyPropertyChanged) this, (Expression<Func<bool?>>) (() => this.EigeneInternetSeiten));
      this.uiInternetpraesenzNewMbp = new UIStateValue((object) this.UIStateKeyInternetpraesenzNewMbp);
      this.uiInternetpraesenzNewMbp.Rule = (Func<bool>) (() => this.stateInternetpraesenzEnabled.Value);
      this.uiInternetpraesenzNewMbp.AddStateValue((StateValue) this.stateInternetpraesenzEnabled);
      this.uiInternetpraesenzRemoveMbp = new UIStateValue((object) this.UIStateKeyInternetpraesenzRemoveMbp);
      this.uiInternetpraesenzRemoveMbp.Rule = (Func<bool>) (() => this.stateInternetpraesenzEnabled.Value && this.SelectedInternetpraesenzMbp != null);
      this.uiInternetpraesenzRemoveMbp.AddStateValue((StateValue) this.stateInternetpraesenzEnabled);
      this.uiInternetpraesenzRemoveMbp.AddObservedProperty<InternetPraesenzViewItem>((INotifyPropertyChanged) this, (Expression<Func<InternetPraesenzViewItem>>) (() => this.SelectedInternetpraesenzMbp));
      this.uiInternetpraesenzDetailMbp = new UIStateValue((object) this.UIStateKeyInternetpraesenzDetailMbp);
      this.uiInternetpraesenzDetailMbp.Rule = (Func<bool>) (() => this.stateInternetpraesenzEnabled.Value && this.SelectedInternetpraesenzMbp != null);
      this.uiInternetpraesenzDetailMbp.AddStateValue((StateValue) this.stateInternetpraesenzEnabled);
      this.uiInternetpraesenzDetailMbp.AddObservedProperty<InternetPraesenzViewItem>((INotifyPropertyChanged) this, (Expression<Func<InternetPraesenzViewItem>>) (() => this.SelectedInternetpraesenzMbp));
      this.uiInternetpraesenzVisiblityDetailMbp = new UIStateValue((object) this.UIStateKeyInternetpraesenzenMbp, UIStateFlag.Visible);
      this.uiInternetpraesenzVisiblityDetailMbp.Rule = (Func<bool>) (() => this.EigeneInternetSeiten.GetValueOrDefault(false));
      this.uiInternetpraesenzVisiblityDetailMbp.AddObservedProperty<bool?>((INotifyPropertyChanged) this, (Expression<Func<bool?>>) (() => this.EigeneInternetSeiten));
      this.stateSozialesNetzEnabled = new StateRule();
      // Null counts as enabled, matching the web presence rule above.
      this.stateSozialesNetzEnabled.Rule = (Func<bool>) (() => this.MitgliedschaftSozialeNetze.GetValueOrDefault(true));
      this.stateSozialesNetzEnabled.AddObservedProperty<bool?>((INotifyPropertyChanged) this, (Expression<Func<bool?>>) (() => this.MitgliedschaftSozialeNetze));
      this.uiSozialesNetzNewBp = new UIStateValue((object) this.UIStateKeySozialesNetzNewBp);
      this.uiSozialesNetzNewBp.Rule = (Func<bool>) (() => this.stateSozialesNetzEnabled.Value);
      this.uiSozialesNetzNewBp.AddStateValue((StateValue) this.stateSozialesNetzEnabled);
      this.uiSozialesNetzRemoveBp = new UIStateValue((object) this.UIStateKeySozialesNetzRemoveBp);
      this.uiSozialesNetzRemoveBp.Rule = (Func<bool>) (() => this.stateSozialesNetzEnabled.Value && this.SelectedSozialesNetzBp != null);
      this.uiSozialesNetzRemoveBp.AddStateValue((StateValue) this.stateSozialesNetzEnabled);
      this.uiSozialesNetzRemoveBp.AddObservedProperty<SozialesNetzwerkViewItem>((INotifyPropertyChanged) this, (Expression<Func<SozialesNetzwerkViewItem>>) (() => this.SelectedSozialesNetzBp));
      this.uiSozialesNetzDetailBp = new UIStateValue((object) this.UIStateKeySozialesNetzDetailBp);
      this.uiSozialesNetzDetailBp.Rule = (Func<bool>) (() => this.stateSozialesNetzEnabled.Value && this.SelectedSozialesNetzBp != null);
      this.uiSozialesNetzDetailBp.AddStateValue((StateValue) this.stateSozialesNetzEnabled);
      this.uiSozialesNetzDetailBp.AddObservedProperty<SozialesNetzwerkViewItem>((INotifyPropertyChanged) this, (Expression<Func<SozialesNetzwerkViewItem>>) (() => this.SelectedSozialesNetzBp));
      this.uiSozialesNetzVisiblityDetailBp = new UIStateValue((object) this.UIStateKeySozialeNetzeBp, UIStateFlag.Visible);
      // Shows the social network Bp list only for an explicit yes on MitgliedschaftSozialeNetze.
      this.uiSozialesNetzVisiblityDetailBp.Rule = (Func<bool>) (() => this.MitgliedschaftSozialeNetze.GetValueOrDefault(false));
      this.uiSozialesNetzVisiblityDetailBp.AddObservedProperty<bool?>((INotifyPropertyChanged) this, (Expression<Func<bool?>>) (() => this.MitgliedschaftSozialeNetze));
      this.uiSozialesNetzNewMbp = new UIStateValue((object) this.UIStateKeySozialesNetzNewMbp);
      this.uiSozialesNetzNewMbp.Rule = (Func<bool>) (() => this.stateSozialesNetzEnabled.Value);
      this.uiSozialesNetzNewMbp.AddStateValue((StateValue) this.stateSozialesNetzEnabled);
      this.uiSozialesNetzRemoveMbp = new UIStateValue((object) this.UIStateKeySozialesNetzRemoveMbp);
      this.uiSozialesNetzRemoveMbp.Rule = (Func<bool>) (() => this.stateSozialesNetzEnabled.Value && this.SelectedSozialesNetzMbp != null);
      this.uiSozialesNetzRemoveMbp.AddStateValue((StateValue) this.stateSozialesNetzEnabled);
      this.uiSozialesNetzRemoveMbp.AddObservedProperty<SozialesNetzwerkViewItem>((INotifyPropertyChanged) this, (Expression<Func<SozialesNetzwerkViewItem>>) (() => this.SelectedSozialesNetzMbp));
      this.uiSozialesNetzDetailMbp = new UIStateValue((object) this.UIStateKeySozialesNetzDetailMbp);
      this.uiSozialesNetzDetailMbp.Rule = (Func<bool>) (() => this.stateSozialesNetzEnabled.Value && this.SelectedSozialesNetzMbp != null);
      this.uiSozialesNetzDetailMbp.AddStateValue((StateValue) this.stateSozialesNetzEnabled);
      this.uiSozialesNetzDetailMbp.AddObservedProperty<SozialesNetzwerkViewItem>((INotifyPropertyChanged) this, (Expression<Func<SozialesNetzwerkViewItem>>) (() => this.SelectedSozialesNetzMbp));
      this.uiSozialesNetzVisiblityDetailMbp = new UIStateValue((object) this.UIStateKeySozialeNetzeMbp, UIStateFlag.Visible);
      this.uiSozialesNetzVisiblityDetailMbp.Rule = (Func<bool>) (() => this.MitgliedschaftSozialeNetze.GetValueOrDefault(false));
      this.uiSozialesNetzVisiblityDetailMbp.AddObservedProperty<bool?>((INotifyPropertyChanged) this, (Expression<Func<bool?>>) (() => this.MitgliedschaftSozialeNetze));
    }

    /// <summary>
    /// Each of the UIStateKey properties returns the context key for one UIStateKeys value; the
    /// state values above are constructed with these keys.
    /// </summary>
    public string UIStateKeyInternetpraesenzNewBp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.InternetpraesenzNewBp);
    }

    public string UIStateKeyInternetpraesenzRemoveBp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.InternetpraesenzRemoveBp);
    }

    public string UIStateKeyInternetpraesenzDetailBp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.InternetpraesenzDetailBp);
    }

    public string UIStateKeyInternetpraesenzenBp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.InternetpraesenzenBp);
    }

    public string UIStateKeyInternetpraesenzNewMbp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.InternetpraesenzNewMbp);
    }

    public string UIStateKeyInternetpraesenzRemoveMbp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.InternetpraesenzRemoveMbp);
    }

    public string UIStateKeyInternetpraesenzDetailMbp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.InternetpraesenzDetailMbp);
    }

    public string UIStateKeyInternetpraesenzenMbp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.InternetpraesenzenMbp);
    }

    public string UIStateKeySozialesNetzNewBp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.SozialesNetzNewBp);
    }

    public string UIStateKeySozialesNetzRemoveBp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.SozialesNetzRemoveBp);
    }

    public string UIStateKeySozialesNetzDetailBp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.SozialesNetzDetailBp);
    }

    public string UIStateKeySozialeNetzeBp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.SozialeNetzeBp);
    }

    public string UIStateKeySozialesNetzNewMbp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.SozialesNetzNewMbp);
    }

    public string UIStateKeySozialesNetzRemoveMbp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.SozialesNetzRemoveMbp);
    }

    public string UIStateKeySozialesNetzDetailMbp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.SozialesNetzDetailMbp);
    }

    public string UIStateKeySozialeNetzeMbp
    {
      get => this.uiStateContext.GetContextKey((object) UIStateKeys.SozialeNetzeMbp);
    }

    /// <summary>
    /// Backing storage for SelectedInternetpraesenzBp.
    /// </summary>
    private InternetPraesenzViewItem selectedInternetpraesenzBp { get; set; }

    /// <summary>
    /// Setter returns early for the same reference, so no redundant notification reaches the Remove
    /// and Detail rules that observe this property.
    /// </summary>
    public InternetPraesenzViewItem SelectedInternetpraesenzBp
    {
      get => this.selectedInternetpraesenzBp;
      set
      {
        if (this.selectedInternetpraesenzBp == value)
          return;
        this.selectedInternetpraesenzBp = value;
        this.NotifyOfPropertyChange((Expression<Func<InternetPraesenzViewItem>>) (() => this.SelectedInternetpraesenzBp));
      }
    }

    private InternetPraesenzViewItem selectedInternetpraesenzMbp { get; set; }

    public InternetPraesenzViewItem SelectedInternetpraesenzMbp
    {
      get => this.selectedInternetpraesenzMbp;
      set
      {
        if (this.selectedInternetpraesenzMbp == value)
          return;
        this.selectedInternetpraesenzMbp = value;
        this.NotifyOfPropertyChange((Expression<Func<InternetPraesenzViewItem>>) (() => this.SelectedInternetpraesenzMbp));
      }
    }

    /// <summary>
    /// Adds an empty web presence to the Bp list. ParentModel is set before the add so the item is
    /// already attached when the collection event fires; the new row is then selected later through
    /// WpfUtils.InvokeDelayed at ApplicationIdle priority rather than immediately.
    /// </summary>
    public void NewInternetpraesenzBp()
    {
      InternetPraesenzViewItem newItem = new InternetPraesenzViewItem();
      newItem.ModelItem.ParentModel = (IModel) this.Model;
      lock (this.Lock)
        this.InternetpraesenzenBp.Add(newItem);
      // The lambda ignores its view model argument and assigns through this, with the new item
      // passed in as i.
      WpfUtils.InvokeDelayed<MADInternetSozialeNetzeViewModel, InternetPraesenzViewItem>((Action<MADInternetSozialeNetzeViewModel, InternetPraesenzViewItem>) ((t, i) => this.SelectedInternetpraesenzBp = i), this, newItem, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// Same steps as NewInternetpraesenzBp, applied to the Mbp list and its selection.
    /// </summary>
    public void NewInternetpraesenzMbp()
    {
      InternetPraesenzViewItem newItem = new InternetPraesenzViewItem();
      newItem.ModelItem.ParentModel = (IModel) this.Model;
      lock (this.Lock)
        this.InternetpraesenzenMbp.Add(newItem);
      WpfUtils.InvokeDelayed<MADInternetSozialeNetzeViewModel, InternetPraesenzViewItem>((Action<MADInternetSozialeNetzeViewModel, InternetPraesenzViewItem>) ((t, i) => this.SelectedInternetpraesenzMbp = i), this, newItem, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// Removes the selected Bp entry. An empty item goes without asking; a filled one only after
    /// the user confirms. The selection is captured before the await so changing the selection
    /// while the dialog is open does not change what is removed.
    /// </summary>
    public async void RemoveInternetpraesenzBp()
    {
      InternetPraesenzViewItem selItem = this.SelectedInternetpraesenzBp;
      if (selItem != null)
      {
        if (!selItem.ModelItem.IsEmpty && await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo((string) null, Resources.const_selektierte_Internetpraesenz_entfernen) == MBResult.No)
          return;
        // Removal raises the collection event, whose handler detaches the item from the model.
        lock (this.Lock)
          this.InternetpraesenzenBp.Remove(selItem);
      }
    }

    /// <summary>
    /// Same as RemoveInternetpraesenzBp, for the Mbp list and its selection.
    /// </summary>
    public async void RemoveInternetpraesenzMbp()
    {
      InternetPraesenzViewItem selItem = this.SelectedInternetpraesenzMbp;
      if (selItem != null)
      {
        if (!selItem.ModelItem.IsEmpty && await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo((string) null, Resources.const_selektierte_Internetpraesenz_entfernen) == MBResult.No)
          return;
        lock (this.Lock)
          this.InternetpraesenzenMbp.Remove(selItem);
      }
    }

    /// <summary>
    /// Clears both web presence lists after confirmation, but only if at least one of them holds
    /// entries and the flag is not true. Example: flag false, Bp holds two entries; the user
    /// answers No, the flag is set back to true and both entries stay. Answering Yes clears both
    /// lists.
    /// </summary>
    public async void NoInternetpraesenzen()
    {
      if ((this.InternetpraesenzenBp == null || this.InternetpraesenzenBp.Count <= 0) && (this.InternetpraesenzenMbp == null || this.InternetpraesenzenMbp.Count <= 0))
        return;
      if (this.EigeneInternetSeiten.GetValueOrDefault(false))
        return;
      if (await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo((string) null, Resources.const_alle_Internetpraesenzen_entfernen) == MBResult.No)
      {
        this.EigeneInternetSeiten = new bool?(true);
        return;
      }
      // Both lists are cleared inside one lock so no other locked edit can interleave between
      // them.
      lock (this.Lock)
      {
        this.InternetpraesenzenBp.Clear();
        this.InternetpraesenzenMbp.Clear();
      }
    }

    /// <summary>
    /// Backing storage for SelectedSozialesNetzBp.
    /// </summary>
    private SozialesNetzwerkViewItem selectedSozialesNetzBp { get; set; }

    /// <summary>
    /// Same early return as the other selection setters; the social network Remove and Detail rules
    /// observe this property.
    /// </summary>
    public SozialesNetzwerkViewItem SelectedSozialesNetzBp
    {
      get => this.selectedSozialesNetzBp;
      set
      {
        if (this.selectedSozialesNetzBp == value)
          return;
        this.selectedSozialesNetzBp = value;
        this.NotifyOfPropertyChange((Expression<Func<SozialesNetzwerkViewItem>>) (() => this.SelectedSozialesNetzBp));
      }
    }

    private SozialesNetzwerkViewItem selectedSozialesNetzMbp { get; set; }

    public SozialesNetzwerkViewItem SelectedSozialesNetzMbp
    {
      get => this.selectedSozialesNetzMbp;
      set
      {
        if (this.selectedSozialesNetzMbp == value)
          return;
        this.selectedSozialesNetzMbp = value;
        this.NotifyOfPropertyChange((Expression<Func<SozialesNetzwerkViewItem>>) (() => this.SelectedSozialesNetzMbp));
      }
    }

    /// <summary>
    /// Adds an empty social network entry to the Bp list and selects it once the dispatcher reaches
    /// ApplicationIdle, in the same order as NewInternetpraesenzBp.
    /// </summary>
    public void NewSozialesNetzBp()
    {
      SozialesNetzwerkViewItem newItem = new SozialesNetzwerkViewItem();
      newItem.ModelItem.ParentModel = (IModel) this.Model;
      lock (this.Lock)
        this.SozialeNetzeBp.Add(newItem);
      WpfUtils.InvokeDelayed<MADInternetSozialeNetzeViewModel, SozialesNetzwerkViewItem>((Action<MADInternetSozialeNetzeViewModel, SozialesNetzwerkViewItem>) ((t, i) => this.SelectedSozialesNetzBp = i), this, newItem, DispatcherPriority.ApplicationIdle);
    }

    public void NewSozialesNetzMbp()
    {
      SozialesNetzwerkViewItem newItem = new SozialesNetzwerkViewItem();
      newItem.ModelItem.ParentModel = (IModel) this.Model;
      lock (this.Lock)
        this.SozialeNetzeMbp.Add(newItem);
      WpfUtils.InvokeDelayed<MADInternetSozialeNetzeViewModel, SozialesNetzwerkViewItem>((Action<MADInternetSozialeNetzeViewModel, SozialesNetzwerkViewItem>) ((t, i) => this.SelectedSozialesNetzMbp = i), this, newItem, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// Removes the selected social network Bp entry, asking first only when the item is not empty;
    /// the selection is captured before the await.
    /// </summary>
    public async void RemoveSozialesNetzBp()
    {
      SozialesNetzwerkViewItem selItem = this.SelectedSozialesNetzBp;
      if (selItem != null)
      {
        if (!selItem.ModelItem.IsEmpty && await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo((string) null, Resources.const_selektiertes_SozialesNetz_entfernen) == MBResult.No)
          return;
        lock (this.Lock)
          this.SozialeNetzeBp.Remove(selItem);
      }
    }

    public async void RemoveSozialesNetzMbp()
    {
      SozialesNetzwerkViewItem selItem = this.SelectedSozialesNetzMbp;
      if (selItem != null)
      {
        if (!selItem.ModelItem.IsEmpty && await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo((string) null, Resources.const_selektiertes_SozialesNetz_entfernen) == MBResult.No)
          return;
        lock (this.Lock)
          this.SozialeNetzeMbp.Remove(selItem);
      }
    }

    /// <summary>
    /// Mirrors NoInternetpraesenzen for the social network lists: nothing happens when both are
    /// empty or null or the flag is true, No restores the flag to true, Yes clears both lists.
    /// </summary>
    public async void NoSozialeNetze()
    {
      if ((this.SozialeNetzeBp == null || this.SozialeNetzeBp.Count <= 0) && (this.SozialeNetzeMbp == null || this.SozialeNetzeMbp.Count <= 0))
        return;
      if (this.MitgliedschaftSozialeNetze.GetValueOrDefault(false))
        return;
      if (await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo((string) null, Resources.const_alle_SozialenNetze_entfernen) == MBResult.No)
      {
        this.MitgliedschaftSozialeNetze = new bool?(true);
        return;
      }
      lock (this.Lock)
      {
        this.SozialeNetzeBp.Clear();
        this.SozialeNetzeMbp.Clear();
      }
    }

    /// <summary>
    /// Iterator, so the text is rebuilt each time the sequence is enumerated. The web presence
    /// block gets the id DocumentId plus ".1" and the social network block DocumentId plus ".2";
    /// for a DocumentId "X" these are "X.1" and "X.2". A block is produced only when its flag is
    /// explicitly true, and Bp entries come before Mbp entries within a block.
    /// </summary>
    public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
    {
      get
      {
        if (this.Model == null)
          yield break;
        // Placeholder for missing values, the resource text wrapped in square brackets.
        string txtOhneAngabe = string.Format("[{0}]", (object) Resources.const_nicht_angegeben);
        // Entries in one block are separated by a semicolon followed by a line break.
        string itemSeparator = string.Format(";{0}", (object) Environment.NewLine);
        if (this.EigeneInternetSeiten.GetValueOrDefault(false))
        {
          AngabenBlock block = new AngabenBlock(string.Format("{0}.1", (object) this.DocumentId), itemSeparator);
          foreach (InternetPraesenzViewItem item in this.InternetpraesenzenBp)
          {
            // Add returns a finished chunk only when this text no longer fits; otherwise it
            // buffers the text and returns null.
            ErgaenzendeAngabenViewItem angabe = block.Add(this.FormatInternetpraesenz(item, "[bP]", txtOhneAngabe));
            if (angabe != null)
              yield return angabe;
          }
          foreach (InternetPraesenzViewItem item in this.InternetpraesenzenMbp)
          {
            ErgaenzendeAngabenViewItem angabe = block.Add(this.FormatInternetpraesenz(item, "[mbP]", txtOhneAngabe));
            if (angabe != null)
              yield return angabe;
          }
          // Flushes whatever the block still buffers after the last item, so a block with few
          // entries yields exactly one result here.
          ErgaenzendeAngabenViewItem rest = block.Rest();
          if (rest != null)
            yield return rest;
        }
        if (this.MitgliedschaftSozialeNetze.GetValueOrDefault(false))
        {
          AngabenBlock block = new AngabenBlock(string.Format("{0}.2", (object) this.DocumentId), itemSeparator);
          foreach (SozialesNetzwerkViewItem item in this.SozialeNetzeBp)
          {
            ErgaenzendeAngabenViewItem angabe = block.Add(this.FormatSozialesNetz(item, "[bP]", txtOhneAngabe));
            if (angabe != null)
              yield return angabe;
          }
          foreach (SozialesNetzwerkViewItem item in this.SozialeNetzeMbp)
          {
            ErgaenzendeAngabenViewItem angabe = block.Add(this.FormatSozialesNetz(item, "[mbP]", txtOhneAngabe));
            if (angabe != null)
              yield return angabe;
          }
          ErgaenzendeAngabenViewItem rest = block.Rest();
          if (rest != null)
            yield return rest;
        }
      }
    }

    /// <summary>
    /// Uses the address, or the placeholder when it is null or empty, then appends the type marker
    /// when required.
    /// </summary>
    private string FormatInternetpraesenz(InternetPraesenzViewItem item, string typeString, string txtOhneAngabe)
    {
      string str = !string.IsNullOrEmpty(item.Adresse) ? item.Adresse : txtOhneAngabe;
      return this.AppendTypeString(str, typeString);
    }

    /// <summary>
    /// Puts name and user id in that order, each replaced by the placeholder when null or empty,
    /// and combines them through CSUtils.Join with a comma and space. Example: name "A" and an
    /// empty user id give "A" and the placeholder.
    /// </summary>
    private string FormatSozialesNetz(SozialesNetzwerkViewItem item, string typeString, string txtOhneAngabe)
    {
      string[] strArray = new string[2]
      {
        !string.IsNullOrEmpty(item.Name) ? item.Name : txtOhneAngabe,
        !string.IsNullOrEmpty(item.Nutzerkennung) ? item.Nutzerkennung : txtOhneAngabe
      };
      string str = CSUtils.Join(", ", strArray);
      return this.AppendTypeString(str, typeString);
    }

    /// <summary>
    /// Appends a space and the marker ("[bP]" or "[mbP]") only when the model reports
    /// IsUe23OrMadUe23Erg; example: "site" with "[bP]" becomes "site [bP]". Without a model the
    /// text stays unchanged.
    /// </summary>
    private string AppendTypeString(string str, string typeString)
    {
      if (this.IsUe23OrMadUe23Erg && typeString != null)
      {
        str += " ";
        str += typeString;
      }
      return str;
    }

    /// <summary>
    /// Packs texts into chunks whose counted length stays within MaxLength. Each text is counted
    /// with one separator, even the last, so the joined text is shorter by one separator than
    /// totalLength. Example with a three-character separator: texts of 1200 and 1200 count 2406; a
    /// third of 100 would reach 2509, so the first two are emitted and the third starts a new chunk
    /// counting 103.
    /// </summary>
    private sealed class AngabenBlock
    {
      /// <summary>
      /// Upper bound for the counted length of one chunk.
      /// </summary>
      private const int MaxLength = 2500;
      private readonly List<string> list = new List<string>();
      private readonly string documentId;
      private readonly string itemSeparator;
      /// <summary>
      /// Sum of text length plus separator length for every text currently in list.
      /// </summary>
      private int totalLength;

      public AngabenBlock(string documentId, string itemSeparator)
      {
        this.documentId = documentId;
        this.itemSeparator = itemSeparator;
      }

      public ErgaenzendeAngabenViewItem Add(string text)
      {
        // The empty-list case admits a text longer than MaxLength, so an oversized text becomes a
        // chunk of its own instead of being lost or producing an empty chunk.
        if (this.totalLength + text.Length + this.itemSeparator.Length <= MaxLength || this.list.Count == 0)
        {
          this.list.Add(text);
          this.totalLength += text.Length + this.itemSeparator.Length;
          return (ErgaenzendeAngabenViewItem) null;
        }
        // Create must run before Clear because it joins the current list.
        ErgaenzendeAngabenViewItem result = this.Create();
        this.list.Clear();
        this.list.Add(text);
        this.totalLength = text.Length + this.itemSeparator.Length;
        return result;
      }

      /// <summary>
      /// Returns null when nothing is buffered; it does not clear the list.
      /// </summary>
      public ErgaenzendeAngabenViewItem Rest()
      {
        return this.list.Count > 0 ? this.Create() : (ErgaenzendeAngabenViewItem) null;
      }

      private ErgaenzendeAngabenViewItem Create()
      {
        return new ErgaenzendeAngabenViewItem(this.documentId, CSUtils.Join(this.itemSeparator, this.list.ToArray()), true);
      }
    }

    /// <summary>
    /// Reports data only when one of the Mbp lists holds entries; the Bp lists are not considered.
    /// Hands UpdateActivity back as the callback.
    /// </summary>
    public void GetActivityUpdater(ref bool hasData, ref Action<bool?, bool> updater)
    {
      hasData = (this.InternetpraesenzenMbp != null && this.InternetpraesenzenMbp.Count > 0 || this.SozialeNetzeMbp != null && this.SozialeNetzeMbp.Count > 0);
      updater = new Action<bool?, bool>(this.UpdateActivity);
    }

    /// <summary>
    /// When the model reports the Mbp part as inactive, both Mbp lists are emptied. In every case
    /// the activity and both Mbp lists are re-announced and three navigator entries are revalidated
    /// against the model.
    /// </summary>
    private void UpdateActivity(bool? entfaellt, bool direct)
    {
      if (!this.IstMbpAktiv)
      {
        lock (this.Lock)
        {
          if (this.InternetpraesenzenMbp != null)
            this.InternetpraesenzenMbp.Clear();
          if (this.SozialeNetzeMbp != null)
            this.SozialeNetzeMbp.Clear();
        }
      }
      this.NotifyOfPropertyChange((Expression<Func<bool>>) (() => this.IstMbpAktiv));
      this.NotifyOfPropertyChange((Expression<Func<ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>>>>) (() => this.InternetpraesenzenMbp));
      this.NotifyOfPropertyChange((Expression<Func<ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>>>>) (() => this.SozialeNetzeMbp));
      DocumentModel.ValidateNavigator((IModel) this.Model, NavigatorItemId.InternetPraesenz);
      DocumentModel.ValidateNavigator((IModel) this.Model, NavigatorItemId.InternetPraesenzSites);
      DocumentModel.ValidateNavigator((IModel) this.Model, NavigatorItemId.InternetPraesenzSocials);
    }

    /// <summary>
    /// False without a model; controls whether the type markers are appended.
    /// </summary>
    public bool IsUe23OrMadUe23Erg
    {
      get => this.Model != null && this.Model.IsUe23OrMadUe23Erg();
    }

    public bool IsMADUe23Erg => this.Model != null && this.Model.IsMADUe23Erg();

    /// <summary>
    /// False without a model, so UpdateActivity clears the Mbp lists when no model is set.
    /// </summary>
    public bool IstMbpAktiv => this.Model != null && this.Model.IstMbpAktiv();

    /// <summary>
    /// Lists the names of the properties that read or write the model; null, empty and any other
    /// name give false. The same names are validated in OnValidateModelProperty.
    /// </summary>
    public static bool IsModelProperty(string propertyName)
    {
      if (!string.IsNullOrEmpty(propertyName))
      {
        switch (propertyName)
        {
          case "EigeneInternetSeiten":
          case "InternetpraesenzenBp":
          case "InternetpraesenzenMbp":
          case "MitgliedschaftSozialeNetze":
          case "SozialeNetzeBp":
          case "SozialeNetzeMbp":
          case "IstAktiv":
          case "DocumentId":
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Setting a new model stores it, notifies, marks the view model changed, rebuilds the
    /// collections and then the state rules. With null, LoadModelData and OnModelLoaded return
    /// early, so the previous collections stay in place.
    /// </summary>
    public MADInternetSozialeNetzeModel Model
    {
      get => this.model;
      set
      {
        if (this.model == value)
          return;
        this.model = value;
        this.NotifyOfPropertyChange("Model");
        this.IsChanged = true;
        this.LoadModelData();
        this.OnModelLoaded();
      }
    }

    /// <summary>
    /// A value that is not null and not a MADInternetSozialeNetzeModel makes the cast throw
    /// InvalidCastException.
    /// </summary>
    IModel IModelContainer.Model
    {
      get => (IModel) this.Model;
      set => this.Model = (MADInternetSozialeNetzeModel) value;
    }

    public IModelContainer ParentViewModel { get; set; }

    /// <summary>
    /// Returns a new empty array on each call; this view model has no child containers.
    /// </summary>
    public IEnumerable<IModelContainer> SubViewModels => (IEnumerable<IModelContainer>) new IModelContainer[0];

    public int CollectionModifiedCount { get; set; }

    /// <summary>
    /// Yields the four lists in a fixed order; they are null until a model has been loaded.
    /// </summary>
    public IEnumerable<System.Collections.IList> Collections
    {
      get
      {
        yield return (System.Collections.IList) this.InternetpraesenzenBp;
        yield return (System.Collections.IList) this.InternetpraesenzenMbp;
        yield return (System.Collections.IList) this.SozialeNetzeBp;
        yield return (System.Collections.IList) this.SozialeNetzeMbp;
      }
    }

    private MADInternetSozialeNetzeModel model { get; set; }

    private void InitializeViewModel()
    {
    }

    /// <summary>
    /// Creates each collection over the model with the name of the model property it wraps and
    /// subscribes the matching handler. Assigning through the private setters marks the view model
    /// changed and announces each list.
    /// </summary>
    private void LoadModelData()
    {
      if (this.Model == null)
        return;
      this.InternetpraesenzenBp = new ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>>(this.Model, "InternetpraesenzenBp");
      this.InternetpraesenzenBp.VMICollectionChanged += new VMICollectionChangedEventHandler(this.InternetpraesenzenBp_VMICollectionChanged);
      this.InternetpraesenzenMbp = new ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>>(this.Model, "InternetpraesenzenMbp");
      this.InternetpraesenzenMbp.VMICollectionChanged += new VMICollectionChangedEventHandler(this.InternetpraesenzenMbp_VMICollectionChanged);
      this.SozialeNetzeBp = new ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>>(this.Model, "SozialeNetzeBp");
      this.SozialeNetzeBp.VMICollectionChanged += new VMICollectionChangedEventHandler(this.SozialeNetzeBp_VMICollectionChanged);
      this.SozialeNetzeMbp = new ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>>(this.Model, "SozialeNetzeMbp");
      this.SozialeNetzeMbp.VMICollectionChanged += new VMICollectionChangedEventHandler(this.SozialeNetzeMbp_VMICollectionChanged);
    }

    /// <summary>
    /// Null without a model. The setter does nothing for an equal value, null against null
    /// included, and notifies only after the model lock is released.
    /// </summary>
    public bool? EigeneInternetSeiten
    {
      get
      {
        if (this.Model == null)
          return new bool?();
        lock (this.Model.Lock)
          return this.Model.EigeneInternetSeiten;
      }
      set
      {
        if (this.Model == null || object.Equals((object) this.Model.EigeneInternetSeiten, (object) value))
          return;
        lock (this.Model.Lock)
          this.Model.EigeneInternetSeiten = value;
        this.NotifyOfPropertyChange("EigeneInternetSeiten");
        this.IsChanged = true;
      }
    }

    /// <summary>
    /// Only LoadModelData assigns this; each assignment marks the view model changed.
    /// </summary>
    public ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>> InternetpraesenzenBp
    {
      get => this._InternetpraesenzenBp;
      private set
      {
        this._InternetpraesenzenBp = value;
        this.IsChanged = true;
        this.NotifyOfPropertyChange("InternetpraesenzenBp");
      }
    }

    private ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>> _InternetpraesenzenBp { get; set; }

    /// <summary>
    /// Detach runs before attach, so an item present in both the old and new items ends up attached
    /// to the model. Structural changes and edits to model properties of an item mark the view
    /// model changed and go to OnCollectionChanged; other item edits are dropped unless they
    /// concern error state.
    /// </summary>
    private void InternetpraesenzenBp_VMICollectionChanged(
      object sender,
      NotifyVMICollectionChangedEventArgs e)
    {
      this.InternetpraesenzenBp_DetachModel(e.OldItems);
      this.InternetpraesenzenBp_AttachModel(e.NewItems);
      if (InternetPraesenzViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
      {
        this.IsChanged = true;
        this.OnCollectionChanged("InternetpraesenzenBp", e.ModifiedItemPropertyName);
      }
      else
      {
        // Error-state changes of an item are re-raised under the same name so error summaries of
        // this view model refresh.
        if (!("HasErrors".Equals(e.ModifiedItemPropertyName) | "AllErrors".Equals(e.ModifiedItemPropertyName) | "AllErrorsSorted".Equals(e.ModifiedItemPropertyName)))
          return;
        this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
      }
    }

    /// <summary>
    /// Null item lists, as in events without added items, are ignored.
    /// </summary>
    private void InternetpraesenzenBp_AttachModel(System.Collections.IEnumerable items)
    {
      if (items == null)
        return;
      foreach (InternetPraesenzViewItem viewItem in items)
        viewItem.ModelItem.ParentModel = (IModel) this.Model;
    }

    /// <summary>
    /// Clears the model link of removed items.
    /// </summary>
    private void InternetpraesenzenBp_DetachModel(System.Collections.IEnumerable items)
    {
      if (items == null)
        return;
      foreach (InternetPraesenzViewItem viewItem in items)
        viewItem.ModelItem.ParentModel = (IModel) null;
    }

    /// <summary>
    /// Mirrors InternetpraesenzenBp for the Mbp list.
    /// </summary>
    public ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>> InternetpraesenzenMbp
    {
      get => this._InternetpraesenzenMbp;
      private set
      {
        this._InternetpraesenzenMbp = value;
        this.IsChanged = true;
        this.NotifyOfPropertyChange("InternetpraesenzenMbp");
      }
    }

    private ViewModelItemCollection<InternetPraesenzViewItem, InternetPraesenzItem, List<InternetPraesenzItem>> _InternetpraesenzenMbp { get; set; }

    /// <summary>
    /// Same handling as InternetpraesenzenBp_VMICollectionChanged, reported under the Mbp list
    /// name.
    /// </summary>
    private void InternetpraesenzenMbp_VMICollectionChanged(
      object sender,
      NotifyVMICollectionChangedEventArgs e)
    {
      this.InternetpraesenzenMbp_DetachModel(e.OldItems);
      this.InternetpraesenzenMbp_AttachModel(e.NewItems);
      if (InternetPraesenzViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
      {
        this.IsChanged = true;
        this.OnCollectionChanged("InternetpraesenzenMbp", e.ModifiedItemPropertyName);
      }
      else
      {
        if (!("HasErrors".Equals(e.ModifiedItemPropertyName) | "AllErrors".Equals(e.ModifiedItemPropertyName) | "AllErrorsSorted".Equals(e.ModifiedItemPropertyName)))
          return;
        this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
      }
    }

    private void InternetpraesenzenMbp_AttachModel(System.Collections.IEnumerable items)
    {
      if (items == null)
        return;
      foreach (InternetPraesenzViewItem viewItem in items)
        viewItem.ModelItem.ParentModel = (IModel) this.Model;
    }

    private void InternetpraesenzenMbp_DetachModel(System.Collections.IEnumerable items)
    {
      if (items == null)
        return;
      foreach (InternetPraesenzViewItem viewItem in items)
        viewItem.ModelItem.ParentModel = (IModel) null;
    }

    /// <summary>
    /// Null without a model; the setter follows the same rules as EigeneInternetSeiten.
    /// </summary>
    public bool? MitgliedschaftSozialeNetze
    {
      get
      {
        if (this.Model == null)
          return new bool?();
        lock (this.Model.Lock)
          return this.Model.MitgliedschaftSozialeNetze;
      }
      set
      {
        if (this.Model == null || object.Equals((object) this.Model.MitgliedschaftSozialeNetze, (object) value))
          return;
        lock (this.Model.Lock)
          this.Model.MitgliedschaftSozialeNetze = value;
        this.NotifyOfPropertyChange("MitgliedschaftSozialeNetze");
        this.IsChanged = true;
      }
    }

    /// <summary>
    /// Only LoadModelData assigns this; each assignment marks the view model changed.
    /// </summary>
    public ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>> SozialeNetzeBp
    {
      get => this._SozialeNetzeBp;
      private set
      {
        this._SozialeNetzeBp = value;
        this.IsChanged = true;
        this.NotifyOfPropertyChange("SozialeNetzeBp");
      }
    }

    private ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>> _SozialeNetzeBp { get; set; }

    /// <summary>
    /// Same detach, attach and filtering order as the web presence handlers, using the social
    /// network item's model property names.
    /// </summary>
    private void SozialeNetzeBp_VMICollectionChanged(
      object sender,
      NotifyVMICollectionChangedEventArgs e)
    {
      this.SozialeNetzeBp_DetachModel(e.OldItems);
      this.SozialeNetzeBp_AttachModel(e.NewItems);
      if (SozialesNetzwerkViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
      {
        this.IsChanged = true;
        this.OnCollectionChanged("SozialeNetzeBp", e.ModifiedItemPropertyName);
      }
      else
      {
        if (!("HasErrors".Equals(e.ModifiedItemPropertyName) | "AllErrors".Equals(e.ModifiedItemPropertyName) | "AllErrorsSorted".Equals(e.ModifiedItemPropertyName)))
          return;
        this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
      }
    }

    private void SozialeNetzeBp_AttachModel(System.Collections.IEnumerable items)
    {
      if (items == null)
        return;
      foreach (SozialesNetzwerkViewItem viewItem in items)
        viewItem.ModelItem.ParentModel = (IModel) this.Model;
    }

    private void SozialeNetzeBp_DetachModel(System.Collections.IEnumerable items)
    {
      if (items == null)
        return;
      foreach (SozialesNetzwerkViewItem viewItem in items)
        viewItem.ModelItem.ParentModel = (IModel) null;
    }

    public ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>> SozialeNetzeMbp
    {
      get => this._SozialeNetzeMbp;
      private set
      {
        this._SozialeNetzeMbp = value;
        this.IsChanged = true;
        this.NotifyOfPropertyChange("SozialeNetzeMbp");
      }
    }

    private ViewModelItemCollection<SozialesNetzwerkViewItem, SozialesNetzwerkItem, List<SozialesNetzwerkItem>> _SozialeNetzeMbp { get; set; }

    /// <summary>
    /// Same handling for the social network Mbp list.
    /// </summary>
    private void SozialeNetzeMbp_VMICollectionChanged(
      object sender,
      NotifyVMICollectionChangedEventArgs e)
    {
      this.SozialeNetzeMbp_DetachModel(e.OldItems);
      this.SozialeNetzeMbp_AttachModel(e.NewItems);
      if (SozialesNetzwerkViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
      {
        this.IsChanged = true;
        this.OnCollectionChanged("SozialeNetzeMbp", e.ModifiedItemPropertyName);
      }
      else
      {
        if (!("HasErrors".Equals(e.ModifiedItemPropertyName) | "AllErrors".Equals(e.ModifiedItemPropertyName) | "AllErrorsSorted".Equals(e.ModifiedItemPropertyName)))
          return;
        this.NotifyOfPropertyChange(e.ModifiedItemPropertyName);
      }
    }

    private void SozialeNetzeMbp_AttachModel(System.Collections.IEnumerable items)
    {
      if (items == null)
        return;
      foreach (SozialesNetzwerkViewItem viewItem in items)
        viewItem.ModelItem.ParentModel = (IModel) this.Model;
    }

    private void SozialeNetzeMbp_DetachModel(System.Collections.IEnumerable items)
    {
      if (items == null)
        return;
      foreach (SozialesNetzwerkViewItem viewItem in items)
        viewItem.ModelItem.ParentModel = (IModel) null;
    }

    /// <summary>
    /// Read-only; false without a model.
    /// </summary>
    public bool IstAktiv
    {
      get
      {
        if (this.Model == null)
          return false;
        lock (this.Model.Lock)
          return this.Model.IstAktiv;
      }
    }

    /// <summary>
    /// Null without a model; this value prefixes the block ids produced in
    /// AutomatischeErgaenzendeAngaben. The setter uses ordinal string comparison to skip unchanged
    /// values.
    /// </summary>
    public string DocumentId
    {
      get
      {
        if (this.Model == null)
          return (string) null;
        lock (this.Model.Lock)
          return this.Model.DocumentId;
      }
      set
      {
        if (this.Model == null || string.Equals(this.Model.DocumentId, value))
          return;
        lock (this.Model.Lock)
          this.Model.DocumentId = value;
        this.NotifyOfPropertyChange("DocumentId");
        this.IsChanged = true;
      }
    }

    /// <summary>
    /// Validates only the model-backed property names listed here; any other name, or no model,
    /// gives null.
    /// </summary>
    protected override ValidationResult OnValidateModelProperty(string propertyName)
    {
      ValidationResult validationResult = (ValidationResult) null;
      if (this.Model != null)
      {
        switch (propertyName)
        {
          case "EigeneInternetSeiten":
          case "InternetpraesenzenBp":
          case "InternetpraesenzenMbp":
          case "MitgliedschaftSozialeNetze":
          case "SozialeNetzeBp":
          case "SozialeNetzeMbp":
          case "IstAktiv":
          case "DocumentId":
            validationResult = this.Validator.ValidateProperty<MADInternetSozialeNetzeModel>(this.Model, propertyName);
            break;
        }
      }
      return validationResult;
    }

    /// <summary>
    /// Validates the whole model object through the validator.
    /// </summary>
    protected override ValidationResult OnValidateModel()
    {
      return this.Validator.ValidateObject<MADInternetSozialeNetzeModel>(this.Model);
    }
  }
}
