/*
 * Extension that returns null for reference types and, for value types, a boxed default built by
 * Activator.CreateInstance, cached per type in a concurrent dictionary.
 */
using System;
using System.Collections.Concurrent;

namespace Else.Base.Utils
{
    public static class TypeExtensions
    {
        private static ConcurrentDictionary<Type, object> typeDefaults = new ConcurrentDictionary<Type, object>();

        /// <summary>
        /// Gets the default value for a Type.
        /// </summary>
        public static object GetDefaultValue(this Type type)
        {
            if (!type.IsValueType)
            {
                return null;
            }

            return typeDefaults.GetOrAdd(type, Activator.CreateInstance);
        }
    }
}
