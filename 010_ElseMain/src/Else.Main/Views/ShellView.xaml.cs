/*
 * Code-behind of the main window, which connects the ribbons, the navigator tree, the command
 * bindings and the flyouts to the ShellViewModel found in DataContext. Commands and tree selection
 * go straight to the view model. The validation and help flyouts exclude each other: opening one
 * closes the other. On closing, the window asks the view model about unsaved data; if the answer
 * comes asynchronously, the first close is cancelled and the window closes again once the user
 * confirms. After closing, the window is handed to WpfUtils.SaveWindow.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Else.Base.Validation;
using Else.Controls;
using Else.Main.ViewModels;
using Else.Main.Views.FlyOut;
using Else.Model.SessionData;
using Else.ViewModel.Navigator;
using Else.WpfBase.Utils;

namespace Else.Main.Views
{
    /// <summary>
    /// The main window: the ribbon of the role, the navigator, the active page and the validation and help flyouts.
    /// </summary>
    public partial class ShellView : ElseMetroWindow
    {
        /// <summary>
        /// Set once an asynchronous unsaved-data check has confirmed the close, so the repeated
        /// Close() skips the check and is not cancelled again.
        /// </summary>
        private bool closeConfirmed;

        public ShellView()
        {
            InitializeComponent();
            DataContextChanged += ShellView_DataContextChanged;
        }

        private ShellViewModel ShellViewModel
        {
            // This is null while DataContext holds no ShellViewModel, which is why the handlers
            // below use null checks.
            get { return DataContext as ShellViewModel; }
        }

        public bool IsValidationShown
        {
            get { return validationFlyOut.IsOpen; }
        }

        public void UpdateValidationResult()
        {
            validationFlyOut.UpdateValidation();
        }

        public void ShowValidation()
        {
            // Help and validation share the flyout area, so the help flyout is closed first.
            helpFlyOut.CloseHelp();
            validationFlyOut.ShowValidation();
        }

        public void ShowHelp(bool showHelp)
        {
            if (showHelp)
            {
                validationFlyOut.CloseValidation();
                helpFlyOut.ShowHelp(HelpFlyOut.TargetTab.Usage);
            }
            else
            {
                helpFlyOut.CloseHelp();
            }
        }

        /// <summary>Asks about unsaved changes before the window closes.</summary>
        protected override async void OnClosing(CancelEventArgs e)
        {
            // No check runs when the close is already confirmed or no view model is set. In that
            // case the task stays null and the window closes at once.
            Task<bool> unsavedDataChecked = closeConfirmed || ShellViewModel == null ? null : ShellViewModel.CheckUnsavedData();
            // A check that has already finished with true lets this close go on without awaiting
            // anything.
            if (unsavedDataChecked == null || (unsavedDataChecked.IsCompleted && unsavedDataChecked.Result))
            {
                base.OnClosing(e);
                return;
            }

            // Cancel must be set before the await, because OnClosing returns to the window at its
            // first await and the window reads e.Cancel then. If the answer turns out true,
            // Close() runs again with closeConfirmed set, and that second pass goes through
            // without a check.
            e.Cancel = true;
            if (await unsavedDataChecked)
            {
                closeConfirmed = true;
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            WpfUtils.SaveWindow(this, SessionData.HasUserRoleSiBe);
            base.OnClosed(e);
        }

        private void ShellView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ShellViewModel viewModel)
            {
                // Both events carry a CloseAppMenu flag that decides whether the app menus are
                // closed after a document is opened or saved.
                viewModel.DocumentOpened += (s, args) => CloseAppMenu(args.CloseAppMenu);
                viewModel.DocumentSaved += (s, args) => CloseAppMenu(args.CloseAppMenu);
            }
        }

        private void CloseAppMenu(bool closeAppMenu)
        {
            if (closeAppMenu)
            {
                // Both ribbons are closed, whichever of them is the one showing its app menu.
                ribbonBP.CloseAppMenu();
                ribbonSiBe.CloseAppMenu();
            }
        }

        private void tvNavigator_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selected tree item that is not an INavigatorItem reaches the view model as null.
            ShellViewModel?.SelectionChanged(e.NewValue as INavigatorItem);
        }

        private void Terminate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ShellViewModel?.Terminate();
        }

        private void Check_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ShellViewModel?.Check();
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ShellViewModel?.ShowHelp();
        }

        private void StatesP13_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            helpFlyOut.ShowHelp(HelpFlyOut.TargetTab.StatesP13);
        }

        /// <summary>Selects the navigator item of a validation result (a failure or a result node).</summary>
        private async void ValidationJumpToSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is either a ValidationFailure, whose category descriptor holds the
            // user data, or a ValidatorResultNode that carries the user data itself. Any other
            // parameter, or user data that is not an INavigatorItem, selects nothing.
            object userData = (e.Parameter as ValidationFailure)?.CategoryDescriptor?.UserData ?? (e.Parameter as ValidatorResultNode)?.UserData;
            if (userData is INavigatorItem item && ShellViewModel != null)
            {
                await ShellViewModel.SelectItemAsync(item);
            }
        }
    }
}
