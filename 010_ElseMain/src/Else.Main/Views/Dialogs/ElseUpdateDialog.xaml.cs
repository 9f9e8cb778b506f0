/*
 * Drives an update download inside a dialog: the user picks Download, Install or Cancel, and
 * progress reports from the static AutoUpdater move the progress bar, the caption and the buttons.
 * ShowDialog subscribes the dialog to AutoUpdater.Progress only while it is shown. It returns true
 * only when the dialog was not canceled and the download ended without error. The Download button
 * starts AutoUpdater.DownloadUpdate with the file name stored by ShowDialog, and each progress
 * event then passes its state to SetButtonState. Two private flags decide what Cancel and Install
 * do and what ShowDialog returns.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Else.Base.AutoUpdate;
using Else.ResourceLib.Properties;
using Else.WpfBase.Utils;
using MahApps.Metro.Controls.Dialogs;


namespace Else.Main.Views.Dialogs
{
    public partial class ElseUpdateDialog
    {
        /// <summary>
        /// File name passed to AutoUpdater.DownloadUpdate. It is set only by ShowDialog, which
        /// rejects null or empty values.
        /// </summary>
        private string filename;

        /// <summary>
        /// Set true by a progress event in the Downloading state and false once an event reports
        /// Done or an Error. While it is true, Cancel aborts the download instead of closing the
        /// dialog.
        /// </summary>
        private bool isDownloading = false;
        /// <summary>
        /// Becomes true only when a progress event reports Done with no Error. It gates the Install
        /// button and ShowDialog's result.
        /// </summary>
        private bool isDownloadFinished = false;

        #region Caption

        /// <summary>
        /// No default value is given, so Caption is null until ShowDialog assigns it.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(ElseUpdateDialog), new UIPropertyMetadata());

        #endregion

        #region Canceled

        /// <summary>
        /// Set true only on the Cancel path and false by Install. ShowDialog reads it after the
        /// dialog has unloaded.
        /// </summary>
        public static readonly DependencyProperty CanceledProperty =
            DependencyProperty.Register("Canceled", typeof(bool), typeof(ElseUpdateDialog), new UIPropertyMetadata(default(bool)));

        #endregion Canceled
     
        #region Events

        // Create a custom routed event by first registering a RoutedEventID .
        // This event uses the bubbling routing strategy.
        
        // Download
        static readonly RoutedEvent ButtonDownloadClickEvent = EventManager.RegisterRoutedEvent(
            "ButtonDownloadClick",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ElseUpdateDialog));

        // Install 
        static readonly RoutedEvent ButtonInstallClickEvent = EventManager.RegisterRoutedEvent(
            "ButtonInstallClick",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ElseUpdateDialog));

        // Cancel 
        static readonly RoutedEvent ButtonCancelClickEvent = EventManager.RegisterRoutedEvent(
            "ButtonCancelClick",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ElseUpdateDialog));

        // Provide CLR accessors for the event
        // Download
        public event RoutedEventHandler ButtonDownloadClick
        {
            add { AddHandler(ButtonDownloadClickEvent, value); }
            remove { RemoveHandler(ButtonDownloadClickEvent, value); }
        }
        // Install
        public event RoutedEventHandler ButtonInstallClick
        {
            add { AddHandler(ButtonInstallClickEvent, value); }
            remove { RemoveHandler(ButtonInstallClickEvent, value); }
        }
        // Cancel
        public event RoutedEventHandler ButtonCancelClick
        {
            add { AddHandler(ButtonCancelClickEvent, value); }
            remove { RemoveHandler(ButtonCancelClickEvent, value); }
        }

        #endregion

        #region Constructor

        public ElseUpdateDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Whatever caption ShowDialog passed in, on load the text block shows the update-available
        /// message and the buttons switch to Download plus Cancel.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();            
            txtCaption.Text = Else.ResourceLib.Properties.Resources.const_AutoUpdate_Available;
            SetButtonState(AutoUpdateState.UpdateAvailable);
        }

        public ElseUpdateDialog(object dataContext)
            : this()
        {
            this.DataContext = dataContext;
        }

        #endregion

        #region Properties

        public string Caption
        {
            get
            {
                return (string)GetValue(CaptionProperty);
            }
            set
            {
                SetValue(CaptionProperty, value);
            }
        }

        public bool Canceled
        {
            get
            {  
                return (bool) GetValue(CanceledProperty);
            }
            set 
            {
                SetValue(CanceledProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Both the data context and a non-empty file name are checked before anything is built. A
        /// null caption falls back to the checking-update resource string.
        /// </summary>
        public static async Task<bool> ShowDialog(object dataContext,string filename, string captionText = null)
        {
            // Check arguments for NULL
            if (dataContext == null)
            {
                 throw new ArgumentException("dataContext");
            }

            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentException("filename");
            }

            if (captionText == null)
            {
                captionText = Else.ResourceLib.Properties.Resources.const_AutoUpdate_Checking;
            }

            var customDialog = new ElseUpdateDialog(dataContext);
            customDialog.Caption = captionText;
            customDialog.filename = filename;
                
            MetroDialogSettings settings = new MetroDialogSettings();
            settings.ColorScheme = MetroDialogColorScheme.Theme;

            settings.AnimateHide = true;
            settings.AnimateShow = false;
            try
            {
                // Subscribing before the dialog is shown means no progress report is missed once
                // it is visible. The finally block unsubscribes even if showing or waiting throws,
                // so the static event keeps no reference to a closed dialog.
                AutoUpdater.Progress += customDialog.autoUpdater_Progress;
                await ElseDialogManager.ShowMetroDialogAsync(customDialog, settings);
                await customDialog.WaitUntilUnloadedAsync();
            }
            finally
            {
                AutoUpdater.Progress -= customDialog.autoUpdater_Progress;
            }


            // For example, a finished download followed by Install gives Canceled false and
            // isDownloadFinished true, so the result is true. A Cancel click or a failed download
            // gives false.
            return !customDialog.Canceled && customDialog.isDownloadFinished;
        }

        /// <summary>
        /// The reported state is applied to the buttons first; the percentage is then computed from
        /// the byte counts.
        /// </summary>
        void autoUpdater_Progress(object sender, AutoUpdateEventArgs e)
        {
            int value = 0;

            SetButtonState(e.State);

            if (e.State == AutoUpdateState.Downloading)
            {
                this.isDownloading = true;
            }

            // Used as the divisor only when the event reports no positive TotalBytes.
            long fileSize = 14 * 1000 * 1000;

            if (e.TotalBytes > 0)
            {
                if (e.TotalBytes > 0)
                {
                    fileSize = e.TotalBytes;
                }
            }
                
            // Multiplying by 100 before dividing keeps the integer division from rounding down to
            // zero. With 500,000 of 2,000,000 bytes read, 50,000,000 / 2,000,000 = 25. With no
            // total and 7,000,000 bytes read, the result is 50.
            value = (int)((100* e.BytesRead) / fileSize);
            pgbProgress.Value = value; 


            // A finished download and a failed download both end the downloading phase, but only
            // an error-free end marks it finished. The caption change is deferred to
            // ApplicationIdle priority, so it runs after pending dispatcher work.
            if (e.Done || e.Error != null)
            {
                this.isDownloading = false;
                this.isDownloadFinished = e.Error == null;
                WpfUtils.InvokeDelayed(() =>
                {
                    txtCaption.Text = 
                        e.Error!=null ? 
                            Else.ResourceLib.Properties.Resources.const_AutoUpdate_DownloadFailed : 
                            Else.ResourceLib.Properties.Resources.const_AutoUpdate_ReadyForInstall;
                    
                }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        #region Event handling

        /// <summary>
        /// Before the download has finished, the caption and buttons switch to the downloading
        /// state, with Download shown but disabled. The routed event is raised, and the download
        /// itself is queued at idle priority so this click handler returns first. Once the download
        /// has finished, the handler only re-shows the install state.
        /// </summary>
        private void btnUpdateDialogDownload_Click(object sender, RoutedEventArgs e)
        {
            if (!isDownloadFinished)
            {
                txtCaption.Text = Else.ResourceLib.Properties.Resources.const_AutoUpdate_Downloading;
                SetButtonState(AutoUpdateState.Downloading);
                RaiseEvent(new RoutedEventArgs(ButtonDownloadClickEvent));
                WpfUtils.InvokeDelayed(async () =>
                {
                    await AutoUpdater.DownloadUpdate(this.filename);
                }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
            else
            {
                txtCaption.Text = Else.ResourceLib.Properties.Resources.const_AutoUpdate_ReadyForInstall;
                SetButtonState(AutoUpdateState.Downloaded);
            }

        }

        /// <summary>
        /// Install closes the dialog as not canceled only after a successful download. Before that,
        /// it puts the dialog back into the downloading display and keeps it open.
        /// </summary>
        private void btnUpdateDialogInstall_Click(object sender, RoutedEventArgs e)
        {
            txtCaption.Text = "";
                
            if (isDownloadFinished)
            {
                txtCaption.Text = Else.ResourceLib.Properties.Resources.const_AutoUpdate_ReadyForInstall;
                SetButtonState(AutoUpdateState.Downloaded);
                this.Canceled = false;
                RaiseEvent(new RoutedEventArgs(ButtonInstallClickEvent));
                ElseDialogManager.HideMetroDialogAsync(this);
            }
            else
            {
                txtCaption.Text = Else.ResourceLib.Properties.Resources.const_AutoUpdate_Downloading;
                SetButtonState(AutoUpdateState.Downloading);
            }
        }


        /// <summary>
        /// During a download, Cancel stops it through AutoUpdater.Cancel and returns to the
        /// update-available buttons, leaving the dialog open. Otherwise it marks the dialog
        /// canceled and hides it, so ShowDialog returns false.
        /// </summary>
        private void btnUpdateDialogCancel_Click(object sender, RoutedEventArgs e)
        {
            if (this.isDownloading)
            {
                txtCaption.Text = Else.ResourceLib.Properties.Resources.const_AutoUpdate_Available;
                SetButtonState(AutoUpdateState.UpdateAvailable);
                AutoUpdater.Cancel();
            }
            else
            {
                SetButtonState(AutoUpdateState.UpdateSkipped);
                this.Canceled = true;
                RaiseEvent(new RoutedEventArgs(ButtonCancelClickEvent));
                ElseDialogManager.HideMetroDialogAsync(this);
            }
        }


        #endregion Event handling

        #region Key handling

        /// <summary>
        /// Escape raises Click on the cancel button, so it follows the same path as a real click,
        /// including aborting a running download. The key is marked handled before the base call.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                btnUpdateDialogCancel.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        #endregion

        #region Internal

        /// <summary>
        /// Cancel is shown and enabled in every state. Download appears only for UpdateAvailable
        /// (enabled) and Downloading (disabled), and Install appears only for Downloaded. Collapsed
        /// buttons take no layout space.
        /// </summary>
        private void SetButtonState(AutoUpdateState state)
        {
            bool showDownload = false;
            bool enableDownload = false;
            bool showInstall = false;
            bool enableInstall = false;
            bool showCancel = false;
            bool enableCancel = false;
            switch(state)
            {
                case AutoUpdateState.UpdateSkipped:
                    showCancel = enableCancel = true;
                    break;
                case AutoUpdateState.CheckingUpdate:
                    showCancel = enableCancel = true;
                    break;
                case AutoUpdateState.NoUpdateAvailable:
                    showCancel = enableCancel = true;
                    break;
                case AutoUpdateState.UpdateAvailable:
                    showDownload = enableDownload = true;
                    showCancel = enableCancel = true;
                    break;
                case AutoUpdateState.Error:
                    showCancel = enableCancel = true;
                    break;
                case AutoUpdateState.Downloading:
                    showDownload = true;
                    enableDownload = false;
                    showCancel = enableCancel = true;
                    break;
                case AutoUpdateState.Downloaded:
                    showInstall = enableInstall = true;
                    showCancel = enableCancel = true;
                    break;
                default:
                    showCancel = enableCancel = true;
                    break;

            }
            btnUpdateDialogDownload.Visibility = showDownload ? Visibility.Visible : Visibility.Collapsed;
            btnUpdateDialogDownload.IsEnabled = enableDownload;
            btnUpdateDialogInstall.Visibility = showInstall ? Visibility.Visible : Visibility.Collapsed;
            btnUpdateDialogInstall.IsEnabled = enableInstall;
            btnUpdateDialogCancel.Visibility = showCancel ? Visibility.Visible : Visibility.Collapsed;
            btnUpdateDialogCancel.IsEnabled = enableCancel;
        }

        #endregion
    }
}
