/*
 * Shows a password prompt inside a MahApps Metro dialog and returns the typed password
 * asynchronously. ShowDialog sets the dependency properties, shows the dialog, runs a first check
 * and then awaits unloading. The OK and Cancel handlers set Canceled before hiding the dialog, and
 * ShowDialog turns that flag into null or the password. When ShowPasswordConfirmation is on,
 * CheckPasswords compares both fields and sets PasswordsAllowOkButton and the mismatch message.
 * OnPropertyChanged clears a shown message as soon as the user types again, except while
 * ResetPasswords is emptying both fields under the isResettingPasswords flag.
 */
using Else.Base.Utils;
using Else.ResourceLib.Properties;
using Else.WpfBase.Utils;
using Else.Help;
using Else.Main.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Else.Main.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for FilePasswordDialog.xaml
    /// </summary>
    public partial class FilePasswordDialog : CustomDialog
    {
        #region Constructor & Destructor

        public FilePasswordDialog() : base()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The focus calls are deferred with ApplicationIdle priority rather than run directly in
        /// OnLoaded. Focus sets logical focus and Keyboard.Focus moves keyboard input to the
        /// password box.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();

            // Focus!
            WpfUtils.InvokeDelayed(() =>
            {
                pbxPassword.Focus();
                Keyboard.Focus(pbxPassword);
            }, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent has built the named
        /// controls, such as pbxPassword, before DataContext is assigned.
        /// </summary>
        public FilePasswordDialog(Object dataContext) : this()
        {
            base.DataContext = dataContext;
        }

        #endregion



        #region Properties
        /// <summary>
        /// Caption and CaptionConfirmation are the labels for the two fields. ShowDialog fills them
        /// from resources when no text is passed.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
          DependencyProperty.Register(
                "Caption",
                typeof(String),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(null));
        public String Caption { get { return (String)GetValue(CaptionProperty); } set { SetValue(CaptionProperty, value); } }

        public static readonly DependencyProperty CaptionConfirmationProperty =
          DependencyProperty.Register(
                "CaptionConfirmation",
                typeof(String),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(null));
        public String CaptionConfirmation { get { return (String)GetValue(CaptionConfirmationProperty); } set { SetValue(CaptionConfirmationProperty, value); } }

        /// <summary>
        /// The registered default is true, but ShowDialog always assigns this property, and its own
        /// parameter defaults to false.
        /// </summary>
        public static readonly DependencyProperty ShowPasswordHelpProperty =
          DependencyProperty.Register(
                "ShowPasswordHelp",
                typeof(Boolean),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(true));
        public Boolean ShowPasswordHelp { get { return (Boolean)GetValue(ShowPasswordHelpProperty); } set { SetValue(ShowPasswordHelpProperty, value); } }

        /// <summary>
        /// The registered default is true, but ShowDialog always assigns it from
        /// showPasswordConfirmation, which defaults to false. It decides whether CheckPasswords
        /// compares anything and whether the first box blocks clipboard commands.
        /// </summary>
        public static readonly DependencyProperty ShowPasswordConfirmationProperty =
          DependencyProperty.Register(
                "ShowPasswordConfirmation",
                typeof(Boolean),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(true));
        public Boolean ShowPasswordConfirmation { get { return (Boolean)GetValue(ShowPasswordConfirmationProperty); } set { SetValue(ShowPasswordConfirmationProperty, value); } }

        public static readonly DependencyProperty PasswordProperty =
          DependencyProperty.Register(
                "Password",
                typeof(String),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(null));
        public String Password { get { return (String)GetValue(PasswordProperty); } set { SetValue(PasswordProperty, value); } }

        public static readonly DependencyProperty PasswordConfirmationProperty =
          DependencyProperty.Register(
                "PasswordConfirmation",
                typeof(String),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(null));
        public String PasswordConfirmation { get { return (String)GetValue(PasswordConfirmationProperty); } set { SetValue(PasswordConfirmationProperty, value); } }

        /// <summary>
        /// Defaults to true. CheckPasswords also sets it to true on every path after the reset
        /// check, so the shown code never turns it off.
        /// </summary>
        public static readonly DependencyProperty PasswordsAllowOkButtonProperty =
          DependencyProperty.Register(
                "PasswordsAllowOkButton",
                typeof(Boolean),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(true));
        public Boolean PasswordsAllowOkButton { get { return (Boolean)GetValue(PasswordsAllowOkButtonProperty); } set { SetValue(PasswordsAllowOkButtonProperty, value); } }

        public static readonly DependencyProperty PasswordsMismatchErrorTextProperty =
          DependencyProperty.Register(
                "PasswordsMismatchErrorText",
                typeof(String),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(null));
        public String PasswordsMismatchErrorText { get { return (String)GetValue(PasswordsMismatchErrorTextProperty); } set { SetValue(PasswordsMismatchErrorTextProperty, value); } }

        /// <summary>
        /// CheckPasswords sets this on failure, and OnPropertyChanged clears it once the user types
        /// again. PasswordsMismatchErrorText holds the matching message.
        /// </summary>
        public static readonly DependencyProperty ShowPasswordsMismatchErrorTextProperty =
          DependencyProperty.Register(
                "ShowPasswordsMismatchErrorText",
                typeof(Boolean),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(false));
        public Boolean ShowPasswordsMismatchErrorText { get { return (Boolean)GetValue(ShowPasswordsMismatchErrorTextProperty); } set { SetValue(ShowPasswordsMismatchErrorTextProperty, value); } }

        /// <summary>
        /// ShowDialog reads this after unloading, and true makes it return null. It defaults to
        /// false, so a dialog closed without going through either button handler returns the
        /// password.
        /// </summary>
        public static readonly DependencyProperty CanceledProperty =
          DependencyProperty.Register(
                "Canceled",
                typeof(Boolean),
                typeof(FilePasswordDialog),
                new UIPropertyMetadata(false));
        public Boolean Canceled { get { return (Boolean)GetValue(CanceledProperty); } set { SetValue(CanceledProperty, value); } }
        #endregion



        #region Static Methods

        /// <summary>
        /// Returns null when canceled, otherwise Password, with null turned into an empty string.
        /// oldPassword and oldPasswordConfirmation prefill the fields. For example, with
        /// showPasswordConfirmation true, typing "abc" twice and clicking OK returns "abc";
        /// pressing Escape returns null.
        /// </summary>
        public static async Task<String> ShowDialog(Object dataContext, String captionText = null, String oldPassword = null, Boolean showPasswordHelp = false,
            Boolean showPasswordConfirmation = false, String captionConfirmationText = null, String oldPasswordConfirmation = null)
        {
            // A null dataContext throws ArgumentException before any dialog is built.
            if (dataContext == null)
                throw new ArgumentException("dataContext");


            FilePasswordDialog dialog = new FilePasswordDialog(dataContext);

            dialog.ShowPasswordConfirmation = showPasswordConfirmation;

            // Null caption texts fall back to the resource strings.
            dialog.Caption = captionText ?? Else.ResourceLib.Properties.Resources.dlg_FilePasswordDialog_CaptionText;
            dialog.Password = oldPassword;
            dialog.CaptionConfirmation = captionConfirmationText ?? Else.ResourceLib.Properties.Resources.dlg_FilePasswordDialog_CaptionConfirmationText;
            dialog.PasswordConfirmation = oldPasswordConfirmation;

            dialog.ShowPasswordHelp = showPasswordHelp;



            // Apply settings
            MetroDialogSettings settings = new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Theme,
                AnimateHide = true,
                AnimateShow = false
            };

            // The CheckPasswords call after showing uses its defaults: a blank confirmation is
            // ignored and errors are shown. Prefilled passwords that differ therefore display the
            // mismatch message at once, while an empty confirmation shows nothing.
            await ElseDialogManager.ShowMetroDialogAsync(dialog, settings);

            // Check if the passwords match
            dialog.CheckPasswords();



            // Async wait until the dialog is closed
            await dialog.WaitUntilUnloadedAsync();

            // Check if the dialog was canceled by the user
            if (dialog.Canceled)
                return null;

            // Return the user's password
            return dialog.Password ?? String.Empty;
        }
        #endregion



        #region Events

        /// <summary>
        /// Bubbling routed event, raised by the OK handler only after validation passes and
        /// Canceled is set to false.
        /// </summary>
        public event RoutedEventHandler ButtonOKClick
        {
            add { AddHandler(ButtonOKClickEvent, value); }
            remove { RemoveHandler(ButtonOKClickEvent, value); }
        }
        private static readonly RoutedEvent ButtonOKClickEvent =
          EventManager.RegisterRoutedEvent("ButtonOKClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FilePasswordDialog));




        /// <summary>
        /// Bubbling routed event, raised by the Cancel handler after Canceled is set to true.
        /// </summary>
        public event RoutedEventHandler ButtonCancelClick
        {
            add { AddHandler(ButtonCancelClickEvent, value); }
            remove { RemoveHandler(ButtonCancelClickEvent, value); }
        }
        private static readonly RoutedEvent ButtonCancelClickEvent =
          EventManager.RegisterRoutedEvent("ButtonCancelClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FilePasswordDialog));


        #endregion



        #region Event Handlers
        /// <summary>
        /// OK validates with blank confirmation not ignored, so "abc" with an empty confirmation
        /// fails here even though it passed the first check. On failure both fields are cleared,
        /// focus returns to the first box and the dialog stays open.
        /// </summary>
        private void btnPasswordDialogOK_Click(Object sender, RoutedEventArgs e)
        {
            if (!CheckPasswords(false, true))
            {
                ResetPasswords();
                pbxPassword.Focus();
                Keyboard.Focus(pbxPassword);
                return;
            }

            // Canceled must be set before hiding, because ShowDialog reads it once the dialog is
            // unloaded.
            Canceled = false;
            RaiseEvent(new RoutedEventArgs(ButtonOKClickEvent));

            // Hide the dialog
            ElseDialogManager.HideMetroDialogAsync(this);
        }
        /// <summary>
        /// Cancel runs no validation and makes ShowDialog return null.
        /// </summary>
        private void btnPasswordDialogCancel_Click(Object sender, RoutedEventArgs e)
        {
            Canceled = true;
            RaiseEvent(new RoutedEventArgs(ButtonCancelClickEvent));

            // Hide the dialog
            ElseDialogManager.HideMetroDialogAsync(this);
        }

        /// <summary>
        /// Copy, cut and paste are blocked in the first box only while a confirmation box is shown,
        /// so its text cannot reach the confirmation box through the clipboard. Handled stops the
        /// query from routing further.
        /// </summary>
        private void pbxPassword_CanExecuteCommand(Object sender, CanExecuteRoutedEventArgs e)
        {
            if (ShowPasswordConfirmation)
            {
                if ((e.Command == ApplicationCommands.Copy) ||
                     (e.Command == ApplicationCommands.Cut) ||
                     (e.Command == ApplicationCommands.Paste))
                {
                    e.CanExecute = false;
                    e.Handled = true;
                    return;
                }
            }
        }
        /// <summary>
        /// The confirmation box blocks the same three commands whatever the settings.
        /// </summary>
        private void pbxPassword2_CanExecuteCommand(Object sender, CanExecuteRoutedEventArgs e)
        {
            if ((e.Command == ApplicationCommands.Copy) ||
                 (e.Command == ApplicationCommands.Cut) ||
                 (e.Command == ApplicationCommands.Paste))
            {
                e.CanExecute = false;
                e.Handled = true;
                return;
            }
        }

        private void CheckPasswordsOnLostFocus(Object sender, RoutedEventArgs e)
        {
        }
        #endregion



        #region Methods
        /// <summary>
        /// Escape raises Click on the Cancel button, so it follows the same path as a mouse click
        /// on Cancel. The key event is then marked handled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Handle Command Shortcuts
            if (e.Key == Key.Escape)
            {
                btnPasswordDialogCancel.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }



            base.OnKeyDown(e);
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);


            // e.Property is checked for null before its name is read.
            if (e.Property != null)
            {
                // Check if the password fields have changed
                if (e.Property.Name == CSUtils.PN(() => Password) ||
                     e.Property.Name == CSUtils.PN(() => PasswordConfirmation))
                {
                    // Reset the 'ShowPasswordsMismatchErrorText' property, since the
                    // user typed in a new password now.
                    if (ShowPasswordsMismatchErrorText)
                    {
                        // The flag matters because ResetPasswords clears Password first. At that
                        // moment PasswordConfirmation still holds the old text, so IsNotEmpty
                        // would be true. Without the flag, the error just shown by the failed OK
                        // click would vanish.
                        if (!isResettingPasswords)
                        {
                            // Only a non-empty field clears the message, so emptying both fields
                            // leaves it visible.
                            if ((Password.IsNotEmpty()) || (PasswordConfirmation.IsNotEmpty()))
                            {
                                ShowPasswordsMismatchErrorText = false;
                                PasswordsMismatchErrorText = String.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the two passwords are equal.
        /// </summary>
        private Boolean CheckPasswords(Boolean ignoreBlankConfirmation = true, Boolean showErrorMessage = true)
        {
            // Check if this dialog is currently resetting the passwords
            if (isResettingPasswords)
                return ShowPasswordsMismatchErrorText;


            // Only check passwords, if there is a confirmation box for the password
            if (!ShowPasswordConfirmation)
            {
                // Allow to accept any password
                PasswordsAllowOkButton = true;

                // Don't show any error
                ShowPasswordsMismatchErrorText = false;

                // Password typed in is okay
                return true;
            }


            // Example with ignoreBlankConfirmation true: "abc" and "" passes, but with false, as
            // on the OK click, it fails with the mismatch text. "" and "xyz" fails with the
            // missing-password text instead, since that text replaces the mismatch text whenever
            // Password is null or empty.
            Boolean PW_PasswordMissing = String.IsNullOrEmpty(Password);
            Boolean PW_PasswordConfirmationMissing = String.IsNullOrEmpty(PasswordConfirmation);
            // Plain string equality: null and "" differ, so a null Password with a "" confirmation
            // does not match.
            Boolean PW_PasswordMatch = (Password == PasswordConfirmation);



            // Allow to accept any password
            PasswordsAllowOkButton = true;

            // Check if passwords match
            if ((ignoreBlankConfirmation && PW_PasswordConfirmationMissing) || (PW_PasswordMatch))
            {
                ShowPasswordsMismatchErrorText = false;

                // True, if everything is fine
                return true;
            }


            String error = Else.ResourceLib.Properties.Resources.error_PasswordMismatch;
            if (PW_PasswordMissing)
                error = Else.ResourceLib.Properties.Resources.error_PasswordMissing;



            // Show the error message
            if (showErrorMessage)
            {
                // With showErrorMessage false the failure is silent: the message and flag are
                // cleared, but the result is still false.
                PasswordsMismatchErrorText = error;
                ShowPasswordsMismatchErrorText = true;
            }
            else
            {
                PasswordsMismatchErrorText = String.Empty;
                ShowPasswordsMismatchErrorText = false;
            }

            // Not allowed to save
            return false;
        }

        /// <summary>
        /// True only while ResetPasswords runs. CheckPasswords and OnPropertyChanged read it to
        /// skip their usual work while the fields are emptied.
        /// </summary>
        private Boolean isResettingPasswords = false;
        private void ResetPasswords()
        {
            // finally clears the flag even if a setter throws, so later edits still clear the
            // error message.
            try
            {
                this.isResettingPasswords = true;
                this.Password = String.Empty;
                this.PasswordConfirmation = String.Empty;
            }
            finally
            {
                this.isResettingPasswords = false;
            }
        }
        #endregion
    }
}
