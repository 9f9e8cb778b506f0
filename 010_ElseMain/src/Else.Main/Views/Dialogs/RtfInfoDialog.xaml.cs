using System;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Controls;
using System.Windows.Input;

namespace Else.Main.Views.Dialogs
{

    /// <summary>
    /// Interaktionslogik für RtfInfoDialog.xaml
    /// </summary>
    public partial class RtfInfoDialog
    {
        /// <summary>
        /// Constant for the <see cref="CaptionTextProperty"/>.
        /// </summary>
        public static readonly DependencyProperty CaptionTextProperty =
            DependencyProperty.Register("CaptionText", typeof(string), typeof(RtfInfoDialog),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Constant for the <see cref="ButtonTextProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register("ButtonText", typeof(string), typeof(RtfInfoDialog),
            new UIPropertyMetadata(Else.ResourceLib.Properties.Resources.const_Button_OK));

        /// <summary>
        /// Constant for the <see cref="RtfFilePathProperty"/>.
        /// </summary>
        public static readonly DependencyProperty RtfFilePathProperty =
            DependencyProperty.Register("RtfFilePath", typeof(string), typeof(RtfInfoDialog),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Defines the RoutedEvent for the <see cref="ButtonOKClick"/>.
        /// </summary>
        private static readonly RoutedEvent ButtonOKClickEvent =
            EventManager.RegisterRoutedEvent("ButtonOKClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RtfInfoDialog));

        /// <summary>
        /// Defines the RoutedEvent for the <see cref="ButtonCancelClick"/>.
        /// </summary>
        private static readonly RoutedEvent ButtonCancelClickEvent =
            EventManager.RegisterRoutedEvent("ButtonCancelClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RtfInfoDialog));

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfInfoDialog"/> class.
        /// </summary>
        public RtfInfoDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Method is called, when this dialog is loaded.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfInfoDialog"/> class.
        /// </summary>
        /// <param name="dataContext">Object with the data context of this dialog (must be set).</param>
        public RtfInfoDialog(object dataContext) : this()
        {
            // DataContext is set after InitializeComponent, so the bindings defined in XAML
            // resolve against this object.
            DataContext = dataContext;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the caption text for this dialog.
        /// </summary>
        public string CaptionText
        {
            get { return (string)GetValue(CaptionTextProperty); }
            set { SetValue(CaptionTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text for the OK button.
        /// </summary>
        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the RTF file to be displayed in this dialog.
        /// </summary>
        public string RtfFilePath
        {
            get { return (string)GetValue(RtfFilePathProperty); }
            set { SetValue(RtfFilePathProperty, value); }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Show the <see cref="RtfInfoDialog"/>.
        /// </summary>
        /// <param name="dataContext">The data context object.</param>
        /// <param name="rtfFilePath">Optional RTF file to be displayed in this dialog.</param>
        /// <param name="captionText">Text to be displayed as dialog caption.</param>
        /// <param name="buttonText">The text of the button.</param>
        public static async Task ShowDialog(
                object dataContext,
                string rtfFilePath = null,
                string captionText = null,
                string buttonText = null)
        {
            // A null data context is rejected before any dialog is built, so nothing is shown.
            if (dataContext == null)
            {
                throw new ArgumentException("dataContext");
            }

            // Null caption and button text fall back to resource strings. rtfFilePath is passed
            // through as given, including null, so the view decides what to show without a file.
            var dialog = new RtfInfoDialog(dataContext)
            {
                CaptionText = captionText ?? Else.ResourceLib.Properties.Resources.dlg_RtfInfoDialog_CaptionText,
                ButtonText = buttonText ?? Else.ResourceLib.Properties.Resources.const_Button_OK,
                RtfFilePath = rtfFilePath
            };

            // The dialog appears without animation but animates while hiding.
            var metroDialogSettings = new MetroDialogSettings()
                                       {
                                           ColorScheme = MetroDialogColorScheme.Theme,
                                           AnimateHide = true,
                                           AnimateShow = false
                                       };

            // ShowMetroDialogAsync completes once the dialog is shown. The second await on
            // unloading is what makes the returned task last until the user closes the dialog.
            // ConfigureAwait(true) keeps both continuations on the UI thread.
            await ElseDialogManager.ShowMetroDialogAsync(dialog, metroDialogSettings).ConfigureAwait(true);
            await dialog.WaitUntilUnloadedAsync().ConfigureAwait(true);
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the OK button is clicked.
        /// </summary>
        public event RoutedEventHandler ButtonOKClick
        {
            add { AddHandler(ButtonOKClickEvent, value); }
            remove { RemoveHandler(ButtonOKClickEvent, value); }
        }

        /// <summary>
        /// Occurs when the Cancel button is clicked.
        /// </summary>
        public event RoutedEventHandler ButtonCancelClick
        {
            add { AddHandler(ButtonCancelClickEvent, value); }
            remove { RemoveHandler(ButtonCancelClickEvent, value); }
        }

        #endregion

        #region Event handler

        /// <summary>
        /// Method is called, when the OK button is clicked.
        /// </summary>
        private void btnDialogOK_Click(object sender, RoutedEventArgs e)
        {
            // The routed event is raised before hiding starts, so handlers run while the dialog is
            // still shown.
            this.RaiseEvent(new RoutedEventArgs(ButtonOKClickEvent));
            ElseDialogManager.HideMetroDialogAsync(this);
        }
        #endregion
        /// <summary>
        /// Method is called, when a key is pressed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // With a single button, Escape always acts as OK. It is routed through the button's
            // Click event so that it takes the same path as a mouse click.
            if (e.Key == Key.Escape)
            {
                btnDialogOK.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                // Marking the key handled keeps Escape from being treated as unhandled by further
                // handlers along the route.
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
