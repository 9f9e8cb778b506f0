/*
 * Turns objects into report text through a registry of formatter functions per type, kept in one
 * shared Instance. Format tries the object's own type first, then each base class in turn, and
 * falls back to ToString.
 */
using System;
using System.Collections.Generic;

namespace Else.Report.Utils
{
    /// <summary>
    /// Turns values and model items into report text with the formatters registered for their types
    /// </summary>
    public class Formatter
    {
        public enum FormatKind
        {
            Short,
            Full,
            FullWithLabel
        }

        private readonly Dictionary<Type, Func<object, FormatKind, string>> formatters = new Dictionary<Type, Func<object, FormatKind, string>>();

        public static Formatter Instance { get; } = new Formatter();

        public void RegisterFormatterForType<T>(Func<object, FormatKind, string> formatter)
        {
            // Registering a type again replaces its earlier formatter.
            formatters[typeof(T)] = formatter;
        }

        public string Format(object item, FormatKind format)
        {
            if (item == null)
            {
                // Null becomes an empty string rather than the text "null".
                return "";
            }

            // Only the class chain is searched, not interfaces. For example, with a formatter
            // registered for B and none for its subclass D, a D item misses on D and then matches
            // B.
            for (var type = item.GetType(); type != null; type = type.BaseType)
            {
                if (formatters.TryGetValue(type, out var formatter))
                {
                    return formatter(item, format);
                }
            }

            return item.ToString();
        }
    }
}
