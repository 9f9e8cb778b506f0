/*
 * Represents one node of the navigator tree: its number, display text, validation state, and flags
 * for expansion, selection, visibility and enabling. Adding a node to another node's Children
 * makes the collection handler set the child's Level one deeper (capped at LevelN), copy the
 * parent's NavigatorContext and set its Parent. The constructor adds a new item to the given
 * parent in exactly this way. State combines the node's own state with that of its children, and
 * SetStateAndValidate carries a state change to the parent. The model, the screen type and the
 * cached screen are found by walking up the Parent links, then falling back to NavigatorContext.
 * Dispose releases the cached screen and the context, then disposes every child recursively.
 */
using Caliburn.Micro;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows;

namespace Else.ViewModel.Navigator
{
    public class NavigatorItem : PropertyChangedBase, INavigatorItem, IObservableTree<INavigatorItem>, IDisposable, IValidationNode
    {
        #region Konstrukoren

        /// <summary>
        /// Konstruktor verwenden, wenn der zugehörige Screen keinen View hat und diese Eigenschaft (kein View) vor Anzeige des NaviElements ermittelt werden kann.
        /// Eine Property der ViewModel muss angelegt werden: public NavigatorItem NaviItemXYZ...
        /// Anschließend kann die Instanz des NavigatorItems instanziert und im Konstruktor zugewiesen werden.
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="number"></param>
        /// <param name="text"></param>
        /// <param name="naviContext"></param>
        public NavigatorItem(NavigatorItemId itemId, string number, string text, NavigatorContext naviContext) : this(itemId, number, text, naviContext, (string)null, null)
        {
        }

        /// <summary>
        /// Im Konstruktor können Screens manuell erstellt werden, wenn durch ScreenTypeInterface der benötigte Screen nicht ermittelt werden kann (oder ScreenTypeInterface nicht verwendet wird).
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="number"></param>
        /// <param name="text"></param>
        /// <param name="naviContext"></param>
        /// <param name="targetLocation"></param>
        public NavigatorItem(NavigatorItemId itemId, string number, string text, NavigatorContext naviContext, string targetLocation, object propertyGroupKey = null) : this(itemId, number, text, naviContext, null, null, null, null, targetLocation, propertyGroupKey)
        {
        }
        /// <summary>
        /// Variant for a node that brings its own model provider but has no parent, no screen type
        /// and no view context.
        /// </summary>
        public NavigatorItem(NavigatorItemId itemId, string number, string text, NavigatorContext naviContext, Func<IDocumentModel, IModel> modelProvider, string targetLocation = null, object propertyGroupKey = null) : this(itemId, number, text, naviContext, null, modelProvider, null, null, targetLocation, propertyGroupKey)
        {
        }



        /// <param name="itemId"></param>
        /// <param name="number"></param>
        /// <param name="text"></param>
        /// <param name="naviContext"></param>
        /// <param name="parent"></param>
        /// <param name="modelProvider"></param>
        /// <param name="screenInterfaceType"></param>
        public NavigatorItem(NavigatorItemId itemId, string number, string text, NavigatorContext naviContext = null, NavigatorItem parent = null, Func<IDocumentModel, IModel> modelProvider = null, Type screenInterfaceType = null, string viewContext = null, string targetLocation = null, object propertyGroupKey = null)
        {
            ItemId = itemId;
            Number = number;
            HideNumber = false;
            // Replaces the "{id}" placeholder in the text with the number, for example "3.1" and
            // "Angaben {id}" give "Angaben 3.1".
            Text = CreateText(number, text);
            NavigatorContext = naviContext;
            Parent = parent;
            State = ValidationState.Undefined;
            ModelProvider = modelProvider;
            ScreenInterfaceType = screenInterfaceType;
            _ViewContext = viewContext;
            TargetLocation = targetLocation;
            PropertyGroupKey = propertyGroupKey;
            // New items start as used in supplementary information; callers may change this
            // through the public setter.
            InErgaenzendeAngabenVerwendet = VerwendungInEAs.Verwendet;

            // The handler is attached before any child can be added, so every child receives its
            // Level, context and Parent from this node.
            Children.CollectionChanged += NavigatorItem_CollectionChanged;

            // Adding to the parent's Children runs the parent's handler, which overwrites this
            // item's Level, NavigatorContext and Parent. A naviContext passed together with a
            // parent is therefore replaced by the parent's context.
            if (parent != null)
                parent.Children.Add(this);
        }

        #endregion

        #region Text

        static string CreateText(string number, string text)
        {
            // If number or text is null or empty, the text comes back unchanged, including an
            // unresolved "{id}", and a null text stays null.
            if (!String.IsNullOrEmpty(number) && !String.IsNullOrEmpty(text))
            {
                int pos = text.IndexOf("{id}");
                if (pos >= 0)
                    return text.Replace("{id}", number);
            }

            return text;
        }

        #endregion

        #region Level

        private void NavigatorItem_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled. Removed or replaced children keep their Parent, Level and
            // context, and a Reset from Clear changes nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // The loop casts every new element to NavigatorItem, so adding another
                    // INavigatorItem implementation throws InvalidCastException.
                    foreach (NavigatorItem item in e.NewItems)
                    {
                        // One step below this node, but never deeper than LevelN.
                        item.Level = (NavigatorLevel)Math.Min((int)Level + 1, (int)NavigatorLevel.LevelN);
                        item.NavigatorContext = NavigatorContext;
                        item.Parent = this;
                    }
                    break;
            }
        }
        #endregion

        #region Navigator Item

        ObservableCollection<INavigatorItem> children = new ObservableCollection<INavigatorItem>();

        public ObservableCollection<INavigatorItem> Children
        {
            get { return children; }
        }


        public NavigatorContext NavigatorContext { get; private set; }


        INavigatorItem parent;
        public INavigatorItem Parent
        {
            get { return parent; }
            // Only this class sets Parent: through the collection handler and in Dispose.
            private set
            {
                parent = value;
            }
        }

        #endregion

        #region ItemId

        public NavigatorItemId ItemId { get; set; }

        #endregion

        #region Number

        public string Number { get; set; }

        /// <summary>
        /// Gives an empty string while HideNumber is set, and otherwise the number, which may be
        /// null.
        /// </summary>
        public string NodeId { get => HideNumber ? String.Empty : Number; }

        public bool HideNumber { get; set; }

        #endregion

        #region Text

        /// <summary>
        /// Der angezeigte Text
        /// </summary>
        string text;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                if (!string.Equals(text, value))
                {
                    text = value;
                    NotifyOfPropertyChange(() => Text);
                }
            }
        }

        public string ToolTipText
        {
            get
            {
                // string.Join treats a null Number as empty, so the tooltip then starts with a
                // single space.
                return HideNumber ? Text : string.Join(" ", Number, Text);
            }
        }
        /// <summary>
        /// Collects the Texts from this node up to the root, reverses them and joins them with " /
        /// ", for example root "Dokument" and child "Angaben" give "Dokument / Angaben". Separators
        /// depend on the builder's length, so an empty root text produces no leading separator.
        /// </summary>
        public string Path
        {
            get
            {
                var pathes = new List<string>();

                INavigatorItem item = this;
                while (item != null)
                {
                    pathes.Add(item.Text);
                    item = item.Parent;
                }

                pathes.Reverse();

                var path = new StringBuilder();
                foreach (var t in pathes)
                {
                    if (path.Length > 0)
                    {
                        path.Append(" / ");
                    }
                    path.Append(t);
                }
                return path.ToString();
            }
        }

        #endregion

        #region Level

        NavigatorLevel level;
        public NavigatorLevel Level
        {
            get { return level; }
            // Only the parent's collection handler sets Level, so a root node keeps the enum's
            // default value.
            private set
            {
                if (level != value)
                {
                    level = value;
                    NotifyOfPropertyChange(() => Level);
                }
            }
        }

        #endregion

        #region State

        /// <summary>
        /// Zustand des Screens
        /// Kann sich nicht selbst überwachen und muss daher z.B. nach Validierung manuell zugewiesen werden.
        /// </summary>
        ValidationState state = ValidationState.Undefined;

        public ValidationState State
        {
            get 
            {
                // Combines the own state with ChildrenState. Both undefined gives Undefined,
                // either invalid gives Invalid, and anything else gives Valid; for example own
                // Undefined with a valid child reads as Valid.
                if (state == ValidationState.Undefined && ChildrenState == ValidationState.Undefined)
                    return ValidationState.Undefined;

                return state == ValidationState.Invalid || ChildrenState == ValidationState.Invalid
                    ? ValidationState.Invalid
                    : ValidationState.Valid; ;
            }
            // The setter compares and notifies only for the node's own field. A change in the
            // children alters the getter's result without a notification, which is why
            // NotifyUpdateState exists.
            set
            {
                if (state != value)
                {
                    state = value;
                    NotifyOfPropertyChange(() => State);
                }
            }
        }

        /// <summary>
        /// Stores the new own state, then has validateItem validate the parent and makes the parent
        /// re-raise State so its combined value is read again. Whether ancestors above the parent
        /// are refreshed depends on what validateItem does.
        /// </summary>
        public void SetStateAndValidate(ValidationState newState, Action<INavigatorItem> validateItem)
        {
            if (state != newState)
                State = newState;

            if (Parent != null)
            {
                validateItem(Parent);
                Parent.NotifyUpdateState();
            }
        }


        /// <summary>
        /// Gesamtzustand der gesamten untergeordneten Unterscreens, der auf den Zustand des Screens einen Einfluss hat
        /// </summary>
        public ValidationState ChildrenState
        {
            get
            {
                // Any invalid child makes the result Invalid. Otherwise at least one valid child
                // makes it Valid, and no children or only undefined ones give Undefined. Because
                // child.State includes the child's own children, this covers the whole subtree,
                // for example children Valid and Undefined give Valid.
                int count = 0, countValid = 0, countInvalid = 0;
                foreach (INavigatorItem child in Children)
                {
                    count++;
                    if (child.State == ValidationState.Valid)
                        countValid++;
                    else if (child.State == ValidationState.Invalid)
                        countInvalid++;
                }

                ValidationState state = ValidationState.Undefined;
                if (countInvalid > 0)
                    state = ValidationState.Invalid;
                else if (countInvalid == 0 && countValid > 0)
                    state = ValidationState.Valid;

                return state;
            }
        }

        #endregion

        #region CanExpand

        public bool CanExpand
        {
            get
            {
                // True only when at least one child is Visible. Collapsed or hidden children do
                // not make the node expandable.
                return Children != null ? Children.Where(c => c.Visibility == Visibility.Visible).Count() > 0 : false;
            }
        }

        #endregion

        #region IsExpanded

        bool isExpanded = false;
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;

                    NotifyOfPropertyChange(() => IsExpanded);
                }
            }
        }

        #endregion

        #region IsSelected

        bool isSelected = false;

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    NotifyOfPropertyChange( () => IsSelected);
                }
            }
        }

        public bool IsSelectable
        {
            get
            {
                // Leaves can always be selected. A node with children only when CanBeSelected is
                // set.
                return Children.Count == 0 || CanBeSelected;
            }
        }

        #endregion

        #region Visability

        /// <summary>
        /// Visibility.Visible is the default enum value, so a new node counts as visible until told
        /// otherwise.
        /// </summary>
        Visibility visibility;

        public Visibility Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                if (visibility != value)
                {
                    visibility = value;
                    NotifyOfPropertyChange(() => Visibility);

                }
            }
        }

        #endregion

        #region IsEnabled

        bool isEnabled = true;
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    NotifyOfPropertyChange(() => IsEnabled);
                }
            }
        }

        #endregion

        /// <summary>
        /// Liefert Model, das zum NavigatorItem passt,
        /// indem der Reihe nach nach oben gesucht wird wie das Model zu besorgen ist.
        /// </summary>
        public Func<IDocumentModel, IModel> ModelProvider { get; private set; }

        /// <summary>
        /// Wird im Konstruktor festgelegt, welcher Screen angezeigt werden soll.
        /// </summary>
        public Type ScreenInterfaceType { get; private set; }


        /// <summary>
        /// Uses the node's own provider, otherwise the nearest ancestor that has one, otherwise the
        /// context's provider. A null docModel or no provider at all gives null.
        /// </summary>
        public IModel GetValidationModel(IDocumentModel docModel)
        {
            if (docModel == null)
                return null;

            var modelProvider = ModelProvider;
            if (modelProvider == null)
            {
                INavigatorItem item = Parent;
                while (item != null && modelProvider == null)
                {
                    modelProvider = item.ModelProvider;
                    item = item.Parent;
                }

                if (modelProvider == null && NavigatorContext != null)
                    modelProvider = NavigatorContext.ModelProvider;
            }

            if (modelProvider == null)
                return null;

            return modelProvider(docModel);
        }

        /// <summary>
        /// Finds the model for the screen this node shows, which can differ from the validation
        /// model.
        /// </summary>
        public IModel GetScreenModel(IDocumentModel docModel)
        {
            if (docModel == null)
                return null;

            Func<IDocumentModel, IModel> modelProvider = null;

            // Wenn ScreenInterfaceType nicht gesetzt ist, wird der Screen aus dem Parent geholt und hierbei das Model verwendet.
            if (ScreenInterfaceType == null)
            {
                // Without an own screen type, ancestors below the first one that has a screen type
                // are skipped. In A (screen type, provider pA) > B (provider pB) > C, node C ends
                // up with pA, because the screen it shows comes from A.
                INavigatorItem item = Parent;
                bool usesParentScreen = false;
                while (item != null && modelProvider == null)
                {
                    usesParentScreen = usesParentScreen || item.ScreenInterfaceType != null;
                    if (usesParentScreen)
                        modelProvider = item.ModelProvider;

                    item = item.Parent;
                }
            }
            else
                modelProvider = ModelProvider;

            if (modelProvider == null && NavigatorContext != null)
                modelProvider = NavigatorContext.ModelProvider;

            if (modelProvider == null)
                return null;

            return modelProvider(docModel);
        }

        /// <summary>
        /// Liefert Screen, passend zum NavigatorItem.
        /// Wenn kein Screen angegeben wurde, wird sich der Screen vom übergeordneten Screen angesehen.
        /// </summary>
        public IScreen CachedScreen { get; private set; }

        public IScreen GetCachedScreen()
        {
            IScreen screen = CachedScreen;
            // Nodes with their own ScreenInterfaceType only ever return their own cache. Other
            // nodes borrow a cached screen from above.
            if (screen == null &&  ScreenInterfaceType == null)
            {
                INavigatorItem item = Parent;
                bool usesParentScreen = false;
                while (item != null && screen == null)
                {
                    // Takes the nearest ancestor's cached screen. The climb stops at the first
                    // ancestor that has a screen type, even when its cache is still empty.
                    screen = item.CachedScreen;
                    if (item.ScreenInterfaceType != null)
                    {
                        usesParentScreen = true;
                        break;
                    }

                    item = item.Parent;
                }

                // The context's screen is used only when no ancestor declares a screen type.
                if (screen == null && !usesParentScreen && NavigatorContext != null)
                    screen = NavigatorContext.CachedScreen;

                // The result is stored even when it is null, so a later call searches again.
                CachedScreen = screen;
            }

            return screen;
        }

        /// <summary>
        /// Liefert einen vorhandenen Screen oder
        /// erstellt einen neuen Screen, indem man sich fälls vorhanden
        /// den Screentyp vom übergeordneten NavigationItem
        /// heranholt.
        /// </summary>
        /// <returns></returns>
        public IScreen GetOrCreateScreen(IDocumentModel docModel)
        {
            // A cached or borrowed screen wins. Otherwise a screen is created from the own or
            // nearest inherited screen type, and a node that inherits a type gets its own new
            // instance of it. When no node up the chain has a type, the context supplies its
            // screen. Without a context the result is null.
            IScreen screen = GetCachedScreen();
            
            if (screen == null)
            {
                // Versuche, den Screen zu erstellen.
                Type screenType = ScreenInterfaceType;

                // Wenn der Typ des Screens nicht angegebenen wurde, dann erstelle einen Screen des Typs der übergeordneten NavigatorItems
                if (screenType == null)
                {
                    INavigatorItem item = Parent;
                    while (item != null && screenType == null)
                    {
                        screenType = item.ScreenInterfaceType;
                        item = item.Parent;
                    }

                    if (screenType == null && NavigatorContext != null)
                        screen = NavigatorContext.GetScreen(docModel, true);
                }

                if (screen == null && screenType != null && NavigatorContext != null)
                    screen = NavigatorContext.CreateScreen(screenType, GetScreenModel(docModel));

                CachedScreen = screen;
            }

            return screen;
        }

        public INavigatorItem RootNode
        {
            get
            {
                var rootItem = (INavigatorItem)this;
                // Follows Parent links to the top, and a root returns itself.
                while (rootItem.Parent != null)
                    rootItem = rootItem.Parent;
                return rootItem;
            }
        }

        string _ViewContext = null;
        public string ViewContext
        {
            get
            {
                // The own non-empty view context wins, then the context's, then null.
                if (!string.IsNullOrEmpty(_ViewContext))
                    return _ViewContext;

                if (NavigatorContext != null)
                    return NavigatorContext.ViewContext;

                return null;
            }
        }

        public string TargetLocation { get; private set; }

        /// <summary>
        /// Key to detect associated HTML-sections of this NaviItem.
        /// It's stored in the PropertyGroupKeyAttached property of the HTML-sections DOM-Object.
        /// </summary>
        public object PropertyGroupKey { get; private set; }

        #region IWeiterverarbeitung

        public VerwendungInEAs InErgaenzendeAngabenVerwendet { get; set; }


        public string[] AdditionalSuffixes { get; set; }

        public bool CanBeSelected { get; set; }

        #endregion

        #region Update


        /// <summary>
        /// Notify for State of object.
        /// </summary>
        public void NotifyUpdateState()
        {
            // Re-raises State so bindings read the combined value again after a child's state has
            // changed.
            NotifyOfPropertyChange(() => State);
        }

        #endregion

        #region IDisposable Member

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The cached screen is disposed only if it implements IDisposable, and it is dropped
            // either way.
            if (CachedScreen != null)
            {
                if (CachedScreen is IDisposable)
                   ((IDisposable)CachedScreen).Dispose();

                CachedScreen = null;
            }

            // Children receive this same context object through the collection handler, so
            // disposing the tree reaches the context from several nodes.
            if (NavigatorContext != null)
            {
                NavigatorContext.Dispose();
                NavigatorContext = null;
            }

            // Disposes every child recursively before clearing the list. This node is not removed
            // from its own parent's Children.
            foreach(INavigatorItem item in children)
                item.Dispose();

            children.Clear();

            Parent = null;
        }
        #endregion IDisposable Member
    }
}
