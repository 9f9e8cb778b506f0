/*
 * Presents and edits a list of child entries (KindViewModel) held by a KinderModel. Assigning
 * Model rebuilds the Kinder collection, subscribes to its change events and then builds UI state
 * rules, starting asynchronous loading of zip and city tries from master data. The rules enable
 * adding, removing and opening a child only when Entfaellt is not true and both tries have loaded.
 * List changes re-link children to this model, mark the view model changed and tell a parent
 * collector when names, call names or nationalities change. That collector reads the remarks from
 * the children's nationalities through AutomatischeMADErgaenzendeAngaben.
 */
namespace Else.ViewModel.ViewModels {
   using System;
   using System.Linq.Expressions;
   using System.Collections;
   using System.Windows.Threading;
   using System.Collections.Generic;

   using Base.Utils;
   using IoC = Base.Utils.IoC;
   using Base.MessageBoxHandler;
   using Base.Validation;
   using Caliburn.Micro;
   using Model.MasterData;
   using Model.Models;
   using WpfBase.Authorization;
   using WpfBase.Utils;
   using Framework;
   using Interfaces;
   using Items;
   using Base.Model;
   using ResourceLib;

   public class KinderViewModel : ValidatableScreen, IKinder, IModelContainer, IMADErgaenzendeAngabenProvider {

      #region Fields

      /// <summary>
      /// Combined condition shared by the New, Remove and Detail values: Entfaellt not true and
      /// both master data tries loaded.
      /// </summary>
      private StateRule stateEnabled;
      private UIStateValue uiEnabledNew;
      private UIStateValue uiEnabledRemove;
      private UIStateValue uiEnabledDetail;
      private UIStateValue uiVisibilityDetail;
      /// <summary>
      /// Created in InitUIStateRules, so these stay null until a non-null model has been loaded.
      /// </summary>
      private AsyncUIStateValue<StringTrie> stateZips;
      private AsyncUIStateValue<StringTrie> stateCities;
      private KindViewModel selectedItem;
      private IModelMasterData md;
      private StringTrie zips;
      private StringTrie cities;
      private KinderModel model;
      /// <summary>
      /// Source of the keys that InitUIStateRules passes to each state value, read through the
      /// UIStateKey properties.
      /// </summary>
      private UIStateContext uiStateContext = new UIStateContext();
      /// <summary>
      /// Zips and Cities have separate locks, so reading one never waits on a write to the other.
      /// </summary>
      private object lockZips = new object();
      private object lockCities = new object();

      #endregion Fields

      #region Constructors

      public KinderViewModel() {
         InitializeViewModel();

         // Registers Entfaellt as a property that depends on Kinder.
         AddPropertyDependency<bool?, ViewModelModelCollection<KindViewModel, KindModel, List<KindModel>>>(() => Entfaellt, () => Kinder, false);

      } // KinderViewModel

      /// <summary>
      /// Handles Kinder changes: a non-empty list resolves an unset Entfaellt, and certain changes
      /// notify the parent supplementary-entries collector.
      /// </summary>
      protected override void OnCollectionChanged(string propertyName, string itemPropertyName) {
         base.OnCollectionChanged(propertyName, itemPropertyName);

         bool mADErganzendeAngabenChanged = false;

         if(propertyName.Equals(CSUtils.PN<ViewModelModelCollection<KindViewModel, KindModel, List<KindModel>>>(() => Kinder))) {
            if(Kinder.Count > 0) {
               // Example: the first child is added while Entfaellt is null, so it becomes false; a
               // value already set to true or false is kept.
               if(!Entfaellt.HasValue)
                  Entfaellt = false;
            }
            NotifyOfPropertyChange(() => Entfaellt);
            // A null item property name is treated like a nationality change.
            if(itemPropertyName == null || itemPropertyName.Equals(CSUtils.TPN<KindViewModel, object>(x => x.Staatsangehoerigkeiten)))
               mADErganzendeAngabenChanged = true;
         }

         if(itemPropertyName != null) {
            // This check runs for any propertyName, not only for Kinder.
            if(itemPropertyName.Equals(CSUtils.TPN<KindViewModel, object>(x => x.Name)) || itemPropertyName.Equals(CSUtils.TPN<KindViewModel, object>(x => x.Rufname)))
               mADErganzendeAngabenChanged = true;
         }

         // The collector is reached through ApplyToParent; the lambda returns true after notifying
         // it.
         if(mADErganzendeAngabenChanged)
            ViewModelUtils.ApplyToParent<IMADErgaenzendeAngabenCollector>(this, (IMADErgaenzendeAngabenCollector eac, object userData) => {
               eac.AutomatischeMADErgaenzendeAngabenChanged();
               return true;
            });

      } // OnCollectionChanged

      #endregion Constructors

      #region Model Handling

      /// <summary>
      /// Runs from the Model setter after LoadModelData; with a null model no rules are built and
      /// no loading starts.
      /// </summary>
      protected override void OnModelLoaded() {
         base.OnModelLoaded();

         if(Model != null) {
            InitUIStateRules();

            stateZips.Start();
            stateCities.Start();
         }
      } // OnModelLoaded

      private void InitUIStateRules() {
         // On Start each async value reads the trie from master data and stores it through the
         // Zips or Cities setter, which locks and raises a change notice.
         stateZips = new AsyncUIStateValue<StringTrie>(UIStateKeyZips, UIStateFlag.Enabled, (ud) => MD.Zips, (StringTrie data, object ud) => {
            Zips = data;
         });

         stateCities = new AsyncUIStateValue<StringTrie>(UIStateKeyCities, UIStateFlag.Enabled, (ud) => MD.Cities, (StringTrie data, object ud) => {
            Cities = data;
         });

         #region stateEnabled

         stateEnabled = new StateRule();
         // A null Entfaellt counts as false. Example: Entfaellt null, zips loaded, cities still
         // loading gives false, so New stays disabled.
         stateEnabled.Rule = () => !(Entfaellt ?? false) && stateZips.Value && stateCities.Value;

         stateEnabled.AddObservedProperty(this, () => Entfaellt);
         stateEnabled.AddStateValue(stateZips);
         stateEnabled.AddStateValue(stateCities);

         #endregion stateEnabled

         #region uiEnabledNew

         uiEnabledNew = new UIStateValue(UIStateKeyChildrenNew, UIStateFlag.Enabled);
         uiEnabledNew.Rule = () => stateEnabled.Value;
         uiEnabledNew.AddStateValue(stateEnabled);

         #endregion uiEnabledNew

         #region uiEnabledRemove

         uiEnabledRemove = new UIStateValue(UIStateKeyChildrenRemove, UIStateFlag.Enabled);
         // Remove and Detail also need a selected child, so they watch SelectedItem as well as
         // stateEnabled.
         uiEnabledRemove.Rule = () => stateEnabled.Value && SelectedItem != null;
         uiEnabledRemove.AddStateValue(stateEnabled);
         uiEnabledRemove.AddObservedProperty(this, () => SelectedItem);

         #endregion uiEnabledRemove

         #region uiEnabledDetail

         uiEnabledDetail = new UIStateValue(UIStateKeyChildrenDetail, UIStateFlag.Enabled);
         uiEnabledDetail.Rule = () => stateEnabled.Value && SelectedItem != null;
         uiEnabledDetail.AddStateValue(stateEnabled);
         uiEnabledDetail.AddObservedProperty(this, () => SelectedItem);

         #endregion uiEnabledDetail

         #region uiVisibilityDetail

         // Visibility depends only on Entfaellt, so the list shows while the tries are still
         // loading even though its buttons are disabled.
         uiVisibilityDetail = new UIStateValue(UIStateKeyChildren, UIStateFlag.Visible);
         uiVisibilityDetail.Rule = () => !(Entfaellt ?? false);
         uiVisibilityDetail.AddObservedProperty(this, () => Entfaellt);

         #endregion uiVisibilityDetail

      } // InitUIStateRules

      public string UIStateKeyZips { get => uiStateContext.GetContextKey(UIStateKeys.Zips); }
      public string UIStateKeyCities { get => uiStateContext.GetContextKey(UIStateKeys.Cities); }
      public string UIStateKeyChildrenNew { get => uiStateContext.GetContextKey(UIStateKeys.ChildrenNew); }
      public string UIStateKeyChildrenRemove { get => uiStateContext.GetContextKey(UIStateKeys.ChildrenRemove); }
      public string UIStateKeyChildrenDetail { get => uiStateContext.GetContextKey(UIStateKeys.ChildrenDetail); }
      public string UIStateKeyChildren { get => uiStateContext.GetContextKey(UIStateKeys.Children); }

      public KindViewModel SelectedItem {
         get => selectedItem;

         set {
            if(selectedItem != value) {
               selectedItem = value;
               NotifyOfPropertyChange(() => SelectedItem);
            }
         }
      } // SelectedItem

      /// <summary>
      /// The new child is linked to this model and view model before it is added; the collection is
      /// changed under Lock.
      /// </summary>
      public void NewChild() {
         KindViewModel k = new KindViewModel();
         k.Model = new KindModel();
         k.Model.ParentModel = Model;
         k.ParentViewModel = this;

         lock(Lock) {
            Kinder.Add(k);
         }
         // Selection is deferred to ApplicationIdle priority, so it runs after the dispatcher has
         // finished higher-priority work queued by the add.
         WpfUtils.InvokeDelayed<KinderViewModel, KindViewModel>((t, i) => SelectedItem = i, this, k, DispatcherPriority.ApplicationIdle);
      } // NewChild

      /// <summary>
      /// The selection is captured first, so the child removed is the one selected when the command
      /// started, even if the selection changes while the dialog is open.
      /// </summary>
      public async void RemoveChild() {
         var selItem = SelectedItem;

         if(selItem != null) {
            var c = new EmptyCheckContext();
            // A child whose model checks as empty is removed without asking; otherwise a No answer
            // keeps it.
            if(!selItem.Model.CheckEmpty(c)) {
               var result = await IoC.Get<IMessageBoxHandler>().AskYesNo(null, ResourceLib.Properties.Resources.const_selektiertes_Kind_entfernen);

               if(result == MBResult.No)
                  return;
            }

            lock(Lock) {
               Kinder.Remove(selItem);
            }
         }
      } // RemoveChild

      /// <summary>
      /// Acts only when children exist and Entfaellt is true: No resets Entfaellt to false and
      /// keeps the children, Yes clears the list.
      /// </summary>
      public async void Obsolete() {
         if(Kinder != null && Kinder.Count > 0) {
            if(Entfaellt ?? false) {
               // Ist das beabsichtigt
               var mbResult = await IoC.Get<IMessageBoxHandler>().AskYesNo(null, ResourceLib.Properties.Resources.const_alle_Kinder_entfernen);

               if(mbResult == MBResult.No) {
                  Entfaellt = false;
                  return;
               }
               lock(Lock) {
                  Kinder.Clear();
               }
            }
         }
      } // Obsolete


      public string BPWohnsitz { get; private set; }
      public bool BPWohnsitzBerechnet { get; private set; }

      public void OnBPWohnsitzChanged(string wohnsitz, bool berechnet) {
         // The updates run inside a ChangeTrackingSuspender for this view model.
         using(new ChangeTrackingSuspender(this)) {
            this.BPWohnsitz = wohnsitz;
            this.BPWohnsitzBerechnet = berechnet;

            foreach(var k in Kinder) {
               // Example: berechnet true gives every child false; berechnet false gives true only
               // to children whose WohntBeiBP is true, with null counting as false.
               k.UpdateBPWohnsitz(!berechnet && (k.WohntBeiBP ?? false));
            }
         }
      } // OnBPWohnsitzChanged

      /// <summary>
      /// Resolved from IoC on first use and cached for later calls.
      /// </summary>
      private IModelMasterData MD => md ?? (md = IoC.Get<IModelMasterData>());

      public IEnumerable<MDState> States => MD.States;

      public StringTrie Zips {
         get {
            lock(lockZips) {
               return zips;
            }
         }
         set {
            lock(lockZips) {
               zips = value;
               NotifyOfPropertyChange(() => Zips);
            }
         }
      } // Zips

      public StringTrie Cities {
         get {
            lock(lockCities) {
               return cities;
            }
         }
         set {
            lock(lockCities) {
               cities = value;
               NotifyOfPropertyChange(() => Cities);
            }
         }
      } // Cities

      #endregion Model Handling

      #region IMADErgaenzendeAngabenProvider

      /// <summary>
      /// Each child with a remarked nationality yields that nationality's EABemerkung, numbered
      /// with DocumentId and suffixed by the child's position. The index counts children, not
      /// entries. Example: the second child has none, and the third and fifth have remarks. The
      /// third child's entries all get "c" and the fifth child's get "", because only positions 0
      /// to 2 get a letter.
      /// </summary>
      public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeMADErgaenzendeAngaben {
         get {
            var index = 0;

            foreach(var k in Kinder) {
               foreach(var s in k.Staatsangehoerigkeiten) {
                  if(!string.IsNullOrEmpty(s.Bemerkung)) {
                     var o = s.EABemerkung;
                     o.Nummer = DocumentId;
                     o.Suffix = index < 3 ?
                        ((char)('a' + index)).ToString() :
                        "";

                     yield return o;
                  }
               }
               ++index;
            }
         }
      } // AutomatischeMADErgaenzendeAngaben

      #endregion IMADErgaenzendeAngabenProvider

      #region IModelContainer

      /// <summary>
      /// Lists the properties backed by KinderModel; null, empty or other names give false.
      /// </summary>
      public static bool IsModelProperty(string propertyName) {
         if(!string.IsNullOrEmpty(propertyName)) {
            switch(propertyName) {
               case "Entfaellt":
               case "Kinder":
               case "DocumentId":
                  return true;
            }
         }

         return false;
      } // IsModelProperty

      /// <summary>
      /// Assigning the current instance again does nothing. Otherwise Kinder is rebuilt before
      /// OnModelLoaded creates the state rules, so the rules are built with the new collection
      /// already in place.
      /// </summary>
      public KinderModel Model {
         get => model;
         set {
            if(model != value) {
               model = value;
               NotifyOfPropertyChange("Model");
               IsChanged = true;

               LoadModelData();
               OnModelLoaded();
            }
         }
      } // Model
      IModel IModelContainer.Model {
         get => Model;
         set {
            // The cast throws InvalidCastException for any model that is not a KinderModel.
            Model = (KinderModel)value;
         }
      } // Model

      public IModelContainer ParentViewModel { get; set; }

      /// <summary>
      /// No sub view models; children are reached through Collections instead.
      /// </summary>
      public IEnumerable<IModelContainer> SubViewModels {
         get {
            yield break;
         }
      } // SubViewModels

      public int CollectionModifiedCount { get; set; }
      public IEnumerable<IList> Collections {
         get {
            yield return Kinder;
         }
      } // Collections

      #endregion IModelContainer

      #region ViewModel Implementation

      private void InitializeViewModel() {
      } // InitializeViewModel

      private void LoadModelData() {
         if(Model != null) {
            // Going through the Kinder setter marks the view model changed and raises a Kinder
            // notice; with a null model the previous collection stays.
            Kinder = new ViewModelModelCollection<KindViewModel, KindModel, List<KindModel>>(this, Model, nameof(Kinder));
            Kinder.VMMCollectionChanged += Kinder_VMMCollectionChanged;
         }
      } // LoadModelData

      #endregion ViewModel Implementation

      #region Properties

      #region Entfaellt

      /// <summary>
      /// Read under Model.Lock; with no model it returns null, which the state rules treat as
      /// false.
      /// </summary>
      public bool? Entfaellt {
         get {
            if(Model != null) {
               lock(Model.Lock) {
                  return Model.Entfaellt;
               }
            } else
               return null;
         }
         set {
            // Ignored when there is no model or the value is unchanged; the notice and IsChanged
            // follow after the lock is released.
            if(Model != null && !object.Equals(Model.Entfaellt, value)) {
               lock(Model.Lock) {
                  Model.Entfaellt = value;
               }
               NotifyOfPropertyChange("Entfaellt");
               IsChanged = true;
            }
         }
      }

      #endregion Entfaellt

      #region Kinder

      public ViewModelModelCollection<KindViewModel, KindModel, List<KindModel>> Kinder {
         get => _Kinder;
         private set {
            _Kinder = value;
            IsChanged = true;
            NotifyOfPropertyChange("Kinder");
         }
      } // Kinder

      ViewModelModelCollection<KindViewModel, KindModel, List<KindModel>> _Kinder;

      private void Kinder_VMMCollectionChanged(object sender, NotifyVMMCollectionChangedEventArgs e) {
         Kinder_DetachModel(e.OldModels);
         Kinder_AttachModel(e.NewModels);

         // Model-backed child properties and structural changes mark the view model changed and go
         // through OnCollectionChanged. Other modifications only re-raise the three error
         // properties, so error displays refresh without marking the data changed.
         if(KindViewModel.IsModelProperty(e.ModifiedModelPropertyName) || e.Action != NotifyVMMCollectionChangedAction.ModelModified) {
            IsChanged = true;
            OnCollectionChanged(nameof(Kinder), e.ModifiedModelPropertyName);
         } else if(e.ModifiedModelPropertyName == "HasErrors" || e.ModifiedModelPropertyName == "AllErrors" || e.ModifiedModelPropertyName == "AllErrorsSorted") {
            NotifyOfPropertyChange(e.ModifiedModelPropertyName);
         }
      } // Kinder_VMMCollectionChanged

      /// <summary>
      /// Re-links added children to this model and view model; Kinder_DetachModel, called first,
      /// clears the links of removed ones.
      /// </summary>
      private void Kinder_AttachModel(IEnumerable items) {
         if(items != null) {
            foreach(KindViewModel k in items) {
               k.Model.ParentModel = Model;
               k.ParentViewModel = this;
            }
         }
      } // Kinder_AttachModel

      private void Kinder_DetachModel(IEnumerable items) {
         if(items != null) {
            foreach(KindViewModel k in items) {
               k.Model.ParentModel = null;
               k.ParentViewModel = null;
            }
         }
      } // Kinder_DetachModel

      #endregion Kinder

      #region DocumentId

      /// <summary>
      /// Same lock and change pattern as Entfaellt; the value also becomes the Nummer of every
      /// supplementary entry.
      /// </summary>
      public string DocumentId {
         get {
            if(Model != null) {
               lock(Model.Lock) {
                  return Model.DocumentId;
               }
            } else
               return null;
         }
         set {
            if(Model != null && !string.Equals(Model.DocumentId, value)) {
               lock(Model.Lock) {
                  Model.DocumentId = value;
               }
               NotifyOfPropertyChange("DocumentId");
               IsChanged = true;
            }
         }
      }

      #endregion DocumentId

      #endregion Properties

      #region ValidatableScreen

      /// <summary>
      /// Only the three model-backed properties are validated against the model; any other name, or
      /// a missing model, gives null.
      /// </summary>
      protected override ValidationResult OnValidateModelProperty(string propertyName) {
         ValidationResult result = null;

         if(Model != null) {
            switch(propertyName) {
               case "Entfaellt":
               case "Kinder":
               case "DocumentId":
                  result = Validator.ValidateProperty(Model, propertyName);
                  break;
            } // switch

         } // if

         return result;
      } // OnValidateModelProperty

      /// <summary>
      /// Validates the whole model as it stands, with no null check here.
      /// </summary>
      protected override ValidationResult OnValidateModel() {
         return Validator.ValidateObject(Model);
      } // OnValidateModel

      #endregion ValidatableScreen

   } // KinderViewModel

} // Else.ViewModel.ViewModels
