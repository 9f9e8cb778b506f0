using Caliburn.Micro;
using Else.ViewModel.Interfaces;
using Else.ResourceLib;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Base.Utils;
using Else.WpfBase.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;


namespace Else.ViewModel.Framework 
{
    /// <summary>
    /// Couples a callback with fixed user data. Apply passes the view object as the first argument
    /// and the stored user data as the second.
    /// </summary>
    internal class ViewAction
    {
        private System.Action<Object, Object> action;
        private Object userData;

        public ViewAction(System.Action<Object, Object> action, Object userData)
        {
            // A null action is rejected here so that Apply never has to check it. userData may be
            // null and is passed back unchanged.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            this.action = action;
            this.userData = userData;
        }

        public void Apply(Object viewObject)
        {
            this.action(viewObject, this.userData);
        }
    }

    public class ViewItem<T> : PropertyChangedBase, IViewItem, IValidateProperty, INotifyDataErrorInfo, IDisposable  where T : ModelItemBase
    {
        private PropertyValidator propertyValidator;
        private IValidator validator;

        private Dictionary<string, List<string>> dictPropertyDependencies = new Dictionary<string, List<string>>();
        private bool isDependentPropertyNotifying = false;

        private bool notifyHasErrorsAsyncQueued = false;
        private bool notifyAllErrorsAsyncQueued = false;

        public ViewItem(T item)
        {
            // The validator is created before ModelItem is assigned. Both happen before any
            // notification can reach this instance.
            this.propertyValidator = new PropertyValidator(this);
            this.ModelItem = item;
        }

        public virtual bool IsMetaProperty(String propertyName)
        {
            return !String.IsNullOrEmpty(propertyName) &&
                (propertyName.Equals(nameof(this.HasErrors)) ||
                 propertyName.Equals(nameof(this.AllErrors)) ||
                 propertyName.Equals(nameof(this.AllErrorsSorted)));
        }

        public override void NotifyOfPropertyChange([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.NotifyOfPropertyChange(propertyName);

            // HasErrors, AllErrors and AllErrorsSorted mirror the validation state itself and are
            // not validated. Dependent properties raised below still pass through this validation
            // step.
            if (!IsMetaProperty(propertyName))
            {
                this.propertyValidator.ValidatePropertyAsync(propertyName);
            }

            if (!IsDependentPropertyNotifying)
            {
                List<String> propertyNames;

                // The dependency map is only expanded for the outermost call. The nested
                // NotifyOfPropertyChange calls below find the flag set and skip this block, so
                // each dependent name is raised exactly once, from a set computed from the root.
                if (this.dictPropertyDependencies.TryGetValue(propertyName, out propertyNames))
                {
                    try
                    {
                        this.isDependentPropertyNotifying = true;

                        HashSet<String> set = new HashSet<String>();

                        GetDependingPropertyNames(this.dictPropertyDependencies, propertyName, set);

                        foreach (String name in set)
                        {
                            NotifyOfPropertyChange(name);
                        }
                    }
                    finally
                    {
                        // The flag is reset in finally so that an exception from a handler does
                        // not leave dependency expansion switched off for all later notifications.
                        this.isDependentPropertyNotifying = false;
                    }
                }
            }
        }

        protected bool IsDependentPropertyNotifying
        {
            get { return this.isDependentPropertyNotifying; }
        }

        public T ModelItem { get; private set; }


        public string ViewObjectId
        {
            // Interpolation turns a null Identifier into an empty string. ModelItem itself is
            // dereferenced and must not be null.
            get { return $"{this.ModelItem.Identifier}"; }
        }

        #region IDataErrorInfo + IDataError

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            return this.propertyValidator.GetErrors(propertyName);
        }

        public bool HasErrors
        {
            // Both HasErrors and GetErrors are answered entirely by the property validator. This
            // class holds no error state of its own.
            get { return this.propertyValidator.HasErrors; }
        }

        #endregion IDataErrorInfo + IDataError       

        /// <summary>
        /// Führt die Validierung des Viewmodel-Items und des Model-Items kombiniert durch.
        /// </summary>
        /// <returns>Das Ergebnis der Validierung.</returns>
        public ValidationResult ValidateModel()
        {
            // The view-model result is added before the model result. Null results from either
            // override are skipped, so the returned result is never null and is empty when both
            // return null.
            ValidationResult result = new ValidationResult();

            ValidationResult r1 = this.OnValidateViewModel();
            ValidationResult r2 = this.OnValidateModel();

            if (r1 != null)
            {
                result.Add(r1.Errors);
            }

            if (r2 != null)
            {
                result.Add(r2.Errors);
            }

            return result;
        }

        /// <summary>
        /// Führt die Validierung für die Eigenschaft <paramref name="property"/> durch.
        /// </summary>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="property">Die zu validierende Eigenschaft. (Muss eine Eigenschaft des ViewModell-Items, nicht des ModelItem sein!)</param>
        /// <returns>Das Ergebnis der Validierung.</returns>
        /// <remarks>Valide ist die Eigenschaft, wenn keine Fehler in 'HasErrors' enthalten sind.</remarks>
        public ValidationResult ValidateProperty<TProperty>(Expression<Func<TProperty>> property)
        {
            return this.ValidateProperty(CSUtils.PN(property));
        }

        public ValidationResult ValidateProperty(string propertyName)
        {
            // The model-level check is only consulted when the view-model override returns null.
            // Any non-null result, even one without errors, takes precedence. The result may be
            // null if neither override handles the name.
            ValidationResult result = this.OnValidateViewModelProperty(propertyName);

            if (result == null)
            {
                result = this.OnValidateModelProperty(propertyName);
            }

            return result;
        }

        /// <summary>
        /// Verschickt <see cref="NotifyOfPropertyChange"/> und <see cref="ErrorsChanged"/> Benachrichtigungen.
        /// </summary>
        /// <typeparam name="TProperty">Der Typ der Eigenschaft.</typeparam>
        /// <param name="property">Die Eigenschaft, deren Änderung benachrichtigt werden soll.</param>
        public void NotifyOnErrorsChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            this.NotifyOnErrorsChanged(CSUtils.PN(property));
        }

        /// <summary>
        /// Verschickt <see cref="NotifyOfPropertyChange"/> und <see cref="ErrorsChanged"/> Benachrichtigungen.
        /// </summary>
        /// <typeparam name="TProperty">Der Typ der Eigenschaft.</typeparam>
        /// <param name="property">Die Eigenschaft, deren Änderung benachrichtigt werden soll.</param>
        /// <param name="hasErrorsPropertyChanged">Gibt an, ob sich für die Eigenschaft geänderte Zustand der Fehlerbenachrichtigung geändert hat.</param>
        /// <param name="errorCountChanged">Gibt an, ob sich der Umfang der Fehlerbenachrichtigung geändert hat.</param>
        public void NotifyOnErrorsChanged<TProperty>(Expression<Func<TProperty>> property, bool hasErrorsPropertyChanged, bool errorCountChanged)
        {
            this.NotifyOnErrorsChanged(CSUtils.PN(property), hasErrorsPropertyChanged, errorCountChanged);
        }

        /// <summary>
        /// Verschickt <see cref="NotifyOfPropertyChange"/> und <see cref="ErrorsChanged"/> Benachrichtigungen.
        /// </summary>
        /// <param name="propertyName">Der Name der Eigenschaft, deren Änderung benachrichtigt werden soll.</param>
        public void NotifyOnErrorsChanged(string propertyName)
        {
            this.NotifyOnErrorsChanged(propertyName, false, false);
        }

        /// <summary>
        /// Verschickt <see cref="NotifyOfPropertyChange"/> und <see cref="ErrorsChanged"/> Benachrichtigungen.
        /// Dabei wird <paramref name="hasErrorsPropertyChanged"/> sowie <paramref name="errorCountChanged"/>
        /// mitberücksichtigt und ggf. verschickt.
        /// </summary>
        /// <param name="propertyName">Der Name der Eigenschaft, deren Änderung benachrichtigt werden soll.</param>
        /// <param name="hasErrorsPropertyChanged">Gibt an, ob sich für die Eigenschaft geänderte Zustand der Fehlerbenachrichtigung geändert hat.</param>
        /// <param name="errorCountChanged">Gibt an, ob sich der Umfang der Fehlerbenachrichtigung geändert hat.</param>
        public void NotifyOnErrorsChanged(string propertyName, bool hasErrorsPropertyChanged, bool errorCountChanged)
        {
            // Off an STA thread, the same call is handed to WpfUtils.InvokeDelayed and this
            // invocation does nothing further. The steps below only run on an STA thread.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                WpfUtils.InvokeDelayed(() => this.NotifyOnErrorsChanged(propertyName, hasErrorsPropertyChanged, errorCountChanged), DispatcherPriority.Normal);
                return;
            }

            // This uses the three fixed names, not the virtual IsMetaProperty, so an override of
            // IsMetaProperty does not change this check.
            if (!String.IsNullOrEmpty(propertyName) && (propertyName.Equals(nameof(this.HasErrors)) || propertyName.Equals(nameof(this.AllErrors)) || propertyName.Equals(nameof(this.AllErrorsSorted))))
            {
                return;
            }

            // 1 ] Informiere über ErrorsChanged
            if (!String.IsNullOrEmpty(propertyName) && this.ErrorsChanged != null)
            {
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }

            // 2 ] Informiere über HasErrors-Notification
            if (hasErrorsPropertyChanged)
            {
                string info = $"Prop:'{propertyName}'";

                this.NotifyHasErrorsAsync(info);
            }

            // 3 ] Informiere über ErrorCount-Notification
            if (errorCountChanged)
            {
                string info = $"Prop:'{propertyName}'";

                this.NotifyAllErrorsAsync(info);
            }
        }

        /// <summary>
        /// Gibt die aktuellen Ergebnisse der Validierung (<see cref="ValidationFailure"/>'s) sortiert gemäß
        /// entsprechender VIEW-Reihenfolge zurück.
        /// Wird ein <see cref="IValidationResultOrderProvider"/> bereitgestellt und werden die einzelnen
        /// Meldungen von <see cref="ValidationFailure"/> gemeldet, wird die Reihenfolge entsprechend
        /// der im <see cref="IValidationResultOrderProvider"/> bereitgestellten View-Felder (Model-Type
        /// und Property-Name) ermittelt.
        /// Ist <see cref="IValidationResultOrderProvider"/> nicht initialisiert oder enthält <see cref="AllErrors"/>
        /// andere Objekt-Typen als <see cref="ValidationFailure"/>, wird die Reihenfolge der Meldungen aller
        /// Validasuflaufe beibehalten.
        /// </summary>
        /// <returns></returns>
        public IEnumerable AllErrorsSorted
        {
            get
            {
                var provider = ValidationResultOrderUtils.ValidationResultOrderProvider;
                if (provider != null)
                {
                    var results = new List<Tuple<Object, int>>();

                    foreach (var validationFailure in this.AllErrors)
                    {
                        var f = validationFailure as ValidationFailure;
                        if (f != null && f.Instance != null)
                        {
                            var order = provider.GetValidationResultOrder(f.Instance.GetType(), f.PropertyName);
                            
                            results.Add(new Tuple<object, int>(validationFailure, order));
                        }
                        else
                        {
                            // Entries that are not a ValidationFailure with an Instance get
                            // int.MaxValue and therefore sort after every entry the provider could
                            // place.
                            results.Add(new Tuple<object, int>(validationFailure, int.MaxValue));
                        }
                    }

                    // List.Sort is not a stable sort, so entries with equal order values have no
                    // guaranteed relative order.
                    results.Sort((x, y) =>
                    {
                        return x.Item2.CompareTo(y.Item2);
                    });

                    // The result is a new list, not a live view, whereas the fallback below
                    // returns AllErrors itself.
                    return new List<Object>(results.Select(x => x.Item1));

                }

                // Fallback...
                return this.AllErrors;
            }
        }

        public IEnumerable AllErrors
        {
            get { return this.propertyValidator.AllErrors; }
        }

        public ValidationResult GetValidationResult(string propertyName)
        {
            return this.propertyValidator.GetValidationResult(propertyName);
        }

        /// <summary>
        /// Gibt die Anzahl aller aktuellen Fehler zurück.
        /// </summary>
        public int ErrorCount
        {
            get { return this.propertyValidator.ErrorCount; }
        }

        protected IValidator Validator
        {
            get
            {
                // The validator is resolved from IoC on first access and cached afterwards. There
                // is no locking, so concurrent first access may resolve it more than once.
                if (this.validator == null)
                {
                    this.validator = IoC.Get<IValidator>();
                }
                return this.validator;
            }
        }

        /// <summary>
        /// Gibt die Fehler für die aktuelle Instanz dieser View-Ebene und nicht des damit verbundenen Data Models zurück (das erste für
        /// die Validierung zu behandelnde).
        /// </summary>
        protected virtual ValidationResult OnValidateViewModel()
        {
            return null;
        }

        /// <summary>
        /// Gibt die Fehler für die das Data Model zurück.
        /// </summary>
        protected virtual ValidationResult OnValidateModel()
        {
            return null;
        }

        protected virtual ValidationResult OnValidateViewModelProperty(string propertyName)
        {
            return null;
        }

        protected virtual ValidationResult OnValidateModelProperty(string propertyName)
        {
            return null;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposing argument is not evaluated. The property validator is disposed on every
            // call.
            this.propertyValidator.Dispose();
        }

        /// <summary>
        /// Erzeugt eine Eigenschaft-Abhängigkeit basierend auf den benannten Abhängigkeiten (als: "Parent -> Child").
        /// In diesem Fall folgt in jedem Fall eine Change-Notifikation des '<paramref name="property2"/>' 
        /// falls '<paramref name="property1"/>' verändert wird.
        /// </summary>
        /// <param name="property1">Der Name der Eigenschaft (z.B.: '<c>() => this.LastName</c>'), die ggf. verändert wird. (Parent)</param>
        /// <param name="property2">Der Name der abhängigen Eigenschaft (z.B.: '<c>() => this.FirstName</c>'), die im Falle einer Veränderung von <paramref name="property1"/> ebenfalls unter Change-Notification fällt. (Child)</param>
        /// <param name="symetric">falls TRUE, wird auch die umgekehrte Abhängigkeit erzeugt: [<paramref name="property2"/>] -> [<paramref name="property1"/>]</param>
        public void AddPropertyDependency<TProperty1, TProperty2>(Expression<Func<TProperty1>> property1, Expression<Func<TProperty2>> property2, bool symetric = false)
        {
            this.AddPropertyDependency(CSUtils.GetMemberInfo(property1).Name, CSUtils.GetMemberInfo(property2).Name, symetric);
        }

        /// <summary>
        /// Erzeugt eine Eigenschaft-Abhängigkeit basierend auf den benannten Abhängigkeiten (als: "Parent -> Child").
        /// In diesem Fall folgt in jedem Fall eine Change-Notifikation des '<paramref name="propertyName2"/>' 
        /// falls '<paramref name="propertyName1"/>' verändert wird.
        /// </summary>
        /// <param name="propertyName1">Der Name der Eigenschaft (z.B.: "LastName"), die ggf. verändert wird. (Parent)</param>
        /// <param name="propertyName2">Der Name der abhängigen Eigenschaft (z.B.: "FirstName"), die im Falle einer Veränderung von <paramref name="propertyName1"/> ebenfalls unter Change-Notification fällt. (Child)</param>
        /// <param name="symetric">falls TRUE, wird auch die umgekehrte Abhängigkeit erzeugt: [<paramref name="propertyName2"/>] -> [<paramref name="propertyName1"/>]</param>
        public void AddPropertyDependency(string propertyName1, string propertyName2, bool symetric = false)
        {
            // With symetric set, both directions are stored. The traversal's root check prevents
            // the pair from notifying back and forth.
            this.AddPropertyDependency(propertyName1, propertyName2);
            if (symetric)
            {
                this.AddPropertyDependency(propertyName2, propertyName1);
            }
        }

        private void AddPropertyDependency(string propertyName1, string propertyName2)
        {
            // An empty name is rejected with ArgumentNullException as well as a null one.
            if (String.IsNullOrEmpty(propertyName1))
            {
                throw new ArgumentNullException("propertyName1");
            }

            if (String.IsNullOrEmpty(propertyName2))
            {
                throw new ArgumentNullException("propertyName2");
            }

            List<string> propertyNames = null;

            // Duplicate pairs are stored again rather than rejected. They are harmless for
            // notification, because the traversal collects names into a set.
            if (!this.dictPropertyDependencies.TryGetValue(propertyName1, out propertyNames))
            {
                propertyNames = new List<string>();
                this.dictPropertyDependencies.Add(propertyName1, propertyNames);
            }

            propertyNames.Add(propertyName2);
        }

        /// <summary>
        /// The starting property is passed as both root and current name. This keeps it out of the
        /// resulting set even when a cycle leads back to it.
        /// </summary>
        private static void GetDependingPropertyNames(Dictionary<string, List<string>> dict, string propertyName, HashSet<string> set)
        {
            RecursiveGetDependingPropertyNames(dict, propertyName, propertyName, set);
        }

        /// <summary>
        /// Ermittelt die von [currentPropertyName] abhängigen Eigenschaften, inkl. der abhängige Eigenschaften
        /// einer Abhängigkeit von [currentPropertyName].
        /// </summary>
        /// <param name="dict">Die Dictionary-Liste der eingestellten Eigenschafts-Abhängigkeiten (KEY-Parent + LIST-Properties).</param>
        /// <param name="rootPropertyName">Name der Eigenschaft an der Spitze der Abhängigkeit.</param>
        /// <param name="currentPropertyName">Die Eigenschaft, deren direkt abhängige Eigenschaften zu ermitteln sind.</param>
        /// <param name="set">Liste der bereits ermittelten, in der Abhängigkeit zueinander stehenden Eigenschaften.</param>
        private static void RecursiveGetDependingPropertyNames(Dictionary<string, List<string>> dict, string rootPropertyName, string currentPropertyName, HashSet<string> set)
        {
            List<String> propertyNames;

            if (dict.TryGetValue(currentPropertyName, out propertyNames))
            {
                foreach (var name in propertyNames)
                {
                    if (!String.Equals(rootPropertyName, name))
                    {
                        if (set.Add(name))
                        {
                            RecursiveGetDependingPropertyNames(dict, rootPropertyName, name, set);
                        }
                    }
                }
            }
        }

        #region MVVMCollection-Support
        public object ModelItemInstance
        {
            get { return this.ModelItem; }
        }

        public int CollectionModifiedCount { get; set; }
        
        #endregion MVVMCollection-Support

        /// <summary>
        /// Runs validation of the whole model through the property validator, as opposed to the
        /// single-property validation started on each change.
        /// </summary>
        public void ValidateAsync()
        {
            this.propertyValidator.ValidateModelAsync();
        }

        /// <summary>
        /// Sendet <c>NotifyOfHasErrors</c> (<see cref="HasErrors"/>-Property Changed) asynchron.
        /// </summary>
        /// <remarks>
        /// Asynchrone Benachrichtigung zwingend erforderlich, da SYNCHRONE Benachrichtigung 
        /// die Benachrichtigung von Child-Items in der INotifyPropertyChanged-Implementierung
        /// von VMCollection überholen würde.
        /// </remarks>
        private void NotifyHasErrorsAsync(string info)
        {
            // Coalesces requests: any number of calls before the queued callback runs produce a
            // single HasErrors notification. The flag is cleared only after the notification has
            // been sent.
            if (this.notifyHasErrorsAsyncQueued)
            {
                return;
            }

            this.notifyHasErrorsAsyncQueued = true;

            // Unfassbar... Eine asynchrone Notification erlaubt es der Changed-Notification aller Child-Items der VMCollection Vorrang zu erteilen.
            WpfUtils.InvokeDelayed(vs => {
                this.NotifyOfPropertyChange(() => this.HasErrors);

                notifyHasErrorsAsyncQueued = false;
            }, this, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Sendet <c>NotifyOfAllErrors</c> (<see cref="AllErrors"/>-Property Changed) asynchron.
        /// </summary>
        /// <remarks>
        /// Asynchrone Benachrichtigung zwingend erforderlich, da SYNCHRONE Benachrichtigung 
        /// die Benachrichtigung von Child-Items in der INotifyPropertyChanged-Implementierung
        /// von VMCollection überholen würde.
        /// </remarks>
        private void NotifyAllErrorsAsync(string info)
        {
            // Same coalescing as for HasErrors. One queued callback raises both AllErrors and
            // AllErrorsSorted, so the two always change together.
            if (this.notifyAllErrorsAsyncQueued)
            {
                return;
            }

            this.notifyAllErrorsAsyncQueued = true;

            // Unfassbar... Eine asynchrone Notification erlaubt es der Changed-Notification aller Child-Items der VMCollection Vorrang zu erteilen.
            WpfUtils.InvokeDelayed(vs => {
                this.NotifyOfPropertyChange(() => this.AllErrors);
                this.NotifyOfPropertyChange(() => this.AllErrorsSorted);

                notifyAllErrorsAsyncQueued = false;
            }
                ,this
                ,DispatcherPriority.ApplicationIdle
            );
        }

        private static void TraceLog(Func<string> getMsgAction)
        {
        }
    }
}
