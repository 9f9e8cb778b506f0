/*
 * Provides a base Caliburn.Micro screen that adds change tracking, validation, error aggregation,
 * dependent-property notification, queued view actions and layout-state hooks. Every property
 * notification for a non-meta property goes to a PropertyValidator for asynchronous validation and
 * is then fanned out to any dependent properties registered for it. Validation outcomes come back
 * through NotifyOnErrorsChanged, which raises ErrorsChanged, records the result in the document's
 * failure counter and, when the error hash differs, queues idle-priority notifications for
 * HasErrorsChangedByChange, HasErrors and AllErrors. Screens that also implement IModelContainer
 * pass change and error flags up the ParentViewModel chain. Their collections and sub-view-models
 * feed into error queries, AcceptChanges and Dispose.
 */
using Caliburn.Micro;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.ViewModel.Interfaces;
using Else.WpfBase.Authorization;
using Else.WpfBase.Layout;
using Else.WpfBase.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Else.ViewModel.Framework
{
    /// <summary>
    /// Several members cast this to IModelContainer and use its Model without checking, among them
    /// NotifyOnErrorsChanged, AllErrors and HasErrors. A derived screen must therefore implement
    /// IModelContainer before those paths run, or they throw.
    /// </summary>
    public abstract class ValidatableScreen : Screen, IChangeTracking, ISuspendChangeTracking, IValidateProperty, INotifyDataErrorInfo, IUILayoutState, IDisposable
    {
        #region Constructors
        //---------------------------------------------------------------------
        public ValidatableScreen()
            : base()
        {
            // Created before anything else because NotifyOfPropertyChange, GetErrors, HasErrors,
            // AllErrors and Dispose all dereference this field.
            this.propertyValidator = new PropertyValidator(this);

            // The Activated handler is empty. Only the deactivation handler does work.
            Activated += ValidatableScreen_Activated;
            // On every deactivation the static UIStateBehavior store is cleared through its
            // RemoveCollectedEntries call.
            Deactivated += ValidatableScreen_Deactivated;
        }

        #endregion Constructors

        #region IUILayoutState
        //---------------------------------------------------------------------
        public static IShellBase ShellBase { get; set; }

        LayoutState layoutState;
        /// <summary>
        /// Holds the layout snapshot that GetUILayoutState and ApplyUILayoutState exchange.
        /// LayoutState is not a meta property, so setting it also requests validation of
        /// "LayoutState" through the overridden NotifyOfPropertyChange.
        /// </summary>
        public LayoutState LayoutState
        {
            get
            {
                return this.layoutState;
            }

            set
            {
                layoutState = value;
                NotifyOfPropertyChange(() => LayoutState);
            }
        }

        #endregion IUILayoutState

        #region Protected properties
        //---------------------------------------------------------------------

        protected IValidator Validator
        {
            get
            {
                // Resolved from the Caliburn IoC container on first access and cached. If the
                // container yields null, the lookup repeats on the next access.
                if (validator == null)
                {
                    validator = IoC.Get<IValidator>();
                }

                return validator;
            }
        }

        /// <summary>
        /// Created lazily on the first Add through DocumentTextProvider. GetDocumentText reads the
        /// backing field directly, so lookups alone never allocate it.
        /// </summary>
        Dictionary<string, string> DictDocumentTexts
        {
            get
            {
                if (this.dictDocumentTexts == null)
                {
                    this.dictDocumentTexts = new Dictionary<string, string>();
                }

                return this.dictDocumentTexts;
            }
        }

        #endregion Protected properties

        #region Dictionaries

        /// <summary>
        /// Maps a source property name to the names that must be re-notified after it. For example,
        /// Price → [Total, Tax] means a notification for Price also raises Total and Tax, plus
        /// anything registered under Total or Tax.
        /// </summary>
        Dictionary<string, List<string>> dictPropertyDependencies = new Dictionary<string, List<string>>();
        /// <summary>
        /// True only while NotifyOfPropertyChange is raising dependent notifications. Derived
        /// classes can use it to tell a cascaded notification from a direct one.
        /// </summary>
        protected bool IsDependentPropertyNotifying
        {
            get
            {
                return this.isDependentPropertyNotifying;
            }
        }

        #endregion Dictionaries 

        #region IChangeTracking

        //---------------------------------------------------------------------
        bool isChanged;
        /// <summary>
        /// Marks the screen as edited. A true value bubbles to every ancestor screen, and
        /// AcceptChanges clears it downward.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return this.isChanged;
            }

            protected set
            {
                // While change tracking is suspended, only attempts to set true are dropped.
                // Setting false still goes through, so AcceptChanges works even inside a suspended
                // block.
                if (this.IsChangeTrackingSuspended & value)
                {
                    return;
                }

                // Raised on every non-suppressed set, whether the value changes or not. The
                // IsChanging notification therefore fires and climbs to the parents even when
                // IsChanged is already true.
                IsChanging = true;
                // The IsChanged notification and parent marking happen only on an actual
                // transition, so repeated true assignments are cheap.
                if (!object.Equals(this.isChanged, value))
                {
                    this.isChanged = value;
                    NotifyOfPropertyChange(() => IsChanged);

                    // Only true propagates upward. A parent is never cleared by a child, which
                    // means a parent with another changed child stays marked. The parent's own
                    // setter repeats this step, so the flag reaches the root unless an ancestor
                    // has tracking suspended.
                    if (value)
                    {
                        var modelContainer = this as IModelContainer;

                        if (modelContainer != null && modelContainer.ParentViewModel != null)
                        {
                            ValidatableScreen parentValidatableScreen = modelContainer.ParentViewModel as ValidatableScreen;
                            if (parentValidatableScreen != null)
                            {
                                parentValidatableScreen.IsChanged = true;
                            }
                        }
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        public bool IsChanging
        {
            get
            {
                return this.isChanged;
            }

            // There is no backing field. The setter only raises the notification, which happens
            // for false as well, and passes a true value to the parent screen recursively.
            protected set
            {
                // IsChanging is a meta property, so this notification skips validation and
                // dependency fan-out has nothing to do unless a dependency was registered for it.
                NotifyOfPropertyChange(() => IsChanging);
                if (value)
                {
                    var modelContainer = this as IModelContainer;

                    if (modelContainer != null && modelContainer.ParentViewModel != null)
                    {
                        ValidatableScreen parentValidatableScreen = modelContainer.ParentViewModel as ValidatableScreen;
                        if (parentValidatableScreen != null)
                        {
                            parentValidatableScreen.IsChanging = true;
                        }
                    }
                }

            }
        }



        //---------------------------------------------------------------------
        bool hasErrorsChangedByChange = false;

        /// <summary>
        /// Set to true from the idle callback queued by SetHasErrorsChangedByChangeAsync. Both true
        /// and false are pushed to the parent screen, so the whole ancestor chain mirrors the
        /// child's last value.
        /// </summary>
        public bool HasErrorsChangedByChange
        {
            get
            {
                return this.hasErrorsChangedByChange;
            }

            protected set
            {
                try
                {
                    this.hasErrorsChangedByChange = value;
                    NotifyOfPropertyChange(() => HasErrorsChangedByChange);

                    var modelContainer = this as IModelContainer;

                    if (modelContainer != null && modelContainer.ParentViewModel != null)
                    {
                        ValidatableScreen parentValidatableScreen = modelContainer.ParentViewModel as ValidatableScreen;
                        if (parentValidatableScreen != null)
                        {
                            parentValidatableScreen.HasErrorsChangedByChange = value;
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Clears the coalescing flag whether or not the notification or parent update
                    // throws. The next error-hash change can then queue a fresh idle callback.
                    // Parents run the same finally in their own setter.
                    this.setHasErrorsChangedByChangeAsyncQueued = false;
                }
            }
        }

        #endregion IChangeTracking

        #region Public Properties
        //---------------------------------------------------------------------
        public string ViewObjectId
        {
            // Returns an empty string when the screen is not a model container or has no model.
            // Otherwise it returns the model's Identifier formatted through string.Format, so a
            // null Identifier also yields an empty string.
            get
            {
                var modelContainer = this as IModelContainer;
                if (modelContainer == null || modelContainer.Model == null)
                {
                    return "";
                }

                return string.Format("{0}", modelContainer.Model.Identifier);
            }
        }

        #endregion Public Properties

        #region Caliburn.Micro Overrides
        //---------------------------------------------------------------------
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            return base.OnActivateAsync(cancellationToken);
        }

        void ValidatableScreen_Activated(object sender, ActivationEventArgs e)
        {
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // The view must be stored before queued actions are replayed. From then on ApplyToView
            // sees a non-null view and runs new actions immediately instead of queueing them.
            this.viewObject = view;
            ApplyViewActions();
        }

        Task ValidatableScreen_Deactivated(object sender, DeactivationEventArgs e)
        {
            // Completes synchronously. The returned Task only satisfies the asynchronous
            // Deactivated event signature.
            UIStateBehavior.RemoveCollectedEntries();
            return Task.CompletedTask;
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        protected override void OnViewReady(object view)
        {
            base.OnViewReady(view);
        }
        #endregion Overrides

        #region Protected virtual event handlers
        //---------------------------------------------------------------------
        protected virtual void OnModelLoaded()
        {
            // Derived screens call this once their model is assigned. Full-model validation starts
            // only when the screen is a model container with a non-null model; otherwise nothing
            // happens.
            var modelContainer = this as IModelContainer;
            if (modelContainer != null)
            {
                if (modelContainer.Model != null)
                {
                    this.propertyValidator.ValidateModelAsync();
                }
            }
        }
        #endregion Protected virtual event handlers

        #region NotifyPropertyChanged 
        //---------------------------------------------------------------------
        public virtual bool IsMetaProperty(string propertyName)
        {
            // Lists the bookkeeping properties whose notifications must not start validation.
            // NotifyHasErrorsAsync and NotifyAllErrorsAsync raise notifications for HasErrors and
            // AllErrors, and validating those would feed back into the error pipeline. A null or
            // empty name counts as non-meta.
            return !string.IsNullOrEmpty(propertyName)
                   && (propertyName.Equals(CSUtils.PN(() => this.HasErrorsChangedByChange))
                    || propertyName.Equals(CSUtils.PN(() => HasErrors))
                    || propertyName.Equals(CSUtils.PN(() => AllErrors))
                    || propertyName.Equals(CSUtils.PN(() => AllErrorsSorted))
                    || propertyName.Equals(CSUtils.PN(() => IsChanging))
                    || propertyName.Equals(CSUtils.PN(() => IsChanged)));
        }

        //---------------------------------------------------------------------
        public override void NotifyOfPropertyChange([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Order matters: listeners are told first, then the property is queued for validation,
            // then dependents are raised.
            base.NotifyOfPropertyChange(propertyName);

            if (!IsMetaProperty(propertyName))
            {
                propertyValidator.ValidatePropertyAsync(propertyName);
            }

            // Dependent properties are raised through base.NotifyOfPropertyChange, so they are
            // neither validated nor expanded again. The flag also stops a second cascade if a
            // listener re-enters this override during the fan-out.
            if (!isDependentPropertyNotifying)
            {
                if (this.dictPropertyDependencies.ContainsKey(propertyName))
                {
                    try
                    {
                        isDependentPropertyNotifying = true;

                        // Collects the transitive set of dependents once each. With Price → Total
                        // and Total → Sum, notifying Price raises Total and Sum exactly once, in
                        // HashSet enumeration order.
                        var propertiesToNotify = new HashSet<string>();
                        GetDependingPropertyNames(this.dictPropertyDependencies, propertyName, propertiesToNotify);


                        foreach (var propName in propertiesToNotify)
                        {
                            base.NotifyOfPropertyChange(propName);
                        }
                    }
                    finally
                    {
                        // Reset in finally so an exception thrown by a listener does not leave
                        // cascades permanently disabled.
                        isDependentPropertyNotifying = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the walk with the notified property as both root and current node, so the root is
        /// never re-notified by a cycle that leads back to it.
        /// </summary>
        private static void GetDependingPropertyNames(Dictionary<string, List<string>> dict, string propertyName, HashSet<string> set)
        {
            RecursiveGetDependingPropertyNames(dict, propertyName, propertyName, set);
        }

        /// <summary>
        /// Walks the dependency graph depth first. The root name is skipped, and a name already in
        /// the set is not expanded again, which ends cycles. For A → B, B → C, C → A and root A,
        /// the set becomes {B, C}: C's edge back to A is ignored as the root, and nothing loops.
        /// </summary>
        private static void RecursiveGetDependingPropertyNames(Dictionary<string, List<string>> dict, string rootPropertyName, string currentPropertyName, HashSet<string> set)
        {
            List<string> list = null;
            if (dict.TryGetValue(currentPropertyName, out list))
            {
                foreach (var propName in list)
                {
                    if (!string.Equals(rootPropertyName, propName))
                    {
                        if (set.Add(propName))
                        {
                            RecursiveGetDependingPropertyNames(dict, rootPropertyName, propName, set);
                        }
                    }
                }
            }
        }
        #endregion NotifyPropertyChanged

        #region Public methods
        //---------------------------------------------------------------------
        public void ValidatePropertyAsync<TProperty>(Expression<Func<TProperty>> property)
        {
            // Resolves the member name from the lambda and queues that property for asynchronous
            // validation without raising a property-changed notification.
            propertyValidator.ValidatePropertyAsync(CSUtils.GetMemberInfo(property).Name);
        }

        //---------------------------------------------------------------------
        public void AddPropertyDependency<TProperty1, TProperty2>(
                Expression<Func<TProperty1>> property1,
                Expression<Func<TProperty2>> property2,
                bool symetric = false)
        {
            // Takes both names from member-access lambdas so renames stay in step with the
            // properties.
            AddPropertyDependency(CSUtils.GetMemberInfo(property1).Name, CSUtils.GetMemberInfo(property2).Name, symetric);
        }

        //---------------------------------------------------------------------
        public void AddPropertyDependency(
                string propertyName1,
                string propertyName2,
                bool symetric = false)
        {
            // The first name is the source and the second the dependent. With symetric true, the
            // reverse edge is also added, so either property raises the other. Because the root is
            // excluded, Price ↔ Total notifying Price raises Total once and not Price again.
            AddPropertyDependency(propertyName1, propertyName2);
            if (symetric)
            {
                AddPropertyDependency(propertyName2, propertyName1);
            }
        }

        //---------------------------------------------------------------------
        void AddPropertyDependency(
                string propertyName1,
                string propertyName2
                )
        {
            // An empty name is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(propertyName1))
            {
                throw new ArgumentNullException("propertyName1");
            }

            if (string.IsNullOrEmpty(propertyName2))
            {
                throw new ArgumentNullException("propertyName2");
            }

            List<string> list = null;
            // The first registration for a source name creates its list, and later registrations
            // append to it.
            if (!this.dictPropertyDependencies.TryGetValue(propertyName1, out list))
            {
                list = new List<string>();
                this.dictPropertyDependencies.Add(propertyName1, list);
            }

            // Duplicate edges are kept in the list. They are harmless because the HashSet in
            // NotifyOfPropertyChange removes repeats at notification time.
            list.Add(propertyName2);
        }

        //---------------------------------------------------------------------
        public void AcceptChanges()
        {
            // Clears this screen's flag even while tracking is suspended, because only true
            // assignments are blocked. It then recurses into each sub-view-model that implements
            // IChangeTracking.
            this.IsChanged = false;

            if (this is IModelContainer)
            {
                foreach (var subViewModel in ((IModelContainer)this).SubViewModels)
                {
                    if (subViewModel is IChangeTracking)
                    {
                        ((IChangeTracking)subViewModel).AcceptChanges();
                    }
                }
            }
        }
        #endregion Public methods

        #region Protected virtual methods
        //---------------------------------------------------------------------
        protected virtual void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            // The flag forces the next NotifyOnErrorsChanged call to queue
            // HasErrorsChangedByChange even when the error hash is unchanged. Notifying the
            // collection property then validates it and raises its dependents.
            this.flagCollectionChanged = true;
            NotifyOfPropertyChange(propertyName);
        }

        //---------------------------------------------------------------------
        protected virtual ValidationResult OnValidateViewModel()
        {
            // Override to add screen-level errors to ValidateModel. Null means no contribution.
            return null;
        }

        //---------------------------------------------------------------------
        protected virtual ValidationResult OnValidateModel()
        {
            // Override to add model-level errors to ValidateModel. Null means no contribution.
            return null;
        }

        //---------------------------------------------------------------------
        protected virtual ValidationResult OnValidateViewModelProperty(string propertyName)
        {
            // Per-property view-model hook. A non-null result here hides the model hook for the
            // same property in ValidateProperty.
            return null;
        }

        //---------------------------------------------------------------------
        protected virtual ValidationResult OnValidateModelProperty(string propertyName)
        {
            // Per-property model hook, consulted only when the view-model hook returned null.
            return null;
        }
        #endregion Protected virtual methods

        #region IValidateProperty
        //---------------------------------------------------------------------
        public void ResetValidationResult<TProperty>(Expression<Func<TProperty>> property)
        {
            // Clears the stored result for one property in the PropertyValidator, found by member
            // name.
            ResetValidationResult(CSUtils.PN(property));
        }
        //---------------------------------------------------------------------
        protected void ResetValidationResult(string propertyName)
        {
            propertyValidator.ResetValidationResult(propertyName);
        }

        //---------------------------------------------------------------------
        public ValidationResult ValidateModel()
        {
            // Always returns a non-null result. When both hooks return null it is empty. Otherwise
            // errors are appended view-model first, then model.
            ValidationResult result = new ValidationResult();

            ValidationResult vmResult = OnValidateViewModel();
            ValidationResult mResult = OnValidateModel();

            if (vmResult != null)
            {
                result.Add(vmResult.Errors);
            }

            if (mResult != null)
            {
                result.Add(mResult.Errors);
            }

            return result;
        }

        //---------------------------------------------------------------------
        public ValidationResult ValidateProperty<TProperty1>(Expression<Func<TProperty1>> property)
        {
            return ValidateProperty(CSUtils.PN(property));
        }

        //---------------------------------------------------------------------
        public ValidationResult ValidateProperty(string propertyName)
        {
            // Unlike ValidateModel, the results are not merged. If OnValidateViewModelProperty
            // returns any result, even one without errors, OnValidateModelProperty is skipped for
            // that property.
            ValidationResult result = OnValidateViewModelProperty(propertyName);
            if (result == null)
            {
                result = OnValidateModelProperty(propertyName);
            }

            return result;
        }
        #endregion IValidateProperty

        #region INotifyDataErrorInfo
        //---------------------------------------------------------------------
        public void NotifyOnErrorsChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            // Shorthand that passes false for both flags, so only ErrorsChanged and a possible
            // hash-driven HasErrorsChangedByChange follow.
            NotifyOnErrorsChanged(CSUtils.PN(property));
        }

        //---------------------------------------------------------------------
        public void NotifyOnErrorsChanged<TProperty>(Expression<Func<TProperty>> property, bool hasErrorsPropertyChanged, bool errorCountChanged)
        {
            NotifyOnErrorsChanged(CSUtils.PN(property), hasErrorsPropertyChanged, errorCountChanged);
        }

        //---------------------------------------------------------------------
        public void NotifyOnErrorsChanged(string propertyName)
        {
            // Passing false for both flags means HasErrors and AllErrors are re-notified only
            // through the hash check, never directly.
            NotifyOnErrorsChanged(propertyName, false, false);
        }

        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        public void NotifyOnErrorsChanged(string propertyName, bool hasErrorsPropertyChanged, bool errorCountChanged)
        {
            // Empty names produce no event and no failure-counter update, so a validator cannot
            // raise ErrorsChanged for the whole object through this method.
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            if (!string.IsNullOrEmpty(propertyName))
            {
                // Unbedingt ingorieren
                if (propertyName.Equals(CSUtils.PN(() => this.HasErrorsChangedByChange))
                    || propertyName.Equals(CSUtils.PN(() => this.HasErrors))
                    || propertyName.Equals(CSUtils.PN(() => this.AllErrors))
                    || propertyName.Equals(CSUtils.PN(() => this.AllErrorsSorted))
                    || propertyName.Equals(CSUtils.PN(() => this.IsChanging))
                    || propertyName.Equals(CSUtils.PN(() => this.IsChanged)))
                {
                    TraceLog(() => $"ValidatableScreen.NotifyOnErrorsChanged >> ignored '{propertyName}':");
                    return;
                }
            }

            // Serializes event raising and failure-counter updates for this screen, so two
            // validation completions cannot interleave their hash comparisons.
            lock (this.notifyOnErrorsChangedLock)
            {
                if (!string.IsNullOrEmpty(propertyName))
                {
                    if (this.ErrorsChanged != null)
                    {
                        // ErrorsChanged is raised while the lock is held. A handler that calls
                        // back into NotifyOnErrorsChanged on the same thread re-enters, because
                        // Monitor locks are re-entrant.
                        this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
                    }
                }

                string errorHashBeforeValidation = null;
                string errorHashAfterValidation = null;

                if (!string.IsNullOrEmpty(propertyName))
                {
                    var modelContainer = this as IModelContainer;
                    // Requires the screen to be an IModelContainer. If the document action never
                    // runs the callback, both hashes stay null and compare equal, so only the two
                    // flags or flagCollectionChanged can trigger the queued update.
                    DocumentModel.ApplyToDocument(modelContainer.Model, d =>
                        {
                            d.FailureCounter.SetValidationResult(modelContainer.Model, propertyName,
                                                                    this.propertyValidator.GetValidationResult(propertyName),
                                                                    out errorHashBeforeValidation, out errorHashAfterValidation);
                        });
                }

                // A change is detected when the failure counter reports different before and after
                // hashes. For example, a property going from one error to none changes the hash
                // and queues HasErrorsChangedByChange on the dispatcher.
                if (hasErrorsPropertyChanged || flagCollectionChanged || errorHashBeforeValidation != errorHashAfterValidation)
                {
                    // Consumes the collection-changed flag so it triggers the queued update only
                    // once.
                    this.flagCollectionChanged = false;
                    var info = $"Prop:'{propertyName}'";
                    SetHasErrorsChangedByChangeAsync(info);
                }

                if (hasErrorsPropertyChanged)
                {
                    var info = $"Prop:'{propertyName}'";
                    // Queued at idle priority and coalesced, so many property results in one burst
                    // raise HasErrors once.
                    NotifyHasErrorsAsync(info);
                }

                if (errorCountChanged)
                {
                    var info = $"Prop:'{propertyName}'";
                    // Re-notifies both AllErrors and AllErrorsSorted in one idle callback.
                    NotifyAllErrorsAsync(info);
                }
            }
        }

        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        public IEnumerable AllErrorsSorted
        {
            get
            {
                // Without a registered order provider, the unsorted AllErrors sequence is returned
                // as is.
                var ordProvider = ValidationResultOrderUtils.ValidationResultOrderProvider;
                if (ordProvider != null)
                {
                    // The root node has no instance, property or result. It exists only to hold
                    // the top-level property nodes so they can be sorted together.
                    var rootNode = new ValidationResultTreeNode(null, null, null);
                    AddResults(this, rootNode);
                    SortResults(rootNode, ordProvider);

                    var errors = new List<ValidationFailure>();
                    FlattenResults(rootNode, errors);

                    return errors;
                }
                else
                {
                    return AllErrors;
                }
            }
        }

        //---------------------------------------------------------------------
        private static void AddResults(IValidateProperty vp, ValidationResultTreeNode node)
        {
            // The tree anchors each node to the underlying data: the model for a container, or the
            // ModelItemInstance for a view item. Anything that is neither contributes no nodes,
            // including its list items.
            var modelContainer = vp as IModelContainer;
            var viewItem = vp as IViewItem;
            var instance = modelContainer != null ? (object)modelContainer.Model : viewItem != null ? (object)viewItem.ModelItemInstance : null;

            if (instance != null)
            {
                // Every public instance property is probed by name. Properties without a stored
                // result, or with a valid one, add no node of their own.
                foreach (var propertyInfo in vp.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    ValidationResultTreeNode propNode = null;
                    var propertyResult = vp.GetValidationResult(propertyInfo.Name);
                    if (propertyResult != null && !propertyResult.IsValid)
                    {
                        propNode = new ValidationResultTreeNode(instance, propertyInfo.Name, propertyResult);
                        node.Children.Add(propNode);
                    }

                    // Only generic list properties are descended into. Their items are gathered
                    // under the property's node, which is created with a null result if the
                    // property itself had no errors.
                    if (propertyInfo.PropertyType.IsGenericType && typeof(IList).IsAssignableFrom(propertyInfo.PropertyType))
                    {
                        object lockobject;
                        if (instance is IModel)
                        {
                            // Model and model-item instances supply their shared lock, so the list
                            // is copied while no other holder of that lock can change it.
                            lockobject = ((IModel)instance).Lock;
                        }
                        else if (instance is IModelItem)
                        {
                            lockobject = ((IModelItem)instance).Lock;
                        }
                        else
                        {
                            lockobject = new object();
                        }

                        ArrayList itemList = null;
                        lock (lockobject)
                        {
                            IList list = (IList)propertyInfo.GetValue(vp, null);
                            if (list != null)
                            {
                                // The copy lets the recursion below run outside the lock, keeping
                                // the locked section short.
                                itemList = new ArrayList(list);
                            }
                        }
                        if (itemList != null)
                        {
                            foreach (var listItem in itemList)
                            {
                                if (listItem is IValidateProperty)
                                {
                                    // The placeholder node is created only once at least one item
                                    // can carry results. A list of plain values therefore adds no
                                    // empty nodes.
                                    if (propNode == null)
                                    {
                                        propNode = new ValidationResultTreeNode(instance, propertyInfo.Name, null);
                                        node.Children.Add(propNode);
                                    }

                                    // Recursion gives each item its own subtree, so errors end up
                                    // grouped under the owning list property.
                                    AddResults((IValidateProperty)listItem, propNode);
                                }
                            }
                        }
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        private static void SortResults(ValidationResultTreeNode node, IValidationResultOrderProvider vrop)
        {
            // Each child gets its order from the provider by instance type and property name, with
            // a null name sent as an empty string. Nodes without an instance keep Order 0.
            foreach (var child in node.Children)
            {
                if (child.Instance != null)
                {
                    child.Order = vrop.GetValidationResultOrder(child.Instance.GetType(), child.Propertyname ?? "");
                }

                SortResults(child, vrop);
            }

            // Siblings are sorted after their subtrees. List.Sort is not stable, so siblings with
            // equal Order can appear in any relative order.
            node.Children.Sort((x, y) =>
                    {
                        return x.Order.CompareTo(y.Order);
                    });
        }

        //---------------------------------------------------------------------
        private void FlattenResults(ValidationResultTreeNode node, List<ValidationFailure> flattened)
        {
            // Pre-order flattening: a node's own failures come before those of its descendants. A
            // property's errors therefore precede the errors of the items in its list.
            foreach (var child in node.Children)
            {
                if (child.Result != null)
                {
                    foreach (var vf in child.Result.Errors)
                    {
                        flattened.Add(vf);
                    }
                }

                FlattenResults(child, flattened);
            }
        }
        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        private class ValidationResultTreeNode
        {
            /// <summary>
            /// A tree node pairing an owning instance and property name with that property's
            /// validation result. Order is filled in later by SortResults.
            /// </summary>
            public ValidationResultTreeNode(object instance, string propertyname, ValidationResult result)
            {
                this.Instance = instance;
                this.Propertyname = propertyname;
                this.Result = result;
                this.Children = new List<ValidationResultTreeNode>();
            }

            public object Instance { get; private set; }
            public string Propertyname { get; private set; }
            public ValidationResult Result { get; private set; }
            public List<ValidationResultTreeNode> Children { get; private set; }

            public int Order { get; set; }
        }

        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        public IEnumerable AllErrors
        {
            // A lazy iterator that re-reads the validator and the collections on each enumeration.
            // Own errors come first, then errors from collection items.
            get
            {
                foreach (var e in this.propertyValidator.AllErrors)
                {
                    yield return e;
                }

                foreach (var e in this.AllCollectionErrors)
                {
                    yield return e;
                }
            }
        }

        //---------------------------------------------------------------------
        public ValidationResult GetValidationResult(string propertyName)
        {
            return this.propertyValidator.GetValidationResult(propertyName);
        }

        //---------------------------------------------------------------------
        private IEnumerable AllCollectionErrors
        {
            get
            {
                // Walks every collection exposed by the container. Items that are view items or
                // screens contribute their errors only when they report HasErrors; all other items
                // are skipped.
                IModelContainer container = (IModelContainer)this;
                foreach (var l in container.Collections)
                {
                    if (l != null)
                    {
                        foreach (var item in l)
                        {
                            if (item is IViewItem)
                            {
                                IViewItem ivi = (IViewItem)item;
                                if (ivi.HasErrors)
                                {
                                    foreach (var e in ivi.AllErrors)
                                    {
                                        yield return e;
                                    }
                                }
                            }
                            else if (item is ValidatableScreen)
                            {
                                ValidatableScreen vs = (ValidatableScreen)item;
                                if (vs.HasErrors)
                                {
                                    foreach (var e in vs.AllErrors)
                                    {
                                        yield return e;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        public int ErrorCount
        {
            get
            {
                // Counts only this screen's own validator errors. Errors from collection items,
                // which HasErrors and AllErrors include, are not counted.
                return this.propertyValidator.ErrorCount;
            }
        }

        //---------------------------------------------------------------------
        private void SetHasErrorsChangedByChangeAsync(string info)
        {
            // Coalesces bursts: once a callback is queued, further calls return until the
            // HasErrorsChangedByChange setter clears the flag in its finally block. Ten property
            // results before the dispatcher goes idle thus produce one set to true.
            if (this.setHasErrorsChangedByChangeAsyncQueued)
            {
                return;
            }

            this.setHasErrorsChangedByChangeAsyncQueued = true;

            WpfUtils.InvokeDelayed(vs =>
                    {
                        vs.HasErrorsChangedByChange = true;
                    },
                    this, DispatcherPriority.ApplicationIdle);
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        //---------------------------------------------------------------------
        public IEnumerable GetErrors(string propertyName)
        {
            // Per-property errors for INotifyDataErrorInfo bindings come only from this screen's
            // validator and do not include collection items.
            return this.propertyValidator.GetErrors(propertyName);
        }


        //---------------------------------------------------------------------
        public bool HasErrors
        {
            get
            {
                // Own errors are checked first. The collection scan runs only when the validator
                // reports none.
                return this.propertyValidator.HasErrors || this.HasCollectionsError;
            }
        }

        //---------------------------------------------------------------------
        bool HasCollectionsError
        {
            get
            {
                // Without a model, collection errors are not considered at all and the result is
                // false.
                IModelContainer container = (IModelContainer)this;
                List<IList> arrayLists = new List<IList>();

                if (container.Model != null)
                {
                    lock (container.Model.Lock)
                    {
                        // The set of collections is snapshotted under the model lock. Each list is
                        // then copied again before scanning, so items can be checked without
                        // holding the lock.
                        arrayLists = new List<IList>(container.Collections);
                    }

                    foreach (IList l in arrayLists)
                    {
                        if (l != null)
                        {
                            foreach (var item in new ArrayList(l))
                            {
                                if (item is IViewItem)
                                {
                                    if (((IViewItem)item).HasErrors)
                                    {
                                        // Stops at the first item reporting errors, so the scan
                                        // cost depends on where the first faulty item sits.
                                        return true;
                                    }
                                }
                                else if (item is ValidatableScreen)
                                {
                                    if (((ValidatableScreen)item).HasErrors)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }
        #endregion INotifyDataErrorInfo

        #region IUILayoutState
        //---------------------------------------------------------------------
        public object GetUILayoutState()
        {
            // Each call replaces the stored LayoutState with a new instance, which raises its
            // notification, and returns that new instance's State.
            LayoutState = new LayoutState();
            return LayoutState.State;
        }

        //---------------------------------------------------------------------
        public void ApplyUILayoutState(object state)
        {
            // A null state leaves the current LayoutState untouched. Otherwise it is wrapped in a
            // new LayoutState and stored.
            if (state != null)
            {
                LayoutState = new Else.WpfBase.Layout.LayoutState()
                {
                    State = state,
                };
            }
        }
        #endregion IUILayoutState

        #region ViewObject methods
        //---------------------------------------------------------------------
        object viewObject;
        public object ViewObject
        {
            get
            {
                return this.viewObject;
            }
        }

        //---------------------------------------------------------------------
        private void ApplyViewActions()
        {
            // Replays queued actions in FIFO order. An action is removed only after Apply
            // succeeds, so one that throws stays at the head, the exception leaves OnViewLoaded,
            // and that action runs first again on the next replay.
            while (this.viewActions.Count > 0)
            {
                ViewAction va = this.viewActions.Peek();
                try
                {
                    va.Apply(viewObject);
                    this.viewActions.Dequeue();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        //---------------------------------------------------------------------
        public void ApplyToView(Action<object, object> action, object userData)
        {
            // Runs the action at once when the view is known. Otherwise it is queued until
            // OnViewLoaded. After Dispose clears the view, new actions are queued again.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            if (this.viewObject != null)
            {
                action(this.viewObject, userData);
            }
            else
            {
                this.viewActions.Enqueue(new ViewAction(action, userData));
            }
        }

        #endregion ViewObject methods

        #region DocumentTextProvider

        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        public class DocumentTextProvider
        {
            /// <summary>
            /// Indexer-based text lookup bound to one screen. Reads search the parent chain, while
            /// writes go only to the host screen.
            /// </summary>
            ValidatableScreen hostScreen;
            public DocumentTextProvider(ValidatableScreen vs)
            {
                if (vs == null)
                {
                    throw new ArgumentNullException("vs");
                }
                this.hostScreen = vs;
            }

            //---------------------------------------------------------------------
            public string this[string key]
            {
                get
                {
                    if (key == null)
                    {
                        throw new ArgumentNullException("key");
                    }

                    string value = null;
                    // Walks upward through ParentViewModel and stops at the first screen that has
                    // the key. The chain ends where a screen is not a model container or its
                    // parent is not a ValidatableScreen; if no screen has the key, the result is
                    // null.
                    for (ValidatableScreen vs = hostScreen; vs != null; vs = (vs as IModelContainer)?.ParentViewModel as ValidatableScreen)
                    {
                        if (vs.GetDocumentText(key, out value))
                        {
                            break;
                        }
                    }

                    return value;
                }
            }

            //---------------------------------------------------------------------
            public void Add(string key, string value)
            {
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }

                // Uses Dictionary.Add, so adding a key the host already holds throws
                // ArgumentException. A null value is allowed and is found as a hit that returns
                // null.
                this.hostScreen.DictDocumentTexts.Add(key, value);
            }
        }

        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        public virtual bool GetDocumentText(string key, out string value)
        {
            // Virtual so derived screens can supply texts from elsewhere. The provider's parent
            // walk calls this override on each screen.
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            value = null;
            if (this.dictDocumentTexts != null)
            {
                // A missing dictionary means no texts were added, so the method reports false and
                // leaves value null.
                return this.dictDocumentTexts.TryGetValue(key, out value);
            }
            return false;
        }

        //---------------------------------------------------------------------
        DocumentTextProvider documentText;
        public DocumentTextProvider DocumentText
        {
            get
            {
                // One provider per screen, created on first use and bound to this screen for its
                // lifetime.
                if (this.documentText == null)
                {
                    this.documentText = new DocumentTextProvider(this);
                }

                return this.documentText;
            }
        }
        #endregion DocumentTextProvider

        #region Dispose Implementation
        //---------------------------------------------------------------------
        public void Dispose()
        {
            // The order is: dependency map cleared, validator disposed, view reference dropped,
            // then sub-view-models disposed before the parent link and model are cleared.
            this.Dispose(true);
        }

        //---------------------------------------------------------------------
        protected virtual void Dispose(bool disposing)
        {
            this.dictPropertyDependencies.Clear();

            this.propertyValidator.Dispose();

            this.viewObject = null;

            if (this is IModelContainer)
            {
                IModelContainer modelContainer = (IModelContainer)this;
                if (modelContainer.SubViewModels != null)
                {
                    // Each entry of SubViewModels is cast to IModelContainer by the foreach, so
                    // every entry must implement it. Only those that are also IDisposable are
                    // disposed.
                    foreach (IModelContainer vm in modelContainer.SubViewModels)
                    {
                        if (vm is IDisposable)
                        {
                            ((IDisposable)vm).Dispose();
                        }
                    }
                }

                // remove reference to parent
                modelContainer.ParentViewModel = null;

                // unregister model: this will free memory occupied by document model
                modelContainer.Model = null;

            }
        }
        #endregion Dispose Implementation

        #region Lock
        //---------------------------------------------------------------------
        object lockObject = new object();
        /// <summary>
        /// Returns the model's lock while the container has a model, otherwise a private object.
        /// The lock's identity therefore changes when a model is assigned or cleared, so callers
        /// must not hold it across such a change.
        /// </summary>
        public object Lock
        {
            get
            {
                if (this is IModelContainer)
                {
                    IModelContainer modelContainer = (IModelContainer)this;
                    if (modelContainer.Model == null)
                    {
                        return this.lockObject;
                    }

                    return modelContainer.Model.Lock;
                }

                return this.lockObject;
            }
        }

        //---------------------------------------------------------------------
        protected static T WithLock<T>(IModel model, Func<T> func)
        {
            // Runs the function under the given model's lock and returns its result. The model
            // must not be null.
            lock (model.Lock)
            {
                return func();
            }
        }

        #endregion Lock

        #region ISuspendChangeTracking

        //---------------------------------------------------------------------
        int suspendChangeTrackingCount = 0;

        //---------------------------------------------------------------------
        public void SuspendChangeTracking()
        {
            // A counter, so suspensions nest. Suspending twice and resuming once still leaves
            // tracking suspended.
            this.suspendChangeTrackingCount++;
        }

        //---------------------------------------------------------------------
        public void ResumeChangeTracking()
        {
            // Each resume must pair with a suspend. Tracking counts as active again only when the
            // counter is zero or below.
            this.suspendChangeTrackingCount--;
        }

        //---------------------------------------------------------------------
        public bool IsChangeTrackingSuspended
        {
            get
            {
                return this.suspendChangeTrackingCount > 0;
            }
        }

        #endregion ISuspendChangeTracking

        #region (Private) NotifyHasErrorsAsync
        /// <summary>
        /// Coalescing flag for NotifyHasErrorsAsync. It is cleared inside the queued callback after
        /// the notification, so calls made before the dispatcher runs it are dropped.
        /// </summary>
        bool notifyHasErrorsAsyncQueued = false;
        //---------------------------------------------------------------------
        private void NotifyHasErrorsAsync(string info)
        {
            if (this.notifyHasErrorsAsyncQueued)
            {
                return;
            }

            this.notifyHasErrorsAsyncQueued = true;

            WpfUtils.InvokeDelayed(vs =>
                                        {
                                            // HasErrors is a meta property, so this notification
                                            // does not start validation.
                                            vs.NotifyOfPropertyChange(() => this.HasErrors);
                                            this.notifyHasErrorsAsyncQueued = false;
                                        }, this, DispatcherPriority.ApplicationIdle);
        }
        #endregion (Private) NotifyHasErrorsAsync

        #region (Private) NotifyAllErrorsAsync
        /// <summary>
        /// Coalescing flag for NotifyAllErrorsAsync, cleared inside its queued callback.
        /// </summary>
        bool notifyAllErrorsAsyncQueued = false;
        private void NotifyAllErrorsAsync(string info)
        {
            if (this.notifyAllErrorsAsyncQueued)
            {
                return;
            }

            this.notifyAllErrorsAsyncQueued = true;

            WpfUtils.InvokeDelayed(vs =>
                                        {
                                            // Both error views are refreshed together, because
                                            // AllErrorsSorted is built from the same results as
                                            // AllErrors.
                                            vs.NotifyOfPropertyChange(() => AllErrors);
                                            vs.NotifyOfPropertyChange(() => AllErrorsSorted);
                                            this.notifyAllErrorsAsyncQueued = false;
                                        }, this, DispatcherPriority.ApplicationIdle);
        }
        #endregion (Private) NotifyAllErrorsAsync

        #region Debug Support

        /// <summary>
        /// Guards only NotifyOnErrorsChanged. It is separate from Lock, so taking it never waits on
        /// the model's lock.
        /// </summary>
        readonly object notifyOnErrorsChangedLock = new object();
        /// <summary>
        /// Holds ApplyToView actions until a view is attached. It is drained by ApplyViewActions.
        /// </summary>
        Queue<ViewAction> viewActions = new Queue<ViewAction>();
        /// <summary>
        /// Set by OnCollectionChanged and consumed by the next NotifyOnErrorsChanged that reaches
        /// the hash check.
        /// </summary>
        bool flagCollectionChanged = false;
        /// <summary>
        /// True from queueing the idle callback until the HasErrorsChangedByChange setter finishes.
        /// </summary>
        bool setHasErrorsChangedByChangeAsyncQueued = false;
        Dictionary<string, string> dictDocumentTexts;
        IValidator validator;
        bool isDependentPropertyNotifying = false;
        PropertyValidator propertyValidator;

        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        //---------------------------------------------------------------------
        // Use this method to test the performance of UI updates using NotifyOfPropertyChange.
        // All models properties reachable from the passed instance will be updated.
        // Call the methods from the debugger while all screens are already displayed in the gui.
        public static void DoUpdateStressTest(object target)
        {
            // A type counts as having model properties only if it declares a public static
            // IsModelProperty(string). Without one, every property of that object is treated as
            // non-model.
            Func<object, string, bool> isModelProperty = (o, p) =>
           {
               bool isModelProp = false;
               if (o != null)
               {
                   MethodInfo methodInfo = o.GetType().GetMethod("IsModelProperty", BindingFlags.Static | BindingFlags.Public, null, new[] { typeof(String) }, null);
                   isModelProp = (methodInfo != default(MethodInfo)) ? (bool)methodInfo.Invoke(o, new object[] { p }) : false;
               }

               return isModelProp;
           };

            Func<object, PropertyInfo[]> getModelPropertyInfos = o =>
            {
                var mpiList = new List<PropertyInfo>();

                if (o != null)
                {
                    // Collects the public instance properties for which that static check returns
                    // true.
                    foreach (PropertyInfo pi in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (isModelProperty(o, pi.Name))
                        {
                            mpiList.Add(pi);
                        }
                    }
                }

                return mpiList.ToArray();
            };


            // A notification is raised per model property only when the target implements
            // INotifyPropertyChangedEx. The recursion into values runs either way.
            var cn = target as INotifyPropertyChangedEx;
            foreach (var pi in getModelPropertyInfos(target))
            {
                if (cn != null) { cn.NotifyOfPropertyChange(pi.Name); }

                object obj = pi.GetValue(target);
                // The descent continues into model containers, view items and each element of
                // lists, so every model property reachable from the start object is notified.
                if (obj is IModelContainer)
                {
                    DoUpdateStressTest(obj);
                }
                else if (obj is IViewItem)
                {
                    DoUpdateStressTest(obj);
                }
                else if (obj is IList)
                {
                    foreach (var listitem in (IList)obj)
                    {
                        DoUpdateStressTest(listitem);
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        private static void TraceLog(Func<string> getMsgAction)
        {
        }
        #endregion Debug Support
    }
}
