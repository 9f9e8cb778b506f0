/*
 * Hosts a PDF viewer panel for this menu page and passes load and close calls through to it,
 * accepting a stream or a file path.
 */
using System.IO;
using System.Windows;
using Else.Base.Settings;
using Else.Controls;
using Else.Controls.Utils;
using Else.Main.Properties;
using Else.Main.Views.Dialogs;


namespace Else.Main.Views.AppMenu.SiBe
{
	/// <summary>
	/// Interaction logic for AppMenuContentCreate.xaml
	/// </summary>
	public partial class AppMenuContentCreate : AppMenuContentControl
	{
		public AppMenuContentCreate()
		{
			// Uses the shared AppMenuContentControl style instead of one keyed to this type.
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

	}
}
