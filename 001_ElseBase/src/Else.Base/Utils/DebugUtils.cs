using System.Xml;

namespace Else.Base.Utils
{
    public static class DebugUtils
    {
        /// <summary>The XML of the reader's current node (this reads the node).</summary>
        public static string XmlReaderToText(XmlReader reader)
        {
            reader.MoveToContent();
            return reader.ReadOuterXml();
        }
    }
}
