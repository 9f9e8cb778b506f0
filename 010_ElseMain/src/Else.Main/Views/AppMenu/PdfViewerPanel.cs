using System.IO;
using System.Windows.Controls;
using PdfiumViewer;

namespace Else.Main.Views.AppMenu
{
    /// <summary>
    /// The PDF preview of the app menu's print and create pages (pnlPdfViewer). The PdfiumViewer
    /// stand-in renders no pages: the panel names the loaded document and prints it.
    /// </summary>
    public class PdfViewerPanel : ContentControl
    {
        private PdfDocument document;

        public void LoadPdf(Stream pdfStream)
        {
            Show(PdfDocument.Load(pdfStream));
        }

        public void LoadPdf(string pdfFile)
        {
            Show(PdfDocument.Load(pdfFile));
        }

        public void ClosePdf()
        {
            document?.Dispose();
            document = null;
            Content = null;
        }

        public void PrintDocument()
        {
            if (document != null)
                PrintDocument(document);
        }

        public void PrintDocument(PdfDocument pdfDocument)
        {
            pdfDocument.Print();
        }

        private void Show(PdfDocument pdfDocument)
        {
            ClosePdf();
            document = pdfDocument;
            Content = $"PDF-Dokument {pdfDocument.Name} ({(pdfDocument.Length + 1023) / 1024} KB)";
        }
    }
}
