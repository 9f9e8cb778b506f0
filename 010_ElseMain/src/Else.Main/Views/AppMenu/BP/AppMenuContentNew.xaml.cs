/*
 * Shows or hides a document-import button each time a routed command runs, and passes clicks on
 * that button to the shell view model's ImportDocument. The command is always reported as
 * executable.
 */
using System.Windows;
using Else.Base.MasterData;
using Else.Base.Settings;
using Else.Base.Utils;
using Else.Controls;
using Else.Controls.Utils;
using Else.Main.Properties;
using Else.Main.Views.Dialogs;
using Else.Model.SessionData;
using Else.ResourceLib;
using System.Windows.Input;


namespace Else.Main.Views.AppMenu.BP
{
	/// <summary>
	/// Interaction logic for AppMenuContentNew.xaml
	/// </summary>
	public partial class AppMenuContentNew : AppMenuContentControl
	{
		public AppMenuContentNew()
		{
			DefaultStyleKey = typeof(AppMenuContentControl);

			InitializeComponent();
		}

		public void RibbonDocumentImport_Executed(object sender, ExecutedRoutedEventArgs e)
		{			
			// Each run flips Collapsed to Visible and anything else to Collapsed, so a Hidden
			// button becomes Collapsed.
			btnDocImport.Visibility = (btnDocImport.Visibility == Visibility.Collapsed) ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Does nothing when DataContext is not a ShellViewModel, because the call is
		/// null-conditional.
		/// </summary>
		private void btnDocImport_Click(object sender, RoutedEventArgs e)
		{
			(DataContext as Else.Main.ViewModels.ShellViewModel)?.ImportDocument();
		}

		private void RibbonDocumentImport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			// Marking the query handled stops it from routing further up the element tree.
			e.Handled = true;
		}

	}
}
