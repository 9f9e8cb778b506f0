using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Else.Base.MasterData
{
    /// <summary>
    /// A master-data value: a key, its version and the period it is valid in.
    /// </summary>
    [DataContract]
    public class MDValue
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public DateTime? ValidFrom { get; set; }

        [DataMember]
        public DateTime? ValidTo { get; set; }

        /// <summary>Two values are equal when both are null or both have the same key.</summary>
        public static bool Equals(MDValue a, MDValue b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }

            return string.Equals(a.Key, b.Key);
        }

        public override bool Equals(object obj)
        {
            return obj is MDValue other && Equals(this, other);
        }

        public override int GetHashCode()
        {
            return Key == null ? 0 : Key.GetHashCode();
        }

        /// <summary>The value of the named property as text (for display member paths).</summary>
        public virtual string ToString(string displayMemberPath)
        {
            var property = string.IsNullOrEmpty(displayMemberPath) ? null : GetType().GetProperty(displayMemberPath);
            return property != null ? property.GetValue(this)?.ToString() : ToString();
        }
    }

    /// <summary>A master-data value with a text.</summary>
    [DataContract]
    public class MDText : MDValue
    {
        [DataMember]
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// A master-data text read from an element of the master-data file (attributes key, text,
    /// version, validfrom, validto, nls); NlsPrefix names the list the text is localized from.
    /// </summary>
    [DataContract]
    public class MDLocalizedText : MDText
    {
        public MDLocalizedText(XElement element)
        {
            Key = (string)element.Attribute("key");
            Text = (string)element.Attribute("text");
            Version = (int?)element.Attribute("version") ?? 0;
            ValidFrom = (DateTime?)element.Attribute("validfrom");
            ValidTo = (DateTime?)element.Attribute("validto");
            NlsPrefix = (string)element.Attribute("nls");
        }

        public MDLocalizedText(string text, string key, int version, DateTime? validFrom, DateTime? validTo, string nlsPrefix)
        {
            Text = text;
            Key = key;
            Version = version;
            ValidFrom = validFrom;
            ValidTo = validTo;
            NlsPrefix = nlsPrefix;
        }

        [DataMember]
        public string NlsPrefix { get; set; }

        public void UpdateText(string text)
        {
            Text = text;
        }

        /// <summary>Refreshes the value from the current master data.</summary>
        public virtual void UpdateData()
        {
        }

        /// <summary>The master-data file holds the texts in the program's language.</summary>
        protected static string LocalizeText(string nlsPrefix, string key, string text)
        {
            return text;
        }
    }

    /// <summary>The values of a source that pass a filter.</summary>
    public class MDFilter<T>
    {
        private readonly IEnumerable<T> source;
        private readonly Func<T, bool> filter;

        public MDFilter(IEnumerable<T> source, Func<T, bool> filter)
        {
            this.source = source;
            this.filter = filter;
        }

        public IEnumerable<T> FilteredSource => source == null ? Enumerable.Empty<T>() : source.Where(filter);
    }

    public static class MDUtils
    {
        /// <summary>
        /// The values valid at the given date; with includeUnbounded, a value without a start or
        /// end of validity counts as valid from always or until ever.
        /// </summary>
        public static IEnumerable<T> GetValidValues<T>(DateTime date, IEnumerable<T> values, bool includeUnbounded) where T : MDValue
        {
            return values.Where(v =>
                (v.ValidFrom.HasValue ? v.ValidFrom.Value <= date : includeUnbounded) &&
                (v.ValidTo.HasValue ? date <= v.ValidTo.Value : includeUnbounded)).ToList();
        }

        /// <summary>Writes a value as its type name and its data contract XML.</summary>
        public static string SerializeMD(MDValue value)
        {
            if (value == null)
            {
                return null;
            }

            var builder = new StringBuilder();
            using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new DataContractSerializer(value.GetType()).WriteObject(writer, value);
            }

            return value.GetType().AssemblyQualifiedName + "|" + builder;
        }

        public static MDValue DeserializeMD(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            int split = text.IndexOf('|');
            var type = Type.GetType(text.Substring(0, split), true);
            using (var reader = XmlReader.Create(new StringReader(text.Substring(split + 1))))
            {
                return (MDValue)new DataContractSerializer(type).ReadObject(reader);
            }
        }
    }
}
