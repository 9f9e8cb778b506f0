/*
 * Wraps a PDF viewer panel for the print page. It passes through calls to load a PDF from a stream
 * or file, close it, and print either the loaded document or a given PdfiumViewer document. The
 * flyout print button does the same as the parameterless PrintPdf.
 */
using System.IO;
using System.Windows;
using Else.Base.Settings;
using Else.Controls;
using Else.Controls.Utils;
using Else.Main.Properties;
using Else.Main.Views.Dialogs;


namespace Else.Main.Views.AppMenu.BP
{
	/// <summary>
	/// Interaction logic for AppMenuContentPrint.xaml
	/// </summary>
	public partial class AppMenuContentPrint : AppMenuContentControl
	{
		public AppMenuContentPrint()
		{
			// Uses the shared AppMenuContentControl style.
			DefaultStyleKey = typeof(AppMenuContentControl);

			InitializeComponent();
		}

		public void LoadPdfFromStream(Stream pdfStream)
		{
			pnlPdfViewer.LoadPdf(pdfStream);
		}

		public void LoadPdfFromFile(string pdfFile)
		{
			pnlPdfViewer.LoadPdf(pdfFile);
		}

		public void ClosePdf()
		{
			pnlPdfViewer.ClosePdf();
		}

		public void PrintPdf()
		{
			pnlPdfViewer.PrintDocument();
		}

		public void PrintPdf(PdfiumViewer.PdfDocument pdfDocument)
		{
			pnlPdfViewer.PrintDocument(pdfDocument);
		}

		private void btnFlyPrint_Click(object sender, RoutedEventArgs e)
		{
			pnlPdfViewer.PrintDocument();
		}
	}
}
