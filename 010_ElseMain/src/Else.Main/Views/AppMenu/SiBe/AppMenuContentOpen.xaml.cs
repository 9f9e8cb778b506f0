/*
 * Shows the app menu's "open" page with two lists: recently used files read from the MRU list, and
 * order documents found by a barcode search of a folder. In both lists each entry is a key/value
 * pair: the key is the full path and the value is the display text. Selecting an entry passes the
 * key to ShellViewModel.OpenDocument. The barcode search runs on the thread pool and fills
 * barCodeOrderDocs under barCodeOrderDocsLock, which is also registered with WPF for cross-thread
 * collection access. A new search first cancels the running one and waits for it to end,
 * coordinated through cancelBarcodeSearch and mreDone.
 */
using Caliburn.Micro;
using Else.Base.MessageBoxHandler;
using Else.Base.Persistence;
using Else.Controls;
using Else.Main.Utils;
using Else.Main.ViewModels;
using Else.Main.Views.Dialogs;
using Else.ResourceLib.Properties;
using Else.WpfBase.Utils;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Else.Main.Views.AppMenu.SiBe
{
    /// <summary>
    /// Hookup class for "app-menu-content-open" to the ELSE Shell application.
    /// </summary>
    public partial class AppMenuContentOpen : AppMenuContentControl
    {
        #region private/protected Fields

        /// <summary>
        /// Orders date/path pairs newest first: negating the date comparison makes a later
        /// timestamp compare as smaller, so a sort puts it ahead of older ones.
        /// </summary>
        class FileDateComparer : IComparer<KeyValuePair<DateTime,string>>
        {
            public int Compare(KeyValuePair<DateTime, string> x, KeyValuePair<DateTime, string> y)
            {
                return -(x.Key.CompareTo(y.Key));
            }
        }

        /// <summary>
        /// Non-null only while a barcode search is running; it is read and replaced under
        /// barCodeOrderDocsLock, and calling Cancel on it stops the search.
        /// </summary>
        private CancellationTokenSource cancelBarcodeSearch = null;
        /// <summary>
        /// Guards both the result collection and cancelBarcodeSearch; the same object is handed to
        /// WPF, so bindings take this lock when they read results on the UI thread.
        /// </summary>
        private object barCodeOrderDocsLock = new object();
        /// <summary>
        /// Starts signaled; it is reset when a running search is cancelled and set again in the
        /// search's finally block, so the cancel path can wait until the search has really
        /// finished.
        /// </summary>
        ManualResetEvent mreDone = new ManualResetEvent(true);
        private ObservableCollection<KeyValuePair<string, string>> barCodeOrderDocs = new ObservableCollection<KeyValuePair<string, string>>();
        /// <summary>
        /// Key is the full path, value is the file name shown in the list.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> recentDocs = new ObservableCollection<KeyValuePair<string, string>>();
        #endregion

        #region ctors

        /// <summary>
        /// Called to initialize a new instance of AppMenuContentOpen.
        /// </summary>
        public AppMenuContentOpen()
            : base()
        {
            this.DefaultStyleKey = typeof(AppMenuContentControl);

            ReadRecentDocs(); // read recent doc list, now so the file list is already availabel when the app is closed nefore this view has initialised.

            InitializeComponent();

            // Needed because the search adds items from thread-pool threads; without it WPF throws
            // when the bound list sees changes made on another thread.
            BindingOperations.EnableCollectionSynchronization(barCodeOrderDocs, barCodeOrderDocsLock);

            // Subscribes on Loaded because the hosting window can only be found once the control
            // is in the visual tree; GetWindow returns null before that.
            this.Loaded += new RoutedEventHandler((s, e) =>
            {
                Window w = Window.GetWindow(this);
                if(w != null)
                    w.Closing += new System.ComponentModel.CancelEventHandler((s1, e1) => {
                        // Unregisters the result collection from WPF synchronization when the
                        // hosting window closes.
                        BindingOperations.DisableCollectionSynchronization(barCodeOrderDocs);
                    });
            });
        }
        #endregion

        #region private/protected Properties

        /// <summary>
        /// Retrieves the "current" ViewModel object from the WPF DataContext property.
        /// </summary>
        private ShellViewModel ShellViewModel { get { return this.DataContext as ShellViewModel; } }
        #endregion

        #region public Properties
        /// <summary>
        /// A constant list of key/values pairs that represents the "MRU" files if the application.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> RecentDocs
        {
            get
            {
                return this.recentDocs;
            }
            // Assignments are discarded, so the list bound in XAML stays the same instance and is
            // only changed in place.
            set
            {
            }
        }

        public ObservableCollection<KeyValuePair<string, string>> BarCodeOrderDocs
        {
            get
            {
                return this.barCodeOrderDocs;
            }
            set
            {
            }
        }
        #endregion

        #region public Methods
        /// <summary>
        /// Reads the MRU list of the application and updates the list with recent docuemnts.
        /// </summary>
        public void RefreshRecentDocsList()
        {
            ReadRecentDocs();
            // Scrolls back to the top after the list was refilled; this is skipped when the list
            // is empty because Items[0] would fail.
            if (this.lstRecentDocs.Items != null && this.lstRecentDocs.Items.Count > 0)
                this.lstRecentDocs.ScrollIntoView(this.lstRecentDocs.Items[0]);
        }

        /// <summary>
        /// Reads the MRU list of the application and updates the list with recent docuemnts.
        /// </summary>
        private void ReadRecentDocs()
        {
            List<KeyValuePair<DateTime, string>> docs = new List<KeyValuePair<DateTime, string>>();

            // Keeps only names that are non-empty, exist on disk and end with FileTypeElseErkl;
            // each is paired with its last write time, but entries reach RecentDocs in
            // SortedFileNames order.
            foreach (string sFileName in MRUFileList.Singleton.SortedFileNames)
            {
                if (!String.IsNullOrEmpty(sFileName) && File.Exists(sFileName) && sFileName.EndsWith(FileTypes.FileTypeElseErkl))
                {
                    docs.Add(new KeyValuePair<DateTime, string>(File.GetLastWriteTime(sFileName), sFileName));
                }
            }

            // Cleared and refilled in place so existing bindings see the change without needing a
            // new collection.
            RecentDocs.Clear();

            foreach(var doc in docs)
            {
                RecentDocs.Add(new KeyValuePair<string, string>(doc.Value, Path.GetFileName(doc.Value)));
            }
        }

        /// <summary>
        /// Called to open a recent documet
        /// </summary>
        private void OpenRecentDoc()
        {
            // Sicherheitscheck fürs Doppelklicken auf die Datei während der erste Vorgang (Doppelklick in der Datei) noch nicht abgeschlossen ist
            if (Dialogs.ElseDialogManager.IsDialogShown) { return; }

            // Wenn ein Dokument zum Öffnen ausgewählt ist,...
            if (this.lstRecentDocs.SelectedItem != null)
            {
                // ... öffnen wir es.
                object selectedItem = this.lstRecentDocs.SelectedItem;
                // Only key/value string pairs are opened; the key holds the full path.
                if (selectedItem != null && selectedItem.GetType() == typeof(KeyValuePair<String,String>))
                {
                    String sSelectedDoc = ((KeyValuePair<String, String>)selectedItem).Key;
                    if (this.ShellViewModel != null)
                    {
                        this.ShellViewModel.OpenDocument(sSelectedDoc);
                    }
                }

                // Clearing the selection lets the same entry be opened again and returns the list
                // to the top; Items[0] exists because an item was just selected.
                this.lstRecentDocs.SelectedIndex = -1;
                this.lstRecentDocs.ScrollIntoView(lstRecentDocs.Items[0]);
            }
        }

        #endregion

        #region protected/private Methods

        /// <summary>
        /// Returns a task that completes once no search is running. With no search it is an empty
        /// task; otherwise it cancels the token, drops it, resets mreDone and waits on a pool
        /// thread up to 30 seconds for the search's finally block to set mreDone, throwing
        /// TimeoutException if that doesn't happen.
        /// </summary>
        private Task CancelBarcodeOrderDocsSearchAsync()
        {
            lock (barCodeOrderDocsLock)
            {
                if (cancelBarcodeSearch != null)
                {
                    cancelBarcodeSearch.Cancel();
                    cancelBarcodeSearch = null;
                    mreDone.Reset();
                    return Task.Run(() =>
                    {
                        if(!mreDone.WaitOne(30000))
                            throw new TimeoutException("waited too long for cancellation of barcode search");
                    });
                }
            }
            return Task.Run(() => { });
        }

        private Task StartBarcodeOrderDocsSearchAsync(string barcode, bool recursive, params string[] directories)
        {
            if (String.IsNullOrEmpty(barcode))
                throw new ArgumentNullException(nameof(barcode));

            // Read before Task.Run because DataContext is a dependency property and may only be
            // accessed on the UI thread.
            var rootDir = this.ShellViewModel != null ? this.ShellViewModel.BarcodeSearchFolder : "";
            return Task.Run(async () =>
            {
                // Waits for any previous search to stop so its results are not mixed into this
                // one.
                await CancelBarcodeOrderDocsSearchAsync();
                lock (barCodeOrderDocsLock)
                {
                    this.cancelBarcodeSearch = new CancellationTokenSource();
                    // The progress ring and cancel button belong to the UI thread, so their update
                    // is handed to InvokeDelayed with ApplicationIdle priority instead of being
                    // set directly here.
                    WpfUtils.InvokeDelayed(() =>
                    {
                        this.prSearchBarcode.IsActive = true;
                        this.btnCancelSearchBarcode.IsEnabled = true;
                    }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
                try
                {
                    // Results of the previous search are removed only after that search has
                    // stopped.
                    lock (barCodeOrderDocsLock) { this.barCodeOrderDocs.Clear(); }
                    foreach (var directory in directories)
                    {
                        await Else.Main.Utils.FileTypes.FindElseAuftragFilesAsync(barcode,
                            directory,
                            recursive,
                            this.cancelBarcodeSearch.Token,
                            (ofn) => // OnFileFound
                            {
                                string path = ofn;
                                // With a root folder the display text is the path relative to it,
                                // e.g. root C:\Data and file C:\Data\A\x gives "A\x"; without a
                                // root folder only the file name is shown.
                                string displayName = String.IsNullOrEmpty(rootDir) ? Path.GetFileName(ofn) : ofn.Remove(0, rootDir.Length).TrimStart('\\');
                                lock (barCodeOrderDocsLock) { this.barCodeOrderDocs.Add(new KeyValuePair<string, string>(path, displayName)); }
                            });
                    }
                    
                    lock (barCodeOrderDocsLock)
                    {
                        // A placeholder with a null key is added when nothing was found; the
                        // selection handler ignores empty keys, so the placeholder cannot be
                        // opened.
                        if (barCodeOrderDocs.Count == 0)
                        {
                            barCodeOrderDocs.Add(new KeyValuePair<string, string>(null, Else.ResourceLib.Properties.Resources.dlg_AppMenuContentOpenSiBe_SearchResultNoFiles));
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation keeps the results found so far and appends a "cancelled" notice
                    // with a null key.
                    lock (barCodeOrderDocsLock) { this.barCodeOrderDocs.Add(new KeyValuePair<string, string>(null, Else.ResourceLib.Properties.Resources.dlg_AppMenuContentOpenSiBe_SearchResultCanceled)); }
                }
                catch (Exception)
                {
                }
                finally
                {
                    lock (barCodeOrderDocsLock)
                    {
                        // Marks the search as finished so a later cancel call returns at once.
                        this.cancelBarcodeSearch = null;
                    }
                    WpfUtils.InvokeDelayed(() =>
                    {
                        this.prSearchBarcode.IsActive = false;
                        this.btnCancelSearchBarcode.IsEnabled = false;
                    }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    // Releases a cancel call waiting in CancelBarcodeOrderDocsSearchAsync; it is
                    // set last, after the UI reset was queued.
                    mreDone.Set();
                }
            });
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
            // Return, Enter and Space open the selected entry just like a click.
            if (e.Key == Key.Return || e.Key == Key.Enter || e.Key == Key.Space) { OpenRecentDoc(); }
        }

        /// <summary>
        /// Called to open a file 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstBarcodeDocs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                // Only the first newly selected item is used.
                object selectedItem = e.AddedItems[0];
                if (selectedItem != null && selectedItem.GetType() == typeof(KeyValuePair<String, String>))
                {
                    String filename = ((KeyValuePair<String, String>)selectedItem).Key;
                    // Empty keys come from the "no results" and "cancelled" placeholders.
                    if (this.ShellViewModel != null && !String.IsNullOrEmpty(filename))
                    {
                        this.ShellViewModel.OpenDocument(filename);
                    }
                }
                // Clearing the selection right away lets the same result be opened again; this
                // raises SelectionChanged again with no added items, and the Count check ignores
                // that call.
                this.lstBarcodeDocs.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Event handler for the search button
        /// </summary>
        public async void btnSearchBarcode_Click(object sender, RoutedEventArgs e)
        {
            // The folder comes from the view model when one is bound, else from the text box.
            string searchDir = this.ShellViewModel != null ? this.ShellViewModel.BarcodeSearchFolder : this.txtSearchDirectory.Text;
            bool bRecursive = true;
            string barcode = this.txtBarcode.Text;

            string errMsg = null;

            char c = Path.DirectorySeparatorChar;
            string ds = c.ToString();

            // Appends a separator, e.g. D:\Orders becomes D:\Orders\, before GetFullPath
            // normalizes the path.
            if (!String.IsNullOrEmpty(searchDir) && !searchDir.EndsWith(ds))
                searchDir += ds;

            // Checks run in order and the first failure sets errMsg: empty folder, invalid path,
            // missing or inaccessible folder, then a barcode that is not exactly 8 characters.
            if (String.IsNullOrEmpty(searchDir))
            {
                errMsg = Else.ResourceLib.Properties.Resources.const_SuchverzeichnisAngeben;
            }
            else
            {
                try
                {
                    searchDir = Path.GetFullPath(searchDir);
                }
                catch
                {
                    errMsg = Else.ResourceLib.Properties.Resources.const_UngueltigerSuchverzeichnisName;
                }

                if (String.IsNullOrEmpty(errMsg))
                {
                    if (!System.IO.Directory.Exists(searchDir))
                    {
                        errMsg = Else.ResourceLib.Properties.Resources.const_KeinZugriffAufSuchverzeichnis;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(barcode) || barcode.Length != 8)
                        {
                            errMsg = Else.ResourceLib.Properties.Resources.const_BarcodeSuchbegriffEingeben;
                        }
                    }
                }
            }


            if (!String.IsNullOrEmpty(errMsg))
            {
                // Shows the error through the message box handler from the IoC container and
                // returns without searching.
                await IoC.Get<IMessageBoxHandler>().ShowError(Else.ResourceLib.Properties.Resources.const_BarcodeSuche, errMsg);
                return;
            }

            // Searches only this one folder, recursively.
            if (!String.IsNullOrEmpty(searchDir) && !String.IsNullOrEmpty(barcode))
                await StartBarcodeOrderDocsSearchAsync(barcode, bRecursive, searchDir);

            return;
        }

        public void btnSelectSearchDir_Click(object sender, RoutedEventArgs e)
        {
            if (this.ShellViewModel != null)
            {
                string selectedPath = this.ShellViewModel.BarcodeSearchFolder;
                // Uses the WinForms folder dialog, seeded with the current folder; the view model
                // is changed only when the user confirms with OK.
                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderBrowserDialog.SelectedPath = selectedPath;
                folderBrowserDialog.ShowNewFolderButton = false;
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.ShellViewModel.BarcodeSearchFolder = folderBrowserDialog.SelectedPath;
                }
            }
        }

        private async void btnCancelSearchBarcode_Click(object sender, RoutedEventArgs e)
        {
            // Stops the running search and waits until it has finished; with no search running it
            // completes at once.
            await CancelBarcodeOrderDocsSearchAsync();
        }

        private void txtBarcode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return starts the same search as the button, but only when exactly 8 characters are
            // entered.
            if (e.Key == Key.Return && this.txtBarcode.Text.Length == 8)
            {
                this.btnSearchBarcode_Click(this.btnSearchBarcode, new RoutedEventArgs());
            }
        }

        private void txtBarcode_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        #endregion

        #region public Internal Commands
        private ICommand barcodeBoxHelpButtonCmd = null;
        public ICommand BarcodeBoxHelpButtonCmd
        {
            // Created on first access and cached; it can always execute and shows the barcode help
            // dialog with this control's DataContext.
            get => barcodeBoxHelpButtonCmd ?? (barcodeBoxHelpButtonCmd = new ShellViewModel.SimpleCommand
            {
                CanExecuteDelegate = x => true,
                ExecuteDelegate = async x => await BarcodeHelpDialog.ShowDialog(this.DataContext)
            });
        }

        #endregion
    }
}
