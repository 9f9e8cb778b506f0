/*
 * Keeps a static, key-indexed table of enabled and visible states and pushes them onto WPF
 * elements through the attached Key property. Setting Key, in XAML or through SetKey, turns the
 * key into a string (an enum value becomes its type's full name, an underscore, then its name). It
 * then finds or creates the element's UIStateBehavior, registers that behavior with the
 * UIStateData for the key, and applies the stored UIState. SetUIState changes one flag in the
 * table and asks the UIStateData to reapply only when the value really changed;
 * GetUIStateOrDefault reads the same table. UIStateContext scopes keys to one instance by
 * appending a numeric id, while StateValue and AsyncUIStateValue carry a boolean that raises
 * PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Concurrent;

using System.ComponentModel;

using Else.Base.Utils;

namespace Else.WpfBase.Authorization
{
    #region StateValue

    /// <summary>
    /// A bindable boolean: PropertyChanged is raised with the name "Value" only when the stored
    /// value actually changes.
    /// </summary>
    public class StateValue : INotifyPropertyChanged
    {
        protected bool stateValue;

        public virtual bool Value
        {
            get
            {
                return this.stateValue;
            }
            set
            {
                // Skipping equal assignments keeps bindings from being notified when nothing
                // changed.
                if (this.stateValue != value)
                {
                    this.stateValue = value;
                    this.OnPropertyChanged("Value");
                }
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged
    }

    /// <summary>
    /// Requires both delegates at construction: the provider computes a result from the user data,
    /// and postProcessing consumes it before Value turns true.
    /// </summary>
    public class AsyncUIStateValue<T> : UIStateValue
    {
        private Func<object, T> dataProvider;
        private Action<T, object> postProcessing;

        public AsyncUIStateValue(object key, UIStateFlag flag, Func<object, T> dataProvider, Action<T, object> postProcessing)
            : base(key, flag)
        {
            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }
            if (postProcessing == null)
            {
                throw new ArgumentNullException("postProcessing");
            }
            this.dataProvider = dataProvider;
            this.postProcessing = postProcessing;
        }

        /// <summary>
        /// Returns to the caller at the await. The provider runs on the thread pool, while
        /// postProcessing and the Value change run after it completes, on the context captured at
        /// the call (the UI thread when started from it). userData is passed unchanged to both
        /// delegates.
        /// </summary>
        public async void Start(object userData = null)
        {
            var val = await Task.Run(() =>
            {
                return this.dataProvider(userData);
            });

            this.postProcessing(val, userData);
            this.Value = true;
        }
    }

    #endregion StateValue

    #region UIStateBehavior

    public class UIStateBehavior 
    {
        /// <summary>
        /// Accepts any object as key; OnKeyPropertyChanged turns it into the string form used by
        /// the uiStateData table.
        /// </summary>
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.RegisterAttached("Key", typeof(object), typeof(UIStateBehavior),
                new PropertyMetadata(new PropertyChangedCallback(OnKeyPropertyChanged)));

        /// <summary>
        /// Holds one UIStateBehavior per element, so changing an element's key reuses the same
        /// behavior.
        /// </summary>
        private static readonly WeakDictionary<FrameworkElement, UIStateBehavior> instances
            = new WeakDictionary<FrameworkElement, UIStateBehavior>();

        /// <summary>
        /// Shared by every element and caller, keyed by the normalized string; no locking is done
        /// around it.
        /// </summary>
        private static readonly Dictionary<string, UIStateData> uiStateData = new Dictionary<string, UIStateData>();

        /// <summary>
        /// Pre-registers an entry with no flags set; an existing key is left untouched, and null or
        /// empty throws.
        /// </summary>
        public static void AddKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
            if (!UIStateBehavior.uiStateData.ContainsKey(key))
            {
                var uiStateData = new UIStateData(key);
                UIStateBehavior.uiStateData.Add(key, uiStateData);
            }
        }

        /// <summary>
        /// Uses plain ToString on each item, so an enum value Ns.Roles.Admin registers as "Admin",
        /// not the "Ns.Roles_Admin" form that the attached Key and the object overload of
        /// GetUIStateOrDefault produce.
        /// </summary>
        public static void AddKeys(IEnumerable keys)
        {
            if (keys == null)
            {
                throw new ArgumentNullException("keys");
            }

            foreach (var key in keys)
            {
                AddKey(key.ToString());
            }
        }

        /// <summary>
        /// Creates the entry on first use, so flags can be set before any element carries the key.
        /// </summary>
        public static void SetUIState(string key, UIStateFlag flag, bool value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            UIStateData uiStateData = null;
            if (!UIStateBehavior.uiStateData.TryGetValue(key, out uiStateData))
            {
                uiStateData = new UIStateData(key);
                UIStateBehavior.uiStateData.Add(key, uiStateData);
            }

            // SetValue reports true only on a real change, so repeating the same value does not
            // reapply to elements.
            if (uiStateData.UIState.SetValue(flag, value))
            {
                uiStateData.ApplyUIState();
            }
        }

        /// <summary>
        /// A null key yields defaultValue. An enum value Ns.Roles.Admin is looked up as
        /// "Ns.Roles_Admin", and any other object by its ToString, e.g. "Save".
        /// </summary>
        public static bool GetUIStateOrDefault(object key, UIStateFlag flag, bool defaultValue)
        {
            if (key == null)
            {
                return defaultValue;
            }

            return GetUIStateOrDefault(
                (key.GetType().IsEnum ? key.GetType().FullName + "_" : "") + key.ToString(),
                flag, defaultValue);
        }

        /// <summary>
        /// Falls back to defaultValue both when the key is unknown and when the flag was never set.
        /// For example, a key with only Visible set still returns defaultValue when asked for
        /// Enabled.
        /// </summary>
        public static bool GetUIStateOrDefault(string key, UIStateFlag flag, bool defaultValue)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            bool? val = null;
            UIStateData uiStateData = null;
            if (UIStateBehavior.uiStateData.TryGetValue(key, out uiStateData))
            {
                val = uiStateData.UIState.GetValue(flag);
            }

            return val.HasValue ? val.Value : defaultValue;
        }        

        /// <summary>
        /// SetKey writes the normalized string back into KeyProperty, which re-enters this
        /// callback. Old and new then normalize to the same text (the enum value and
        /// "Ns.Roles_Admin" both give "Ns.Roles_Admin"), so that second pass returns here.
        /// </summary>
        private static void OnKeyPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            string newValue = e.NewValue == null ? null : (e.NewValue.GetType().IsEnum ? e.NewValue.GetType().FullName + "_" : "") + e.NewValue.ToString();
            string oldValue = e.OldValue == null ? null : (e.OldValue.GetType().IsEnum ? e.OldValue.GetType().FullName + "_" : "") + e.OldValue.ToString();
            if (newValue == oldValue)
            {
                return;
            }

            SetKey(dependencyObject, newValue);            
        }

        /// <summary>
        /// The key must be stored before ApplyPermission, because ApplyPermission reads it back
        /// through GetKey.
        /// </summary>
        public static void SetKey(DependencyObject obj, string value)
        {            
            var behavior = GetAttachedBehavior(obj as FrameworkElement, value);
            behavior.AssociatedObject = obj as FrameworkElement;
            obj.SetValue(KeyProperty, value);            
            behavior.ApplyPermission();
        }

        public static object GetKey(DependencyObject obj)
        {
            return obj.GetValue(KeyProperty);
        }

        public static void RemoveCollectedEntries()
        {
            instances.RemoveCollectedEntries();
        }

        /// <summary>
        /// When the key is not null, makes sure a UIStateData exists for it and registers the
        /// element's behavior with it, so later SetUIState calls can reach this element.
        /// </summary>
        private static UIStateBehavior GetAttachedBehavior(FrameworkElement obj, string key)
        {
            if (!instances.ContainsKey(obj))
            {
                var behavior = new UIStateBehavior() { AssociatedObject = obj };
                instances[obj] = behavior;                
            }
            if (key != null)
            {
                UIStateData uiStateData = null;
                if (!UIStateBehavior.uiStateData.TryGetValue(key, out uiStateData))
                {
                    uiStateData = new UIStateData(key);
                    UIStateBehavior.uiStateData.Add(key, uiStateData);
                }
                
                uiStateData.AddUIStateBehavior(instances[obj]);
            }
            return instances[obj];
        }

        /// <summary>
        /// Held weakly so the behavior does not keep its element alive.
        /// </summary>
        private WeakReference associatedObject;

        public FrameworkElement AssociatedObject
        {
            get
            {
                // Returns null once the element has been collected.
                if (this.associatedObject == null || !this.associatedObject.IsAlive)
                {
                    return null;
                }
                return this.associatedObject.Target as FrameworkElement;
            }
            set
            {
                this.associatedObject = new WeakReference(value);
            }
        }

        public bool AssociatedObjectIsAlive
        {
            get
            {
                return this.associatedObject != null && this.associatedObject.IsAlive;
            }
        }
        /// <summary>
        /// Applies the current state for the element's key; a null or unregistered key leaves the
        /// element unchanged.
        /// </summary>
        private void ApplyPermission()
        {
            var key = (string)GetKey(this.AssociatedObject);

            UIStateData uiStateData = null;
            if (key != null && UIStateBehavior.uiStateData.TryGetValue(key, out uiStateData))
            {
                uiStateData.UIState.Apply(this.AssociatedObject);                
            }
        }
    }

    #endregion UIStateBehavior

    #region UIState
    /// <summary>
    /// Each flag is three-state: null means never set, and Apply then leaves that property of the
    /// element alone.
    /// </summary>
    public class UIState
    {
        private bool? IsEnabled = null;

        private bool? IsVisible = null;

        /// <summary>
        /// Any flag other than Enabled or Visible yields null.
        /// </summary>
        public bool? GetValue(UIStateFlag flag)
        {
            bool? value = null;
            switch (flag)
            {
                case UIStateFlag.Enabled:
                    value = this.IsEnabled;
                    break;
                case UIStateFlag.Visible:
                    value = this.IsVisible;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Returns true only when the stored value changes, and the first set from null counts as a
        /// change. For example, Enabled null → false returns true, and a second false returns
        /// false.
        /// </summary>
        public bool SetValue(UIStateFlag flag, bool value)
        {
            bool applyState = false;
            switch (flag)
            {
                case UIStateFlag.Enabled:
                    if (this.IsEnabled != value)
                    {
                        this.IsEnabled = value;
                        applyState = true;
                    }
                    break;
                case UIStateFlag.Visible:
                    if (this.IsVisible != value)
                    {
                        this.IsVisible = value;
                        applyState = true;
                    }
                    break;
            }
            return applyState;
        }


        /// <summary>
        /// A TextBox is made read-only instead of disabled, which keeps its text selectable. Hidden
        /// elements are Collapsed, so they give up their layout space.
        /// </summary>
        public virtual void Apply(FrameworkElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (element is TextBox) {
                if(this.IsEnabled.HasValue) {
                    (element as TextBox).IsReadOnly = !this.IsEnabled.Value;
                }
            } else if(this.IsEnabled.HasValue) {
                element.IsEnabled = this.IsEnabled.Value;
            }

            if (this.IsVisible.HasValue)
            {
                element.Visibility = this.IsVisible.Value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
    #endregion UIState

    #region UIStateData

    /// <summary>
    /// Each instance takes the next id from a static counter at construction. GetContextKey appends
    /// that id, so two contexts turn the same key into different table keys.
    /// </summary>
    public class UIStateContext
    {
        private static int nextId = 1;
        private int id = nextId++;

        /// <summary>
        /// With id 3, the enum value Ns.Roles.Admin gives "Ns.Roles_Admin_3", "Save" gives
        /// "Save_3", and null gives null.
        /// </summary>
        public string GetContextKey(object key)
        {
            string newKey = null;
            if (key != null)
            {
                if (key.GetType().IsEnum)
                {
                    newKey = string.Format("{0}_{1}_{2}", key.GetType().FullName, key.ToString(), id);
                }
                else
                {
                    newKey = string.Format("{0}_{1}", key.ToString(), id);
                }
            }
            return newKey;
        }
    }
    #endregion UIStateData
}
