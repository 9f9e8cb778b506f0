/*
 * Lists recently used documents and opens the one the user picks. ReadRecentDocs fills the
 * observable collection from the MRU file list, keeping only existing files with the application's
 * file type. It runs in the constructor before InitializeComponent, so the list already has
 * entries when the XAML loads, and again on RefreshRecentDocsList. Releasing the mouse button, or
 * pressing Enter or Space, on the list calls OpenRecentDoc, which hands the selected path to the
 * shell view model and clears the selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Else.Base.Persistence;
using Else.Controls;
using Else.Main.Properties;
using Else.Main.ViewModels;
using Else.Main.Views.Dialogs;
using Else.Main.Utils;


namespace Else.Main.Views.AppMenu.BP
{
	/// <summary>
	/// Interaction logic for AppMenuContentOpen.xaml
	/// </summary>
	public partial class AppMenuContentOpen : AppMenuContentControl
	{
		#region Members
		/// <summary>
		/// Each entry's Key is the full path used to open the document, and its Value is the file
		/// name shown. ReadRecentDocs clears and refills this same instance, so bound lists update
		/// through collection change notifications.
		/// </summary>
		public ObservableCollection<KeyValuePair<string, string>> recentDocs = new ObservableCollection<KeyValuePair<string, string>>(); 
		#endregion

		public AppMenuContentOpen()
		{
			DefaultStyleKey = typeof(AppMenuContentControl);

			ReadRecentDocs();
			InitializeComponent();
		}

		private ShellViewModel ShellViewModel
		{
			get { return DataContext as ShellViewModel; }
		}

		public ObservableCollection<KeyValuePair<string, string>> RecentDocs
		{
			get { return recentDocs; }
			set {  }
		}

		public void RefreshRecentDocsList()
		{
			ReadRecentDocs();
			if (lstRecentDocs.Items != null && lstRecentDocs.Items.Count > 0)
				lstRecentDocs.ScrollIntoView(lstRecentDocs.Items[0]);
		}

		private void ReadRecentDocs()
		{
		    var docs = new List<KeyValuePair<System.DateTime, string>>();

			// Entries keep the order in which SortedFileNames returns them.
			var stack = MRUFileList.Singleton.SortedFileNames;
			foreach (var item in stack)
			{
				// Skips empty names, files no longer on disk, and names that do not end with
				// FileTypes.FileTypeElse; this EndsWith check is case-sensitive.
				if (!string.IsNullOrEmpty(item) && File.Exists(item) && item.EndsWith(FileTypes.FileTypeElse))
					docs.Add(new KeyValuePair<System.DateTime, string>(File.GetLastWriteTime(item), item));				
			}

			// Refresh recent document list:
			RecentDocs.Clear();
			foreach (var item in docs)
			{
				// The full path stays as the Key, and Path.GetFileName supplies the display Value,
				// which is everything after the last directory separator.
				RecentDocs.Add(new KeyValuePair<string, string>(item.Value, Path.GetFileName(item.Value)));
			}
		}

		private void OpenRecentDoc()
		{
		    // Ignored while an ElseDialogManager dialog is shown, so a click or key press cannot
		    // start another open behind it.
		    if (ElseDialogManager.IsDialogShown) return;
            if (lstRecentDocs.SelectedItem != null)
			{
				var res = lstRecentDocs.SelectedItem;
				// The type check confirms the item is a path/name pair before it is unboxed to
				// read the path.
				if (res != null && res.GetType() == typeof(KeyValuePair<string, string>))
				{
					var path = ((KeyValuePair<string, string>)(res)).Key;

					// Without a ShellViewModel DataContext nothing opens, but the selection below
					// is still cleared.
					if (ShellViewModel != null)
						ShellViewModel.OpenDocument(path, null);					
				}

				lstRecentDocs.SelectedIndex = -1;
				lstRecentDocs.ScrollIntoView(lstRecentDocs.Items[0]);
			}
		}

		private void lstRecentDocs_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void lstRecentDocs_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			OpenRecentDoc();
		}

		private void lstRecentDocs_KeyUp(object sender, KeyEventArgs e)
		{
			// Enter (Key.Return) or Space opens the selected entry, giving keyboard users the same
			// action as a click.
			if (e.Key == Key.Return || e.Key == Key.Return || e.Key == Key.Space )
			{
				OpenRecentDoc();
			}
		}


		#region FileDateComparer

		/// <summary>
		/// Sorts newest first: negating the DateTime comparison puts a later write time before an
		/// earlier one.
		/// </summary>
		private class FileDateComparer : IComparer<KeyValuePair<System.DateTime, string>>
		{
			public int Compare(KeyValuePair<System.DateTime, string> x, KeyValuePair<System.DateTime, string> y)
			{
				return -x.Key.CompareTo(y.Key);
			}
		}

		#endregion FileDateComparer

	}
}
