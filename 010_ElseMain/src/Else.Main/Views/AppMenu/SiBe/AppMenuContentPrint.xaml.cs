/*
 * Hosts the print page of the app menu and forwards each call to the pnlPdfViewer control: loading
 * a PDF from a stream or a file, closing it, and printing either the loaded document or a given
 * PdfiumViewer document.
 */
using Else.Controls;
using System;
using System.IO;
using System.Windows;

namespace Else.Main.Views.AppMenu.SiBe
{
    /// <summary>
    /// Hookup class for "app-menu-content-print" to the ELSE Shell application.
    /// </summary>
    public partial class AppMenuContentPrint : AppMenuContentControl
    {
        /// <summary>
        /// The constructor for AppMenuContentPrint.
        /// </summary>
        public AppMenuContentPrint()
            : base()
        {
            this.DefaultStyleKey = typeof(AppMenuContentControl);
            InitializeComponent();
        }

        public void LoadPdfFromStream(Stream pdfStream)
        {
            this.pnlPdfViewer.LoadPdf(pdfStream);
        }

        public void LoadPdfFromFile(String pdfFile)
        {
            this.pnlPdfViewer.LoadPdf(pdfFile);
        }

        public void ClosePdf()
        {
            this.pnlPdfViewer.ClosePdf();
        }

        public void PrintPdf()
        {
            this.pnlPdfViewer.PrintDocument();
        }

        /// <summary>
        /// Prints the given document rather than the one loaded in the viewer.
        /// </summary>
        public void PrintPdf(PdfiumViewer.PdfDocument pdfDocument)
        {
            this.pnlPdfViewer.PrintDocument(pdfDocument);
        }

        /// <summary>
        /// The fly-print button prints whatever document is currently loaded in the viewer.
        /// </summary>
        private void btnFlyPrint_Click(object sender, RoutedEventArgs e)
        {
            this.pnlPdfViewer.PrintDocument();
        }
    }
}
