/*
 * Tests whether a stream begins with an XML declaration. It reads from offset 0 and then puts the
 * caller's position back.
 */
using System;
using System.IO;
using System.Text;

namespace Else.Base.Utils
{
    public static class XmlUtils
    {
        public static bool StartsWithXml(this Stream stream)
        {
            Encoding UTF8NP = Encoding.UTF8;
            String UTF8Preamble = UTF8NP.GetString(UTF8NP.GetPreamble());
            String xmlStart = "<?xml";
            // Putting the decoded preamble in front of the declaration lets a UTF-8
            // byte-order-mark prefix match as well.
            String fullXmlStart = UTF8Preamble + xmlStart;

            if (stream != null)
            {
                var position = stream.Position;

                try
                {
                    // At most 2048 bytes are examined, and on a shorter stream the unread tail
                    // stays zero, which does not affect the prefix test.
                    var bytes = new Byte[2048];
                    stream.Position = 0;
                    // A stream that cannot seek or read throws here, and the catch turns that into
                    // false.
                    stream.Read(bytes, 0, bytes.Length);
                    String start = UTF8NP.GetString(bytes).TrimStart(new char[] { ' ', '\t', '\n', '\r' });
                    if (start.StartsWith(xmlStart, StringComparison.OrdinalIgnoreCase) ||
                        start.StartsWith(fullXmlStart, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // do nothing, always return false
                }
                finally
                {
                    // Runs on every path, including the early true return, so the caller's read
                    // position is kept.
                    stream.Position = position;
                }
            }

            return false;
        }
    }
}
