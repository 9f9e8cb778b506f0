using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Else.ResourceLib.Properties;

namespace Else.ResourceLib
{
    /// <summary>
    /// Access to the program's texts by key (Properties/Resources.resx).
    /// </summary>
    public static class ResourceManager
    {
        /// <summary>
        /// The text of a key, or null if there is none.
        /// </summary>
        public static string GetString(string key)
        {
            return Resources.ResourceManager.GetString(key, Resources.Culture);
        }

        /// <summary>
        /// Lets the model's DisplayName attributes take their texts from these resources.
        /// </summary>
        public static void InitDisplayNameResources()
        {
            Else.Base.Model.DisplayNameAttribute.Resources = Resources.ResourceManager;
        }

        /// <summary>
        /// The display text of an enum value (key enum_{Type}_{Value}), or defaultText if there is none.
        /// </summary>
        public static string GetEnumValueText<T>(T value, string defaultText = null) where T : struct, Enum
        {
            return GetEnumValueText(value, false, "") ?? defaultText;
        }

        /// <summary>
        /// The display text of an enum value with a key suffix (enum_{Type}_{Value}{suffix});
        /// with fallBack the text without the suffix if the suffixed key is missing.
        /// </summary>
        public static string GetEnumValueText<T>(T value, bool fallBack, string suffix) where T : struct, Enum
        {
            string key = $"enum_{typeof(T).Name}_{value}";
            return GetString(key + suffix) ?? (fallBack ? GetString(key) : null);
        }

        /// <summary>
        /// XAML of a FlowDocument made from a dialog text: each line a paragraph, each
        /// placeholder (e.g. "#{ordner}#") replaced by its value.
        /// </summary>
        public static string GetDialogFlowDocument(string key, IDictionary<string, string> parameters)
        {
            string text = GetString(key);
            foreach (var p in parameters)
            {
                text = text.Replace(p.Key, p.Value);
            }

            var paragraphs = text.Replace("\r", "").Split('\n').Select(l => "<Paragraph>" + SecurityElement.Escape(l) + "</Paragraph>");
            return "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">"
                + string.Concat(paragraphs) + "</FlowDocument>";
        }

        /// <summary>
        /// A regular expression that allows any text made of the character classes named by
        /// the comma separated suffixes (keys regex_{suffix}), e.g. "Buchstaben,Ziffern".
        /// </summary>
        public static string GetRegexCombination(string suffixes)
        {
            var parts = suffixes.Split(',').Select(s => GetString("regex_" + s.Trim()));
            return "^[" + string.Concat(parts) + "]*$";
        }
    }
}
