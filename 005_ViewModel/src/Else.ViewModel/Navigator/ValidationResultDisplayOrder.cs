/*
 * Keeps the display order numbers for validation failures, grouped under keys of the form
 * "navigator id.type name". The Add overloads record an order either for a property of T or for a
 * node type, optionally paired with a collection property, under NavigatorItemId.Undefined or a
 * given navigator, and each overload also records T as a known type. GetOrder walks from the given
 * type through its base types, tries the navigator key before the Undefined key, and stops at the
 * first positive order; 0 means nothing was registered. IsKnownType and ContainsKnownType report
 * whether a type, or any failure or node in a list, belongs to a registered type hierarchy.
 */
using Else.Base.Utils;
using Else.Base.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Else.ViewModel.Navigator
{
    /// <summary>
    /// Hilfsklasse, mit der mittels Anonymen Delegaten (Lambda) die Sortierreihenfolge von Eigenschaften im Validierungsfehlerfenster festgelegt werden kann.
    /// </summary>
    public class ValidationResultDisplayOrder
    {
        /// <summary>
        /// Use NavigatorItemId.Undefined to register keys from the standard document navigator.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="order"></param>
        public void Add<T>(int order)
        {
            // An empty property name registers an order for the type as a whole. GetOrder maps a
            // null property name to "", which finds this entry.
            string prop = String.Empty;
            // The key uses Type.Name rather than FullName, so types with the same name in
            // different namespaces share an entry.
            string key = string.Format("{0}.{1}", NavigatorItemId.Undefined, typeof(T).Name);
            GetOrCreateFailureDisplayOrder(key).Add(prop, order);

            knownTypes.Add(typeof(T));
        }

        /// <summary>
        /// This Add method can be used to assign specific orders for navigators
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="naviId"></param>
        /// <param name="order"></param>
        public void Add<T>(NavigatorItemId naviId, int order)
        {
            string prop = String.Empty;
            string key = string.Format("{0}.{1}", naviId, typeof(T).Name);
            GetOrCreateFailureDisplayOrder(key).Add(prop, order);

            knownTypes.Add(typeof(T));
        }

        /// <summary>
        /// Use NavigatorItemId.Undefined to register keys from the standard document navigator.
        /// </summary>
        public void Add<T>(Expression<Func<T, object>> property, int order)
        {
            // The name of the member that CSUtils.GetMemberInfo returns for the expression becomes
            // the property key.
            string prop = CSUtils.GetMemberInfo(property).Name;
            string key = string.Format("{0}.{1}", NavigatorItemId.Undefined, typeof(T).Name);
            GetOrCreateFailureDisplayOrder(key).Add(prop, order);

            knownTypes.Add(typeof(T));
        }

        /// <summary>
        /// This Add method can be used to assign specific orders for navigators
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="naviId"></param>
        /// <param name="property"></param>
        /// <param name="order"></param>
        public void Add<T>(NavigatorItemId naviId, Expression<Func<T, object>> property, int order)
        {
            string prop = CSUtils.GetMemberInfo(property).Name;
            string key = string.Format("{0}.{1}", naviId, typeof(T).Name);
            GetOrCreateFailureDisplayOrder(key).Add(prop, order);

            knownTypes.Add(typeof(T));
        }

        /// <summary>
        /// Use NavigatorItemId.Undefined to register keys from the standard document navigator.
        /// </summary>
        public void Add<T>(Type nodeType, int order, Expression<Func<T, object>> collectionProperty)
        {
            // Without a collection property, the node type is registered on its own and acts as
            // the fallback for every collection name.
            string prop = collectionProperty != null ? CSUtils.GetMemberInfo(collectionProperty).Name : null;
            string key = string.Format("{0}.{1}", NavigatorItemId.Undefined, typeof(T).Name);
            GetOrCreateFailureDisplayOrder(key).Add(nodeType, order, prop);

            knownTypes.Add(typeof(T));
        }

        /// <summary>
        /// This Add method can be used to assign specific orders for navigators
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="naviId"></param>
        /// <param name="order"></param>
        /// <param name="collectionProperty"></param>
        public void Add<T>(NavigatorItemId naviId, Type nodeType, int order, Expression<Func<T, object>> collectionProperty)
        {
            string prop = collectionProperty != null ? CSUtils.GetMemberInfo(collectionProperty).Name : null;
            string key = string.Format("{0}.{1}", naviId, typeof(T).Name);
            GetOrCreateFailureDisplayOrder(key).Add(nodeType, order, prop);

            knownTypes.Add(typeof(T));
        }

        public int GetOrder(Type type, string propertyName)
        {
            return GetOrder(NavigatorItemId.Undefined, type, propertyName);
        }

        /// <summary>
        /// This Get method can be used to get orders for specific navigators.
        /// </summary>
        public int GetOrder(NavigatorItemId naviId, Type type, string propertyName)
        {
            // 0 is returned when no type in the chain has a positive order.
            int order = 0;
            if (propertyName == null)
                propertyName = "";

            for (Type t = type; t != null; t = t.BaseType)
            {
                string key = string.Format("{0}.{1}", naviId, t.Name);
                FailureDisplayOrder fdo = null;
                // When a navigator-specific entry exists for a type but lacks the property, the
                // Undefined entry for that same type is not consulted, and the search moves on to
                // the base type.
                if (!dictOrders.TryGetValue(key, out fdo))
                {
                    key = string.Format("{0}.{1}", NavigatorItemId.Undefined, t.Name);
                    dictOrders.TryGetValue(key, out fdo);
                }

                if (fdo != null)
                    order = fdo.GetOrder(propertyName);

                // Zero or negative values do not stop the search. For example, a query on Derived
                // finds no key for Derived, climbs to Base, and returns 5 if Add<Base>(p, 5) was
                // registered. A negative value is returned only if no later type yields a positive
                // order.
                if (order > 0)
                    break;
            }

            return order;
        }

        public int GetOrder(Type type, Type nodeType, string collectionPropertyName)
        {
            return GetOrder(NavigatorItemId.Undefined, type, nodeType, collectionPropertyName);
        }

        /// <summary>
        /// This Get method can be used to get orders for specific navigators.
        /// </summary>
        public int GetOrder(NavigatorItemId naviId, Type type, Type nodeType, string collectionPropertyName)
        {
            // Same lookup along the type chain as the property overload, but matched on node type
            // and collection property.
            int order = 0;

            for (Type t = type; t != null; t = t.BaseType)
            {
                string key = string.Format("{0}.{1}", naviId, t.Name);
                FailureDisplayOrder fdo = null;
                if (!dictOrders.TryGetValue(key, out fdo))
                {
                    key = string.Format("{0}.{1}", NavigatorItemId.Undefined, t.Name);
                    dictOrders.TryGetValue(key, out fdo);
                }

                if (fdo != null)
                    order = fdo.GetOrder(nodeType, collectionPropertyName);

                if (order > 0)
                    break;
            }

            return order;
        }


        HashSet<Type> knownTypes = new HashSet<Type>();

        public bool IsKnownType(Type t)
        {
            // True when t or any of its base types was registered through an Add overload. A null
            // type gives false.
            for (Type tk = t; tk != null; tk = tk.BaseType)
                if (knownTypes.Contains(tk))
                    return true;

            return false;
        }

        public bool ContainsKnownType(IEnumerable<Object> validationResults)
        {
            if (validationResults != null)
            {
                // A ValidationFailure is judged by the runtime type of its Instance, and a
                // ValidatorResultNode by its NodeType. Other objects and null entries are ignored,
                // so the result is true on the first match and false otherwise.
                foreach (Object o in validationResults)
                {
                    ValidationFailure failure = o as ValidationFailure;
                    if (failure != null)
                    {
                        if (failure.Instance != null && IsKnownType(failure.Instance.GetType()))
                            return true;

                        continue;
                    }

                    ValidatorResultNode validatorNode = o as ValidatorResultNode;
                    if (validatorNode != null)
                        if (validatorNode.NodeType != null && IsKnownType(validatorNode.NodeType))
                            return true;
                }
            }
            return false;
        }




        Dictionary<string, FailureDisplayOrder> dictOrders = new Dictionary<string, FailureDisplayOrder>();
        /// <summary>
        /// Creates an empty entry on first use, so every Add on the same key adds to a single
        /// FailureDisplayOrder.
        /// </summary>
        private FailureDisplayOrder GetOrCreateFailureDisplayOrder(string key)
        {
            FailureDisplayOrder fdo = null;
            if (!dictOrders.TryGetValue(key, out fdo))
            {
                fdo = new FailureDisplayOrder();
                dictOrders.Add(key, fdo);
            }

            return fdo;
        }


        /// <summary>
        /// Hilfsklasse, für die Sortierung der Anzeige von Validierungsfehlern. Hier werden Eigenschaften den numerische Reihenfolgen zugeordnet.
        /// </summary>
        private class FailureDisplayOrder
        {
            public void Add(string propertyName, int order)
            {
                // The indexer overwrites earlier values, so registering the same property again
                // keeps the last order.
                dictPropertyOrders[propertyName] = order;
            }

            public void Add(Type t, int order, string collectionPropertyName)
            {
                // The key is "FullName|collection" when a collection property is given, otherwise
                // just FullName.
                string key = collectionPropertyName != null ? string.Format("{0}|{1}", t.FullName, collectionPropertyName) : t.FullName;
                dictTypeNodeOrders[key] = order;
            }

            Dictionary<string, int> dictPropertyOrders = new Dictionary<string, int>();
            Dictionary<string, int> dictTypeNodeOrders = new Dictionary<string, int>();

            public int GetOrder(string propertyName)
            {
                int order = 0;
                // An unregistered property gives 0, which callers read as no order.
                dictPropertyOrders.TryGetValue(propertyName, out order);
                return order;
            }

            public int GetOrder(Type t, string collectionPropertyName)
            {
                int order = 0;
                string key = collectionPropertyName != null ? string.Format("{0}|{1}", t.FullName, collectionPropertyName) : t.FullName;
                // Tries the exact "FullName|collection" key first, then the node type alone, so a
                // type registered without a collection matches every collection name; if neither
                // exists the result is 0.
                if (!dictTypeNodeOrders.TryGetValue(key, out order))
                    dictTypeNodeOrders.TryGetValue(t.FullName, out order);

                return order;
            }
        }
    }

}
