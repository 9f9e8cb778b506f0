// Stand-in for org.pdfclown.documents.Document, Pages and Page, written for Else from the program's callers;
// not the library's code. Pages may hold pages of other documents; they are joined when a File is saved.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using org.pdfclown.documents.contents;
using org.pdfclown.documents.interaction.forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace org.pdfclown.documents
{
    public sealed class Document
    {
        private Form form;
        private PdfDocument snapshot;

        internal Document(files.File file, PdfDocument pdf)
        {
            File = file;
            Pdf = pdf;
            Pages = new Pages();
            foreach (PdfPage page in pdf.Pages)
            {
                Pages.Add(new Page(this, page));
            }
        }

        internal files.File File { get; }

        internal PdfDocument Pdf { get; }

        public Pages Pages { get; }

        /// <summary>The interactive form; null when the document has none.</summary>
        public Form Form => form ?? (form = Pdf.Internals.Catalog.Elements.ContainsKey("/AcroForm") ? new Form(this, Pdf.AcroForm) : null);

        public Resources Resources { get; } = new Resources();

        /// <summary>Draws the field values into the pages and returns the document as written, opened for import.</summary>
        internal PdfDocument Snapshot()
        {
            if (snapshot == null)
            {
                if (Form != null)
                {
                    foreach (var field in Form.Fields.Values.OfType<TextField>())
                    {
                        field.ShowValue();
                    }
                }

                var stream = new MemoryStream();
                Pdf.Save(stream, false);
                snapshot = PdfReader.Open(stream, PdfDocumentOpenMode.Import);
            }

            return snapshot;
        }
    }

    public sealed class Pages : IEnumerable<Page>
    {
        private readonly List<Page> pages = new List<Page>();

        public Page this[int index] => pages[index];

        public int Count => pages.Count;

        /// <summary>Appends a page, also one of another document.</summary>
        public void Add(Page page)
        {
            pages.Add(page);
        }

        public bool Remove(Page page)
        {
            return pages.Remove(page);
        }

        public IEnumerator<Page> GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class Page
    {
        internal Page(Document document, PdfPage pdfPage)
        {
            Document = document;
            PdfPage = pdfPage;
        }

        /// <summary>The document the page belongs to (stays the same when the page is added to other documents).</summary>
        public Document Document { get; }

        internal PdfPage PdfPage { get; }
    }
}
