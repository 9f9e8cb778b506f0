/*
 * Save page of the app menu. The code applies the shared menu style, loads the XAML, and exposes
 * DataContext as a ShellViewModel, which is null when DataContext is of another type.
 */
using System.Windows;
using Else.Base.Settings;
using Else.Controls;
using Else.ResourceLib;
using Else.Controls.Utils;
using Else.Main.Properties;
using Else.Main.ViewModels;
using Else.Main.Views.Dialogs;
using System.Windows.Controls;
using Else.Model.SessionData;


namespace Else.Main.Views.AppMenu.BP
{
	/// <summary>
	/// Interaction logic for AppMenuContentSave.xaml
	/// </summary>
	public partial class AppMenuContentSave : AppMenuContentControl
	{
		private ShellViewModel ShellViewModel
		{
			get { return DataContext as ShellViewModel; }
		}

		public AppMenuContentSave()
		{
			DefaultStyleKey = typeof(AppMenuContentControl);

			InitializeComponent();
		}

	}
}
