/*
 * Shows an image editor in a dialog seeded with earlier image data, and returns the edited data or
 * null when canceled. ShowDialog sets the help file path and the caption, initializes the Editor
 * with the previous data, shows the dialog and waits for it to unload before reading the result.
 * OK and Cancel each set Canceled, raise their own bubbling routed event and hide the dialog.
 * Escape goes through the cancel button.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Else.Base.ImageSelectHandler;
using Else.ResourceLib.Properties;

namespace Else.Main.Views.Dialogs
{
    public partial class ImageDialog
    {
        // Create a custom routed event by first registering a RoutedEventID .
        // This event uses the bubbling routing strategy.
        static readonly RoutedEvent ButtonOKClickEvent = EventManager.RegisterRoutedEvent(
            "ButtonOKClick",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ImageDialog));

        static readonly RoutedEvent ButtonCancelClickEvent = EventManager.RegisterRoutedEvent(
            "ButtonCancelClick",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ImageDialog));

        #region Events
        // Provide CLR accessors for the event OK
        public event RoutedEventHandler ButtonOKClick
        {
            add { AddHandler(ButtonOKClickEvent, value); }
            remove { RemoveHandler(ButtonOKClickEvent, value); }
        }
        // Provide CLR accessors for the event Cancel
        public event RoutedEventHandler ButtonCancelClick
        {
            add { AddHandler(ButtonCancelClickEvent, value); }
            remove { RemoveHandler(ButtonCancelClickEvent, value); }
        }
        #endregion

        #region Caption

        /// <summary>
        /// No default value is given, so Caption is null until assigned; ShowDialog always assigns
        /// one.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(ImageDialog), new UIPropertyMetadata());

        #endregion

        #region Canceled

        /// <summary>
        /// Defaults to false, so if the dialog unloads without passing through the Cancel path,
        /// ShowDialog returns the editor's data.
        /// </summary>
        public static readonly DependencyProperty CanceledProperty =
            DependencyProperty.Register("Canceled", typeof(bool), typeof(ImageDialog), new UIPropertyMetadata(false));

        #endregion Canceled

        #region HelpFileImageEditor

        /// <summary>
        /// Relative path to the editor's help file. ShowDialog sets it on every dialog it creates.
        /// </summary>
        public static readonly DependencyProperty HelpFileImageEditorProperty =
            DependencyProperty.Register("HelpFileImageEditor", typeof(string), typeof(ImageDialog), new UIPropertyMetadata());

        #endregion HelpFileImageEditor

        #region Constructor

        /// <summary>
        /// Making the dialog its own DataContext lets bindings reach Caption and
        /// HelpFileImageEditor. The overload below replaces this with the caller's object.
        /// </summary>
        public ImageDialog()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
        }

        public ImageDialog(object dataContext)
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
                return (bool)GetValue(CanceledProperty);
            }
            set
            {
                SetValue(CanceledProperty, value);
            }
        }

        public string HelpFileImageEditor
        {
            get
            {
                return (string)GetValue(HelpFileImageEditorProperty);
            }
            set
            {
                SetValue(HelpFileImageEditorProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Uses the parameterless constructor, so the dialog stays its own data context.
        /// Editor.Init runs before the dialog is shown, and a null caption falls back to the
        /// default resource text.
        /// </summary>
        public static async Task<ImageData> ShowDialog(ImageData previousData,string captionText = null)
        {
            var customDialog = new ImageDialog();
            customDialog.HelpFileImageEditor = @"HelpFiles\Common\ImageEditor.rtf";
            customDialog.Editor.Init(previousData);
            customDialog.Caption = captionText ?? Else.ResourceLib.Properties.Resources.dlg_ImageDialog_CaptionText;
            MahApps.Metro.Controls.Dialogs.MetroDialogSettings settings = new MahApps.Metro.Controls.Dialogs.MetroDialogSettings();
            settings.ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Theme;

            settings.AnimateHide = true;
            settings.AnimateShow = false;
            await ElseDialogManager.ShowMetroDialogAsync(customDialog, settings);
            await customDialog.WaitUntilUnloadedAsync();

            // Editor.GetImageData is called only when the dialog was not canceled, and only after
            // it has unloaded.
            return customDialog.Canceled ? null : customDialog.Editor.GetImageData();
        }

        #region DialogButton Handling

        /// <summary>
        ///   OK Button 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"> </param>
        private void btnImageDialogOK_Click(object sender, RoutedEventArgs e)
        {
            // Canceled is cleared before the event is raised, so handlers and ShowDialog both read
            // the OK result.
            this.Canceled = false;
            RaiseEvent(new RoutedEventArgs(ButtonOKClickEvent));
            ElseDialogManager.HideMetroDialogAsync(this);
        }

        /// <summary>
        ///  Cancel Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"> </param>
        private void btnImageDialogCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting Canceled first means ShowDialog returns null once hiding unloads the dialog.
            this.Canceled = true;
            RaiseEvent(new RoutedEventArgs(ButtonCancelClickEvent));
            ElseDialogManager.HideMetroDialogAsync(this);
        }

        #endregion DialogButton Handling

        #region Key handling

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Raising Click on the cancel button runs btnImageDialogCancel_Click, so Escape
                // behaves exactly like pressing Cancel.
                btnImageDialogCancel.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }



        #endregion
    }
}
