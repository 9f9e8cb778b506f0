/*
 * Finds which elements in a logical tree bind a given property name, by collecting every binding
 * set on each element. GetBindingSourcesRecursive walks the logical tree depth-first and appends
 * (element, path) pairs to a list that the caller owns. For each element it applies a comparer to
 * the DataContext, and the whole subtree shares one list for duplicate checks. GetBindingObjects
 * collects each element's bindings. It merges that type's public DependencyProperty fields, cached
 * per type in PropertyCache as weak references, with the attached properties reported by
 * MarkupWriter. GetBoundFrameworkElements is the entry point and keeps only pairs whose element is
 * a FrameworkElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup.Primitives;
using Else.Base.Utils;

namespace Else.WpfBase.Utils
{
    /// <summary>
    /// Utilities for the bindings.
    /// </summary>
    public static class BindingUtils
    {
        #region --------------------------------------Public----------------------------------------------
        /// <summary>
        /// Runs the recursive walk from root into a fresh list, then keeps the pairs whose element
        /// is a FrameworkElement, in the same depth-first order.
        /// </summary>
        public static List<Tuple<FrameworkElement, string>> GetBoundFrameworkElements(Func<object, bool> comparer, string propertyName, DependencyObject root)
        {
            if (comparer == null) throw new ArgumentNullException(nameof(comparer));
            // An empty name also raises ArgumentNullException rather than ArgumentException.
            if (String.IsNullOrEmpty(propertyName)) throw new ArgumentNullException(nameof(propertyName));

            List<Tuple<FrameworkElement, string>> res = new List<Tuple<FrameworkElement, string>>();
            List<Tuple<object, string>> iSources = new List<Tuple<object, string>>();

            GetBindingSourcesRecursive(comparer, propertyName, root, iSources);

            foreach (var source in iSources)
            {
                if (source.Item1 is FrameworkElement)
                {
                    res.Add(Tuple.Create((FrameworkElement)source.Item1, source.Item2));
                }
            }

            return res;
        }

        /// <summary>
        /// Appends to sources every binding on root or any logical descendant whose path equals
        /// propertyName or ends with "." plus propertyName. With "Name", the paths "Name" and
        /// "Customer.Name" match but "FirstName" does not. The list may already hold entries, and a
        /// pair with the same element and path is never added twice.
        /// </summary>
        public static void GetBindingSourcesRecursive(
            Func<object, bool> comparer,
            string propertyName,
            DependencyObject root,
            List<Tuple<object, string>> sources)
        {
            var bindings = GetBindingObjects(root);
            // The duplicate check scans the whole sources list on each match, so its cost grows
            // with the number of pairs already found.
            Predicate<Binding> test = (b) =>
            {
                // A binding without a Path is treated as having an empty path.
                var path = b.Path != null ? b.Path.Path : "";
                if (path == propertyName || path.EndsWith("." + propertyName))
                {
                    foreach (var source in sources)
                    {
                        // Elements are compared by reference and paths by string value. Two
                        // sub-bindings of one MultiBinding with the same path therefore give one
                        // entry.
                        if (source.Item1 == root && source.Item2 == path) return false;
                    }
                    return true;
                }
                return false;
            };

            // Elements that are not FrameworkElements, and calls with a null comparer, skip the
            // DataContext test and always contribute their bindings.
            bool acceptPropertyType = true;
            if (comparer != null && root is FrameworkElement)
            {
                // The comparer sees the element's DataContext, which may be null or inherited from
                // an ancestor. Returning false ignores this element's bindings but not its
                // children.
                acceptPropertyType = comparer(((FrameworkElement)root).DataContext);
            }

            if (acceptPropertyType)
            {
                foreach (var binding in bindings)
                {
                    if (binding is Binding)
                    {
                        if (test(binding as Binding))
                        {
                            sources.Add(Tuple.Create((object)root, ((Binding)binding).Path.Path));
                        }
                    }
                    else if (binding is MultiBinding)
                    {
                        // Only plain Binding children are tested. A MultiBinding or
                        // PriorityBinding nested inside is not descended into.
                        foreach (var subBinding in (binding as MultiBinding).Bindings)
                        {
                            var subBindingLocal = subBinding as Binding;
                            if (subBindingLocal != null && test(subBindingLocal))
                            {
                                sources.Add(Tuple.Create((object)root, subBindingLocal.Path.Path));
                            }
                        }
                    }
                    else if (binding is PriorityBinding)
                    {
                        foreach (var subBinding in (binding as PriorityBinding).Bindings)
                        {
                            var subBindingLocal = subBinding as Binding;
                            if (subBindingLocal != null && test(subBindingLocal))
                            {
                                sources.Add(Tuple.Create((object)root, subBindingLocal.Path.Path));
                            }
                        }
                    }
                }
            }

            // Recursion continues below an element even if it was rejected, so its descendants can
            // still match. Logical children that are not DependencyObjects, such as plain strings,
            // are skipped.
            foreach (object child in LogicalTreeHelper.GetChildren(root))
            {
                DependencyObject depChild = child as DependencyObject;
                if (depChild != null)
                    GetBindingSourcesRecursive(comparer, propertyName, depChild, sources);
            }
        }

        /// <summary>
        /// Gathers the property list from two sources, then asks BindingOperations for the binding
        /// on each property. Properties without a binding yield null and are dropped.
        /// </summary>
        public static List<BindingBase> GetBindingObjects(object element)
        {
            List<BindingBase> res = new List<BindingBase>();

            List<DependencyProperty> list = new List<DependencyProperty>();

            // A weak reference whose DependencyProperty has been collected is silently skipped.
            foreach (System.WeakReference<DependencyProperty> dpWeak in GetDependencyProperties(element))
            {
                DependencyProperty dp = null;
                if (dpWeak.TryGetTarget(out dp))
                {
                    list.Add(dp);
                }
            }

            // Attached properties come from the markup serialization of this particular instance,
            // so the list varies per element, while the reflected fields vary only per type.
            list.AddRange(GetAttachedProperties(element));

            foreach (DependencyProperty dp in list)
            {
                BindingBase binding = BindingOperations.GetBindingBase(element as DependencyObject, dp);
                if (binding != null)
                {
                    res.Add(binding);
                }
            }

            return res;
        }

        /// <summary>
        /// Reflects the public DependencyProperty fields of the element's runtime type, including
        /// inherited static ones, and caches the list per type. A non-DependencyObject gives null.
        /// </summary>
        public static List<WeakReference<DependencyProperty>> GetDependencyProperties(object element)
        {
            List<WeakReference<DependencyProperty>> res = null;
            DependencyObject depObject = element as DependencyObject;
            if (depObject != null)
            {
                Type depObjectType = depObject.GetType();
                // On a cache hit the same list instance is returned every time, so callers should
                // not modify it.
                if (!PropertyCache.Value.TryGetValue(depObjectType, out res))
                {
                    res = new List<WeakReference<DependencyProperty>>();
                    foreach (FieldInfo info in depObject.GetType().GetFields(
                        BindingFlags.FlattenHierarchy
                        | BindingFlags.Static
                        | BindingFlags.Instance
                        | BindingFlags.Public)
                        .Where(f => f.FieldType == typeof(DependencyProperty))
                        )
                    {
                        DependencyProperty dependencyProperty = (DependencyProperty)info.GetValue(null);
                        res.Add(new WeakReference<DependencyProperty>(dependencyProperty));
                    }
                    // Add is used because TryGetValue just failed for this type.
                    PropertyCache.Value.Add(depObjectType, res);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the DependencyProperty of each property that MarkupWriter marks as attached. The
        /// result is empty when no markup object is produced.
        /// </summary>
        public static List<DependencyProperty> GetAttachedProperties(object element)
        {
            List<DependencyProperty> res = new List<DependencyProperty>();

            MarkupObject markupObject = MarkupWriter.GetMarkupObjectFor(element);

            if (markupObject != null)
            {
                foreach (MarkupProperty mp in markupObject.Properties)
                {
                    if (mp.IsAttached)
                    {
                        res.Add(mp.DependencyProperty);
                    }
                }
            }

            return res;
        }
        #endregion --------------------------------------Public----------------------------------------------

        #region --------------------------------------Protected-------------------------------------------
        /// <summary>
        /// Maps each DependencyObject type to weak references to its public DependencyProperty
        /// fields. GetDependencyProperties fills it, and nothing removes entries.
        /// </summary>
        private static DelayedInitValue<Dictionary<Type, List<WeakReference<DependencyProperty>>>> PropertyCache = new DelayedInitValue<Dictionary<Type, List<WeakReference<DependencyProperty>>>>(() =>
        {
            return new Dictionary<Type, List<WeakReference<DependencyProperty>>>();
        });
        #endregion --------------------------------------Protected-------------------------------------------
    }
}
