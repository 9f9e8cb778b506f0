using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Else.Base.Model
{
    /// <summary>
    /// Walks and copies model trees: models (IModel) hold sub-models and lists of items (IModelItem);
    /// each knows its ParentModel.
    /// </summary>
    public static class ModelUtils
    {
        private static IModel ParentOf(object item)
        {
            // A model's or item's parent; any other object gives null, which ends every upward
            // walk.
            return (item as IModel)?.ParentModel ?? (item as IModelItem)?.ParentModel;
        }

        /// <summary>Whether a model above the item is a T.</summary>
        public static bool IsDescendantOf<T>(this object item)
        {
            // The search starts at the parent, so the item itself never counts even when it is a
            // T.
            return ParentOf(item).GetItemOrAscendantOf<T>() != null;
        }

        /// <summary>The nearest model above the item that is a T.</summary>
        public static T GetAscendantOf<T>(this object item)
        {
            return ParentOf(item).GetItemOrAscendantOf<T>();
        }

        /// <summary>The item itself if it is a T, else the nearest model above it that is one.</summary>
        public static T GetItemOrAscendantOf<T>(this object item)
        {
            // Stops at the first object that is neither IModel nor IModelItem, or that has no
            // parent.
            for (object o = item; o != null; o = ParentOf(o))
            {
                if (o is T)
                {
                    return (T)o;
                }
            }

            return default(T);
        }

        private static bool IsCopied(PropertyInfo property)
        {
            var attribute = property.GetCustomAttribute<ViewModelPropertyAttribute>(true);
            // Indexers are left out because GetValue without index arguments would throw on them.
            return property.CanRead && property.GetIndexParameters().Length == 0 && (attribute == null || !(attribute.Ignore || attribute.DoNotCopy));
        }

        /// <summary>
        /// Visits every object below root (root included) that passes the filter, reached through
        /// properties and lists; key is the index in a list. Goes below an object only if the
        /// filter passes it and the visitor returns true.
        /// </summary>
        public static void Walk(object root, Func<object, PropertyInfo, object, object, bool> filter, Func<object, PropertyInfo, object, object, bool> visitor, object userData = null)
        {
            Walk(root, null, null, filter, visitor, userData, new HashSet<object>());
        }

        private static void Walk(object target, PropertyInfo property, object key, Func<object, PropertyInfo, object, object, bool> filter, Func<object, PropertyInfo, object, object, bool> visitor, object userData, HashSet<object> visited)
        {
            // The filter runs before visited.Add, so an object the filter rejects is not marked
            // and can still be visited through another path. Visited uses Equals and GetHashCode,
            // so objects that compare equal are visited once.
            if (target == null || !filter(target, property, key, userData) || !visited.Add(target) || !visitor(target, property, key, userData))
            {
                return;
            }

            foreach (var pi in target.GetType().GetProperties().Where(IsCopied))
            {
                object value = pi.GetValue(target);
                // Strings are IEnumerable of chars; excluding them makes a string one value
                // instead of a list.
                if (value is IEnumerable list && !(value is string))
                {
                    int index = 0;
                    // ToList takes a snapshot, so the visitor can change the list without breaking
                    // this enumeration.
                    foreach (object item in list.Cast<object>().ToList())
                    {
                        // Null items still use up an index, so keys stay list positions.
                        Walk(item, pi, index++, filter, visitor, userData, visited);
                    }
                }
                else
                {
                    Walk(value, pi, null, filter, visitor, userData, visited);
                }
            }
        }

        /// <summary>
        /// Copies the properties of src into the same-named properties of dst (or those that
        /// CopyRedirectTo names): sub-models are copied into dst's sub-models, list items into
        /// new items of dst's list; values are set. Properties marked Ignore or DoNotCopy stay.
        /// Both objects are told before and after through ICopyProperties; the mapper says which
        /// documents (by id) are left out.
        /// </summary>
        public static void CopyModelProperties(object src, object dst, IIdMapper mapper, object userData, CopyModelPropertiesDumper dumper)
        {
            object objectData = null;
            var copyProperties = src as ICopyProperties;
            // Returning false from BeforeCopyProperties skips the whole copy, AfterCopyProperties
            // included; objectData carries state from Before to After.
            if (copyProperties != null && !copyProperties.BeforeCopyProperties(dst, mapper, userData, ref objectData, dumper))
            {
                return;
            }

            foreach (var srcProperty in src.GetType().GetProperties().Where(IsCopied))
            {
                // CopyRedirectTo lets a source property fill a differently named destination
                // property.
                string name = srcProperty.GetCustomAttribute<ViewModelPropertyAttribute>(true)?.CopyRedirectTo ?? srcProperty.Name;
                var dstProperty = dst.GetType().GetProperty(name);
                // The destination property must exist under that name and be copyable itself.
                if (dstProperty == null || !IsCopied(dstProperty))
                {
                    continue;
                }

                object value = srcProperty.GetValue(src);
                object dstValue = dstProperty.GetValue(dst);
                if (value is IModel && dstValue is IModel)
                {
                    // The existing destination sub-model is kept and only its properties are
                    // overwritten.
                    CopyModelProperties(value, dstValue, mapper, userData, dumper);
                }
                else if (value is IList srcList && !(value is Array) && (dstValue is IList || (dstValue == null && dstProperty.CanWrite)))
                {
                    // A missing destination list is created from the declared property type, so
                    // that type must be concrete with a parameterless constructor.
                    var dstList = dstValue as IList ?? (IList)Activator.CreateInstance(dstProperty.PropertyType);
                    CopyList(srcList, dstList, dstProperty.PropertyType, dst as IModel, mapper, userData, dumper);
                    if (dstValue == null)
                    {
                        dstProperty.SetValue(dst, dstList);
                    }
                }
                else if (value is IModel && dstValue == null && dstProperty.CanWrite && dstProperty.PropertyType.IsInstanceOfType(value))
                {
                    // The copy has the source's runtime type, so subclasses survive. ParentModel
                    // is set before copying, so the hooks already see the parent.
                    var copy = (IModel)Activator.CreateInstance(value.GetType());
                    copy.ParentModel = dst as IModel;
                    CopyModelProperties(value, copy, mapper, userData, dumper);
                    dstProperty.SetValue(dst, copy);
                }
                else if (dstProperty.CanWrite && (value == null || dstProperty.PropertyType.IsInstanceOfType(value)))
                {
                    // Plain assignment shares references rather than cloning them; a null source
                    // clears the destination.
                    dstProperty.SetValue(dst, value);
                }
            }

            // Runs only when Before did not cancel.
            copyProperties?.AfterCopyProperties(dst, mapper, userData, objectData, dumper);
        }

        private static void CopyList(IList srcList, IList dstList, Type dstListType, IModel dstParent, IIdMapper mapper, object userData, CopyModelPropertiesDumper dumper)
        {
            // The item type is the first generic argument, e.g. List<Foo> gives Foo; non-generic
            // lists use object.
            Type itemType = dstListType.IsGenericType ? dstListType.GetGenericArguments()[0] : typeof(object);
            // Destination items are replaced, not merged.
            dstList.Clear();
            foreach (object item in srcList)
            {
                // Null items and report items whose document the mapper ignores are dropped, so
                // the destination can be shorter than the source.
                if (item == null || (item is IReportListItem reportItem && reportItem.DocumentId != null && mapper != null && mapper.IsIgnored(reportItem.DocumentId)))
                {
                    continue;
                }

                if (!(item is IModel || item is IModelItem))
                {
                    // Items that are not models are added as they are.
                    dstList.Add(item);
                    continue;
                }

                // An item whose type fits the list keeps its own type, e.g. a derived item in a
                // List<Base> stays derived.
                Type type = itemType.IsInstanceOfType(item) ? item.GetType() : itemType;
                object copy = Activator.CreateInstance(type);
                if (copy is IModelItem modelItem)
                {
                    // The parent is the model that owns the list, not the list itself.
                    modelItem.ParentModel = dstParent;
                }
                else if (copy is IModel model)
                {
                    model.ParentModel = dstParent;
                }

                CopyModelProperties(item, copy, mapper, userData, dumper);
                dstList.Add(copy);
            }
        }
    }
}
