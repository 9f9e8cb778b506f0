// Stand-in for org.pdfclown.files.File, written for Else from the program's callers; not the library's code.
// A File wraps a PDFsharp document; Save joins the pages of its Document (which may come from other files) into one PDF.
using System.IO;
using System.Linq;
using org.pdfclown.documents;
using org.pdfclown.documents.contents.fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;

namespace org.pdfclown.files
{
    /// <summary>
    /// Builds a PDF with PDFsharp from its Document's pages: Save copies each page from the written
    /// snapshot of the document that owns it, gathers annotations carrying /T as fields and, if
    /// there are any, adds an AcroForm with a Helvetica default font.
    /// </summary>
    public sealed class File
    {
        static File()
        {
            FontResolver.Install();
        }

        public File() : this(new PdfDocument())
        {
        }

        public File(string path) : this(PdfReader.Open(new MemoryStream(System.IO.File.ReadAllBytes(path)), PdfDocumentOpenMode.Modify))
        {
        }

        private File(PdfDocument pdf)
        {
            Document = new Document(this, pdf);
        }

        public Document Document { get; }

        /// <summary>Writes the pages of <see cref="Document"/> with their form fields as one PDF.</summary>
        public void Save(Stream stream)
        {
            var output = new PdfDocument();
            var fields = new PdfArray(output);
            foreach (var page in Document.Pages)
            {
                var imported = output.AddPage(page.Document.Snapshot().Pages[page.Document.Pdf.Pages.Cast<PdfPage>().ToList().IndexOf(page.PdfPage)]);
                var annots = imported.Elements.GetArray("/Annots");
                if (annots != null)
                {
                    foreach (var item in annots.Elements.OfType<PdfReference>().Where(r => r.Value is PdfDictionary d && d.Elements.ContainsKey("/T")))
                    {
                        fields.Elements.Add(item);
                    }
                }
            }

            if (fields.Elements.Count > 0)
            {
                var helv = new PdfDictionary(output);
                helv.Elements["/Type"] = new PdfName("/Font");
                helv.Elements["/Subtype"] = new PdfName("/Type1");
                helv.Elements["/BaseFont"] = new PdfName("/Helvetica");
                helv.Elements["/Encoding"] = new PdfName("/WinAnsiEncoding");
                var fonts = new PdfDictionary(output);
                fonts.Elements["/Helv"] = helv;
                var resources = new PdfDictionary(output);
                resources.Elements["/Font"] = fonts;
                var form = new PdfDictionary(output);
                form.Elements["/Fields"] = fields;
                form.Elements["/DR"] = resources;
                form.Elements["/DA"] = new PdfString("/Helv 0 Tf 0 g");
                output.Internals.AddObject(form);
                output.Internals.Catalog.Elements["/AcroForm"] = form.Reference;
            }

            output.Save(stream, false);
        }
    }
}
