using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Else.Base.Utils.PropertyUtils
{
    /// <summary>
    /// Names one property of T and reads or writes it by reflection on each call, without caching
    /// the lookup.
    /// </summary>
    public class PropDesc<T> : IPropDesc, IPropDescProvider
    {
        private PropDesc(String propertyName)
        {
            // Check the input.
            if (String.IsNullOrEmpty(propertyName))
            {
                // An empty name is rejected with ArgumentNullException as well.
                throw new ArgumentNullException("propertyName");
            }
            // Initialize.
            Init(propertyName);
        }
        public static PropDesc<T> Create(String propertyName)
        {
            return new PropDesc<T>(propertyName);
        }
        public static PropDesc<T> Create<TProperty>(Expression<Func<T, TProperty>> property)
        {
            return new PropDesc<T>(property.GetMemberInfo().Name);
        }
        public static PropDescSelector<T> Create(Func<T, object, IPropDescProvider> rule, object userData)
        {
            return new PropDescSelector<T>(rule, userData);
        }
        /// <summary>
        /// The first descriptor whose TargetType fits the target's runtime type wins, so list more
        /// specific types first; a null target gives null.
        /// </summary>
        public static PropDescSelector<T> CreateCaseTargetType(params IPropDesc[] desriptors)
        {
            return new PropDescSelector<T>((T t, object ud) =>
            {
                if (t != null)
                {
                    foreach (IPropDesc desc in (IPropDesc[])ud)
                    {
                        if (desc.TargetType.IsAssignableFrom(t.GetType()))
                        {
                            return (IPropDescProvider)desc;
                        }
                    }
                }
                return null;
            }, desriptors);
        }
        // Initialize the properties.
        private void Init(String propertyName)
        {
            this.PropertyName = propertyName;
        }
        public String PropertyName
        {
            get;
            private set;
        }
        public Type TargetType
        {
            get { return typeof(T); }
        }
        public object GetPropertyValue(object target)
        {
            // Get the target type.
            var type = typeof(T);
            // Get the property info from the specified property.
            PropertyInfo property = type.GetProperty(PropertyName);
            // Target could rely on inheritance, so if not available, fetch from target directly
            if (property == null && target != null)
            {
                // Falls back to properties that only the target's runtime subtype declares.
                property = target.GetType().GetProperty(PropertyName);
            }
            // Didn't find an existing target property?
            if (property == null)
            {
                // Also thrown for a null target when T lacks the property.
                throw new NotImplementedException(String.Format(
                    "Type '{0}' does not implement property '{1}'.", type.FullName, PropertyName));
            }

            // ValueGetter replaces the reflection read but still receives the resolved
            // PropertyInfo.
            if (ValueGetter != null)
            {
                return ValueGetter(target, property);
            }

            // Get the value from the supplied target by invoking the
            // target property.
            return property.GetValue(target, null);
        }

        /// <summary>
        /// An optional function to get the property value.
        /// </summary>
        public Func<object, PropertyInfo, object> ValueGetter { get; set; }

        public void SetPropertyValue(object target, object value)
        {
            // Get the target type.
            var type = typeof(T);
            // Get the property info from the specified property.
            PropertyInfo property = type.GetProperty(PropertyName);
            // Target could rely on inheritance, so if not available, fetch from target directly
            if (property == null && target != null)
            {
                property = target.GetType().GetProperty(PropertyName);
            }
            // Didn't find an existing target property?
            if (property == null)
            {
                throw new NotImplementedException(String.Format(
                    "Type '{0}' does not implement property '{1}'.", type.FullName, PropertyName));
            }

            if (ValueSetter != null)
            {
                ValueSetter(target, property, value);
            }
            else
            {
                // Set the value on the supplied target by invoking the target property.
                property.SetValue(target, value, null);
            }
        }

        /// <summary>
        /// An optional function to set the property value.
        /// </summary>
        public Action<object, PropertyInfo, object> ValueSetter { get; set; }
        /// <summary>
        /// The casts throw when the target is not a TT or the value not a TP; a null value cast to
        /// a value-type TP throws too.
        /// </summary>
        public void Apply<TT, TP>(object target, Action<TT, TP> action)
        {
            // Check the input.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            // Get the value from the target.
            object value = GetPropertyValue(target);
            // Call the action, which was probably implemented as a lambda that
            // operates on the target, which could be the host (or parent) of the
            // property, or a child.
            action((TT)target, (TP)value);
        }
        /// <summary>
        /// Accepts null or a T; any other target gives null, which ends a path. The target is
        /// passed through unchanged.
        /// </summary>
        public IPropDesc GetPropertyDescriptor(object rootTarget, out object target)
        {
            target = rootTarget;
            return rootTarget != null && !(rootTarget is T) ? null : this;
        }
    }

    /// <summary>
    /// Defines a path to a value.
    /// </summary>
    public class PropDescPath : IPropDescProvider
    {
        /// <summary>
        /// Path is a factory evaluated on every resolve, so the hops can differ between calls.
        /// </summary>
        public PropDescPath(Func<IEnumerable<IPropDescProvider>> path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            Path = path;
        }
        public PropDescPath(IEnumerable<IPropDescProvider> path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            Path = () => path;
        }
        public PropDescPath(params IPropDescProvider[] values)
        {
            Path = () => values;
        }
        public Func<IEnumerable<IPropDescProvider>> Path
        {
            get;
            private set;
        }
        public IPropDesc GetPropertyDescriptor(object rootTarget)
        {
            object target = null; // Dummy state, not used.
            return GetPropertyDescriptor(rootTarget, out target);
        }
        /// <summary>
        /// Returns false when the path does not resolve; exceptions from the final Apply propagate.
        /// </summary>
        public bool Apply<TT, TP>(object srcTarget, Action<TT, TP> action)
        {
            // Check the input.
            if (srcTarget == null)
            {
                throw new ArgumentNullException("srcTarget");
            }
            // Get the property desc and the final target.
            object target;
            // Get the property descriptor and the target that resolves it.
            IPropDesc desc = GetPropertyDescriptor(srcTarget, out target);
            if (target != null && desc != null)
            {
                // Hand off.
                desc.Apply(target, action); return true;
            }
            return false;
        }
        /// <summary>
        /// Each hop after the first is resolved against the value of the previous hop's property:
        /// with hops Order.Customer and Customer.Name, an order is read for its Customer and Name
        /// is resolved on that customer. A null hop, a null value along the way or an unresolved
        /// hop gives null; an empty path gives null with the root as target.
        /// </summary>
        public IPropDesc GetPropertyDescriptor(object rootTarget, out object target)
        {
            // Result.
            IPropDesc parentDesc = null; // The last property description in the path (hop).
            // Prepare to collect property descriptors through which the supplied target must
            // be "walked" to reach the object that holds the desired property. In some cases
            // the target is the root of the walk; in other cases the target is somewhere deep
            // inside the root target tree. In the later case, sequential evaluation will dig
            // deeper and deeper relative to the specified target.
            target = rootTarget; // Start at the root and walk down.
            foreach (IPropDescProvider hop in Path())
            {
                // No descriptor for this hop?
                if (hop == null)
                {
                    return null;
                }
                // Have an existing parent hop?
                if (parentDesc != null)
                {
                    // Not at the end of the road?
                    if (target == null)
                    {
                        return null;
                    }
                    // Dig deeper.
                    target = parentDesc.GetPropertyValue(target);
                    // Check
                    if (target == null)
                    {
                        return null;
                    }
                }
                // Get the descriptor for subsequent calls.
                IPropDesc childDesc = hop.GetPropertyDescriptor(target, out target);
                // Check.
                if (childDesc == null)
                {
                    return null;
                }
                // Promote for next round.
                parentDesc = childDesc;
            }
            return parentDesc;
        }
    }

    /// <summary>
    /// Picks a provider per target at resolve time; userData is handed to the rule on every call.
    /// </summary>
    public class PropDescSelector<T> : IPropDescProvider
    {
        private object userData;

        public PropDescSelector(Func<T, object, IPropDescProvider> rule, object userData)
        {
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }
            Rule = rule;
            this.userData = userData;
        }
        public Func<T, object, IPropDescProvider> Rule
        {
            get;
            private set;
        }
        public IPropDesc GetPropertyDescriptor(object rootTarget, out object target)
        {
            target = rootTarget;
            // The cast throws when the root target is not a T.
            IPropDescProvider provider = Rule((T)rootTarget, userData);
            if (provider == null)
            {
                return null;
            }
            // The chosen provider resolves against the same root target.
            return provider.GetPropertyDescriptor(rootTarget, out target);
        }
    }

    /// <summary>
    /// Defines a property descriptor set that when applied to a target
    /// returns a value or set of values.
    /// </summary>
    public class PropDescSet : IEnumerable<IPropDescProvider>
    {
        public PropDescSet(Func<IEnumerable<IPropDescProvider>> set)
        {
            if (set == null)
            {
                throw new ArgumentNullException("set");
            }
            Set = set;
        }
        public PropDescSet(IEnumerable<IPropDescProvider> set)
        {
            if (set == null)
            {
                throw new ArgumentNullException("set");
            }
            Set = () => set;
        }
        public PropDescSet(params IPropDescProvider[] values)
        {
            Set = () => values;
        }
        public Func<IEnumerable<IPropDescProvider>> Set
        {
            get;
            private set;
        }

        /// <summary>
        /// Every provider resolves against the same original target, not a chained one. Returns
        /// false at the first null provider, unresolved descriptor or action returning false; an
        /// empty set returns true.
        /// </summary>
        public bool Walk(object target, Func<IPropDesc, object, bool> action)
        {
            foreach (IPropDescProvider provider in Set())
            {
                if (provider == null)
                {
                    return false;
                }
                object resolvedTarget;
                IPropDesc pd = provider.GetPropertyDescriptor(target, out resolvedTarget);
                if (pd == null)
                {
                    return false;
                }

                if (!action(pd, resolvedTarget))
                {
                    return false;
                }
            }

            return true;
        }
        #region IEnumerable<IPropDescProvider> Members

        public IEnumerator<IPropDescProvider> GetEnumerator()
        {
            // Set is evaluated anew for each enumeration.
            return Set().GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Set().GetEnumerator();
        }

        #endregion
    }
}
