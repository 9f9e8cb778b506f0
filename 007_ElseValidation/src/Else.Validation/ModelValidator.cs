/*
 * Validates models with FluentValidation validators that MEF finds in the registered assemblies,
 * one validator per model type taken from the export metadata. ValidateProperty checks one
 * property and ValidateObject one instance. ValidateModel and ValidateModelProperties walk the
 * object graph through Walk, which validates each instance once and then descends into IModel
 * properties and into lists of IModel or IModelItem entries. Every failure passes through Add,
 * which takes its kind and info from the failure's CustomState and records the instance and, for
 * list items, the name of the list property. The validator cache is rebuilt lazily after each
 * added assembly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using FluentValidation;
using FluentValidation.Internal;
using BaseValidationFailure = Else.Base.Validation.ValidationFailure;
using BaseValidationResult = Else.Base.Validation.ValidationResult;

namespace Else.Validation
{
    /// <summary>
    /// The program's validator: runs the FluentValidation validators exported for a model type
    /// (ExportMetadata ModelType) over models, their sub-models and list items, and turns their
    /// failures into errors and (confirmable) warnings.
    /// </summary>
    [Export(typeof(Else.Base.Validation.IValidator))]
    public class ModelValidator : Else.Base.Validation.IValidator
    {
        /// <summary>
        /// The aggregate catalog also serves as the lock that guards both the catalog list and the
        /// validators cache.
        /// </summary>
        private readonly AggregateCatalog catalog = new AggregateCatalog();

        private readonly CompositionContainer container;

        /// <summary>
        /// Maps a model type to its validator; null means GetValidator must rebuild it from the
        /// container. Lookups use the exact runtime type, so a validator registered for a base type
        /// does not apply to derived types.
        /// </summary>
        private Dictionary<Type, IFluentValidator> validators;

        public ModelValidator()
        {
            container = new CompositionContainer(catalog);
            // Registers the validators exported by this assembly; more assemblies can be added
            // later.
            AddValidationAssembly(GetType().Assembly);
        }

        public Action<BaseValidationResult> PropertyErrorsHandler { get; set; }

        public void AddValidationAssembly(Assembly assembly)
        {
            lock (catalog)
            {
                catalog.Catalogs.Add(new AssemblyCatalog(assembly));
                // Clearing the cache makes the next GetValidator collect the exports again,
                // including those of the new assembly.
                validators = null;
            }
        }

        public BaseValidationResult ValidateProperty<T, TProperty>(T instance, Expression<Func<TProperty>> property)
        {
            return ValidateProperty(instance, CSUtils.PN(property));
        }

        public BaseValidationResult ValidateProperty<T>(T instance, string propertyName)
        {
            var result = new BaseValidationResult();
            var validator = GetValidator(instance);
            if (validator != null)
            {
                // MemberNameValidatorSelector limits FluentValidation to the rules for this
                // property name.
                var context = new ValidationContext<object>(instance, new PropertyChain(), new MemberNameValidatorSelector(new[] { propertyName }));
                // The filter keeps only failures reported under exactly this property name, and no
                // collection property name is recorded.
                Add(result, instance, validator.Validate(context), name => name == propertyName, null);
            }
            // The handler is called for every result, including an empty one and the case where no
            // validator exists for the type.
            PropertyErrorsHandler?.Invoke(result);
            return result;
        }

        public BaseValidationResult ValidateObject<T>(T instance)
        {
            var result = new BaseValidationResult();
            Validate(instance, null, null, result);
            return result;
        }

        public BaseValidationResult ValidateModel<T>(T model, Func<PropertyInfo, bool> includeCollection = null) where T : IModel
        {
            // Without includeCollection every child is walked. Otherwise item lists are walked
            // only where it returns true, while sub-model properties are always walked. The same
            // filter applies at every depth.
            Func<PropertyInfo, bool> includeChild = pi => includeCollection == null || !IsItemList(pi) || includeCollection(pi);
            var result = new BaseValidationResult();
            // The visited set holds the instances already validated, so shared or repeated
            // references are validated only once.
            Walk(model, null, null, includeChild, includeChild, result, new HashSet<object>());
            return result;
        }

        public BaseValidationResult ValidateModelProperties<T>(T model, object propertyGroupKey) where T : IModel
        {
            var result = new BaseValidationResult();
            // At the top level, only failures of properties in the group are kept, and only
            // sub-models and lists whose property is in the group are entered. Below them every
            // child is walked and every failure is kept, because children get a null
            // includeFailure.
            Walk(model, null, name => InGroup(model, name, propertyGroupKey), pi => InGroup(model, pi.Name, propertyGroupKey), pi => true, result, new HashSet<object>());
            return result;
        }

        /// <summary>
        /// Validates the instance (keeping the failures of the properties includeFailure passes) and the
        /// sub-models and list items below the properties includeChild passes; below them includeChildBelow.
        /// </summary>
        private void Walk(object instance, string collectionPropertyName, Func<string, bool> includeFailure, Func<PropertyInfo, bool> includeChild,
            Func<PropertyInfo, bool> includeChildBelow, BaseValidationResult result, HashSet<object> visited)
        {
            // visited.Add returns false for an instance already seen (compared by Equals), which
            // ends the recursion on cycles and repeated references.
            if (instance == null || !visited.Add(instance))
            {
                return;
            }

            Validate(instance, includeFailure, collectionPropertyName, result);

            foreach (var pi in instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // ParentModel is skipped so the walk only goes downwards. Indexers cannot be read
                // without arguments. PropertyValidation with Ignore excludes a property.
                if (pi.Name == nameof(IModel.ParentModel) || pi.GetIndexParameters().Length > 0
                    || pi.GetCustomAttribute<PropertyValidationAttribute>(true)?.Ignore == true || !includeChild(pi))
                {
                    continue;
                }

                if (typeof(IModel).IsAssignableFrom(pi.PropertyType))
                {
                    // Sub-models are not list items, so no collection property name is passed.
                    Walk(pi.GetValue(instance), null, null, includeChildBelow, includeChildBelow, result, visited);
                }
                else if (IsItemList(pi))
                {
                    var items = new ArrayList();
                    // The list is copied under the owner's Lock, or under the instance itself when
                    // it has none, so the recursive walk runs on the copy without holding that
                    // lock.
                    lock ((instance as IModel)?.Lock ?? (instance as IModelItem)?.Lock ?? instance)
                    {
                        if (pi.GetValue(instance) is IList list)
                        {
                            items.AddRange(list);
                        }
                    }
                    foreach (var item in items)
                    {
                        // The failures of each item carry the name of the list property it came
                        // from.
                        Walk(item, pi.Name, null, includeChildBelow, includeChildBelow, result, visited);
                    }
                }
            }
        }

        private void Validate(object instance, Func<string, bool> includeFailure, string collectionPropertyName, BaseValidationResult result)
        {
            var validator = GetValidator(instance);
            if (validator != null)
            {
                // The default selector applies all of the validator's rules, with no restriction
                // to one member as in ValidateProperty.
                var context = new ValidationContext<object>(instance, new PropertyChain(), new DefaultValidatorSelector());
                Add(result, instance, validator.ValidateEx(context), includeFailure, collectionPropertyName);
            }
        }

        private static void Add(BaseValidationResult result, object instance, FluentValidation.Results.ValidationResult fluentResult,
            Func<string, bool> includeFailure, string collectionPropertyName)
        {
            foreach (var f in fluentResult.Errors)
            {
                // An empty property name, as on an object-level failure, becomes null. InGroup
                // rejects null, so ValidateModelProperties drops such failures at the top level.
                string propertyName = string.IsNullOrEmpty(f.PropertyName) ? null : f.PropertyName;
                if (includeFailure == null || includeFailure(propertyName))
                {
                    // The kind, error or confirmable warning, and the extra info are derived from
                    // the rule's CustomState.
                    ValidationInfo.GetCustomStateFailureInfo(f.CustomState, out ValidationKind kind, out ValidationInfo info);
                    result.Add(new BaseValidationFailure(instance, propertyName, f.ErrorMessage, f.AttemptedValue, kind, info, collectionPropertyName));
                }
            }
        }

        private IFluentValidator GetValidator(object instance)
        {
            if (instance == null)
            {
                return null;
            }

            lock (catalog)
            {
                if (validators == null)
                {
                    validators = new Dictionary<Type, IFluentValidator>();
                    // The ModelType metadata of each export keys the cache; when two validators
                    // name the same type, the later export overwrites the earlier one.
                    foreach (var export in container.GetExports<FluentValidation.IValidator, IValidationMetaData>())
                    {
                        validators[export.Metadata.ModelType] = (IFluentValidator)export.Value;
                    }
                }
                // TryGetValue leaves validator null when nothing is registered for the exact
                // runtime type, and callers then skip validation.
                validators.TryGetValue(instance.GetType(), out IFluentValidator validator);
                return validator;
            }
        }

        private static bool IsItemList(PropertyInfo pi)
        {
            // Only generic list types with a single type argument count, such as List<T> where T
            // is an IModel or IModelItem. Arrays and non-generic lists are not item lists.
            var types = pi.PropertyType.IsGenericType && typeof(IList).IsAssignableFrom(pi.PropertyType) ? pi.PropertyType.GetGenericArguments() : new Type[0];
            return types.Length == 1 && (typeof(IModelItem).IsAssignableFrom(types[0]) || typeof(IModel).IsAssignableFrom(types[0]));
        }

        private static bool InGroup(object instance, string propertyName, object propertyGroupKey)
        {
            if (propertyName == null)
            {
                return false;
            }

            // A model implementing IDynamicPropertyGroup can assign a property's group at run
            // time; a non-null key from it overrides the PropertyGroup attributes.
            object dynamicKey = (instance as IDynamicPropertyGroup)?.GetPropertyGroupKey(propertyName);
            if (dynamicKey != null)
            {
                return propertyGroupKey.Equals(dynamicKey);
            }

            // Otherwise the property is in the group when any PropertyGroup attribute on it,
            // inherited ones included, has a key equal to propertyGroupKey. A name that matches no
            // property gives false.
            return instance.GetType().GetProperties().Where(p => p.Name == propertyName)
                .SelectMany(p => p.GetCustomAttributes<PropertyGroupAttribute>(true)).Any(a => propertyGroupKey.Equals(a.Key));
        }
    }
}
