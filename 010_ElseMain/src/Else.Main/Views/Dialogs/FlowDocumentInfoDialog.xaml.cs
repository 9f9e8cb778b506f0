using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Controls;
using System.Windows.Input;

namespace Else.Main.Views.Dialogs
{
    /// <summary>
    /// Interaktionslogik für FlowDocumentInfoDialog.xaml
    /// </summary>
    public partial class FlowDocumentInfoDialog
    {
        /// <summary>
        /// Constant for the <see cref="CaptionTextProperty"/>.
        /// </summary>
        public static readonly DependencyProperty CaptionTextProperty =
            DependencyProperty.Register("CaptionText", typeof(string), typeof(FlowDocumentInfoDialog),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Constant for the <see cref="ButtonOkTextProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ButtonOkTextProperty =
            DependencyProperty.Register("ButtonOkText", typeof(string), typeof(FlowDocumentInfoDialog),
            new UIPropertyMetadata(Else.ResourceLib.Properties.Resources.const_Button_OK));

        /// <summary>
        /// Constant for the <see cref="ButtonCancelTextProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ButtonCancelTextProperty =
            DependencyProperty.Register("ButtonCancelText", typeof(string), typeof(FlowDocumentInfoDialog),
            new UIPropertyMetadata(Else.ResourceLib.Properties.Resources.const_Button_Cancel));

        /// <summary>
        /// Constant for the <see cref="ShowButtonCancelProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ShowButtonCancelProperty =
            DependencyProperty.Register("ShowButtonCancel", typeof(bool), typeof(FlowDocumentInfoDialog),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Constant for the <see cref="FlowDocumentContentProperty"/>.
        /// </summary>
        public static readonly DependencyProperty FlowDocumentContentProperty =
            DependencyProperty.Register("FlowDocumentContent", typeof(FlowDocument), typeof(FlowDocumentInfoDialog),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Constant for the <see cref="ResultProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register("Result", typeof(FlowDocumentInfoDialogResult), typeof(FlowDocumentInfoDialog),
            new UIPropertyMetadata(FlowDocumentInfoDialogResult.OK));

        /// <summary>
        /// Defines the RoutedEvent for the <see cref="ButtonOKClick"/>.
        /// </summary>
        private static readonly RoutedEvent ButtonOKClickEvent =
            EventManager.RegisterRoutedEvent("ButtonOKClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FlowDocumentInfoDialog));

        /// <summary>
        /// Defines the RoutedEvent for the <see cref="ButtonCancelClick"/>.
        /// </summary>
        private static readonly RoutedEvent ButtonCancelClickEvent =
            EventManager.RegisterRoutedEvent("ButtonCancelClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FlowDocumentInfoDialog));

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowDocumentInfoDialog"/> class.
        /// </summary>
        public FlowDocumentInfoDialog()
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
        /// Initializes a new instance of the <see cref="FlowDocumentInfoDialog"/> class.
        /// </summary>
        /// <param name="dataContext">Object with the data context of this dialog (must be set).</param>
        public FlowDocumentInfoDialog(object dataContext) : this()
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
        public string ButtonOkText
        {
            get { return (string)GetValue(ButtonOkTextProperty); }
            set { SetValue(ButtonOkTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text for the Cancel button.
        /// </summary>
        public string ButtonCancelText
        {
            get { return (string)GetValue(ButtonCancelTextProperty); }
            set { SetValue(ButtonCancelTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets, whether to show the Cancel button or not.
        /// </summary>
        public bool ShowButtonCancel
        {
            get { return (bool)GetValue(ShowButtonCancelProperty); }
            set { SetValue(ShowButtonCancelProperty, value); }
        }

        /// <summary>
        /// Gets or sets text to be displayed in this dialog.
        /// </summary>
        public FlowDocument FlowDocumentContent
        {
            get { return (FlowDocument)GetValue(FlowDocumentContentProperty); }
            set { SetValue(FlowDocumentContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Result from the user interaction.
        /// </summary>
        public FlowDocumentInfoDialogResult Result
        {
            get { return (FlowDocumentInfoDialogResult)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Show the <see cref="FlowDocumentInfoDialog"/>.
        /// </summary>
        /// <param name="dataContext">The data context object.</param>
        /// <param name="flowDocumentContent">XAML that represents the dialog's FlowDocument content.</param>
        /// <param name="captionText">Text to be displayed as dialog caption.</param>
        /// <param name="buttonOkText">The text of the OK button.</param>
        /// <param name="showButtonCancel">Set to <c>true</c> to show the Cancel button.</param>
        /// <param name="buttonCancelText">The text of the Cancel button.</param>
        /// <returns>The <see cref="Task"/> whose result is the <see cref="FlowDocumentInfoDialogResult"/>.</returns>
        public static async Task<FlowDocumentInfoDialogResult> ShowDialog(
                object dataContext,
                string flowDocumentContent = null,
                string captionText = null,
                string buttonOkText = null,
                bool showButtonCancel = false,
                string buttonCancelText = null)
        {
            // A null or empty string gives no document and skips parsing. Malformed XAML makes
            // XamlReader.Parse throw. Valid XAML whose root is not a FlowDocument becomes null
            // through the "as" cast, so the dialog then opens without content.
            var docu = (!string.IsNullOrEmpty(flowDocumentContent) ? System.Windows.Markup.XamlReader.Parse(flowDocumentContent) : null) as FlowDocument;
            // Because docu is typed as FlowDocument, this call resolves to the FlowDocument
            // overload, which does all validation and display.
            return await ShowDialog(dataContext, docu, captionText, buttonOkText, showButtonCancel, buttonCancelText);
        }

        /// <summary>
        /// Show the <see cref="FlowDocumentInfoDialog"/>.
        /// </summary>
        /// <param name="dataContext">The data context object.</param>
        /// <param name="flowDocumentContent">Optional dialog's FlowDocument content.</param>
        /// <param name="captionText">Text to be displayed as dialog caption.</param>
        /// <param name="buttonOkText">The text of the OK button.</param>
        /// <param name="showButtonCancel">Set to <c>true</c> to show the Cancel button.</param>
        /// <param name="buttonCancelText">The text of the Cancel button.</param>
        /// <returns>The <see cref="Task"/> whose result is the <see cref="FlowDocumentInfoDialogResult"/>.</returns>
        public static async Task<FlowDocumentInfoDialogResult> ShowDialog(
                object dataContext,
                FlowDocument flowDocumentContent = null,
                string captionText = null,
                string buttonOkText = null,
                bool showButtonCancel = false,
                string buttonCancelText = null)
        {
            // A null data context is rejected before any dialog is built, so nothing is shown.
            if (dataContext == null)
            {
                throw new ArgumentException("dataContext");
            }

            // Null arguments fall back to resource strings, so the dependency property defaults,
            // including the null caption, never reach the view. FlowDocumentContent may stay null.
            var dialog = new FlowDocumentInfoDialog(dataContext)
                          {
                              CaptionText = captionText ?? Else.ResourceLib.Properties.Resources.dlg_FlowDocumentInfoDialog_CaptionText,
                              ButtonOkText = buttonOkText ?? Else.ResourceLib.Properties.Resources.const_Button_OK,
                              ShowButtonCancel = showButtonCancel,
                              ButtonCancelText = buttonCancelText ?? Else.ResourceLib.Properties.Resources.const_Button_Cancel,
                              FlowDocumentContent = flowDocumentContent
                          };

            // The dialog appears without animation but animates while hiding.
            var metroDialogSettings = new MetroDialogSettings()
                                       {
                                           ColorScheme = MetroDialogColorScheme.Theme,
                                           AnimateHide = true,
                                           AnimateShow = false
                                       };

            // ShowMetroDialogAsync completes once the dialog is shown, not when it closes.
            // ConfigureAwait(true) keeps the continuation on the UI thread. That is required
            // because Result is a dependency property and can only be read on the dispatcher
            // thread.
            await ElseDialogManager.ShowMetroDialogAsync(dialog, metroDialogSettings).ConfigureAwait(true);
            // Only after the dialog has been unloaded (hidden by a button or by Escape) does the
            // returned task complete. Without this wait, Result would be read before the user has
            // answered.
            await dialog.WaitUntilUnloadedAsync().ConfigureAwait(true);
            // Result defaults to OK and is changed only by the Cancel handler. A dialog closed
            // without either button therefore reports OK.
            return dialog.Result;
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
            // Result is set before the routed event is raised and the dialog is hidden. Event
            // subscribers and the awaiting ShowDialog then both see the final value.
            this.Result = FlowDocumentInfoDialogResult.OK;
            this.RaiseEvent(new RoutedEventArgs(ButtonOKClickEvent));
            // The hide task is not awaited here. The caller observes completion through
            // WaitUntilUnloadedAsync in ShowDialog.
            ElseDialogManager.HideMetroDialogAsync(this);
        }

        /// <summary>
        /// Method is called, when the Cancel button is clicked.
        /// </summary>
        private void btnDialogCancel_Click(object sender, RoutedEventArgs e)
        {
            // Same order as the OK handler: set Result first, then notify, then hide.
            this.Result = FlowDocumentInfoDialogResult.Cancel;
            this.RaiseEvent(new RoutedEventArgs(ButtonCancelClickEvent));
            ElseDialogManager.HideMetroDialogAsync(this);
        }
        #endregion
        /// <summary>
        /// Method is called, when a key is pressed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape is routed through the button's own Click event. Result, the routed event and
            // hiding then follow exactly the path of a mouse click. Escape means Cancel when that
            // button is shown, otherwise OK.
            if (e.Key == Key.Escape)
            {
                if (ShowButtonCancel)
                    btnDialogCancel.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                else
                    btnDialogOK.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                // Marking the key handled keeps Escape from being treated as unhandled by further
                // handlers along the route.
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        #region FlowDocumentInfoDialogResult Enum

        /// <summary>
        /// OK is the first member and matches the Result property's default.
        /// </summary>
        public enum FlowDocumentInfoDialogResult
        {
            OK,
            Cancel
        }
        #endregion
    }
}
