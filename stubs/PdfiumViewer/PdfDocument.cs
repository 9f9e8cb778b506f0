// Stand-in for PdfiumViewer, written for Else from the program's callers; not the library's code.
using System;
using System.Diagnostics;
using System.IO;

namespace PdfiumViewer
{
    /// <summary>
    /// A loaded PDF document. No renderer is rebuilt: the document keeps the PDF's bytes, and
    /// printing hands a copy of them to the system's print verb (the registered PDF program).
    /// </summary>
    public class PdfDocument : IDisposable
    {
        private byte[] data;

        private PdfDocument(byte[] data, string name)
        {
            this.data = data;
            Name = name;
        }

        /// <summary>The file name, or null for a document read from a stream.</summary>
        public string Name { get; }

        /// <summary>The size of the PDF in bytes.</summary>
        public int Length => data?.Length ?? 0;

        /// <summary>Reads the PDF from the stream (the caller may close the stream afterwards).</summary>
        public static PdfDocument Load(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return new PdfDocument(copy.ToArray(), null);
            }
        }

        public static PdfDocument Load(string path)
        {
            return new PdfDocument(File.ReadAllBytes(path), Path.GetFileName(path));
        }

        public void Print()
        {
            if (data == null)
                throw new ObjectDisposedException(nameof(PdfDocument));

            string file = Path.Combine(Path.GetTempPath(), "Else_" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(file, data);
            Process.Start(new ProcessStartInfo(file) { Verb = "print", UseShellExecute = true });
        }

        public void Dispose()
        {
            data = null;
        }
    }
}
