/*
 * Flyout that shows counts from the shell's validation result. UpdateValidation copies error,
 * confirmable-warning and non-confirmable-warning counts from the ShellViewModel data context into
 * three dependency properties. ShowValidation and CloseValidation open and close it through
 * IsOpen. On Loaded, the flyout's own command and input bindings are copied to the hosting window,
 * so they also apply when focus is elsewhere in that window.
 */
using Else.Base.Validation;
using Else.Controls.Utils;
using Else.Main.ViewModels;
using MahApps.Metro.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Else.Main.Views.FlyOut
    {
    /// <summary>
    /// Interaction logic for ValidationFlyOut.xaml
    /// </summary>
    public partial class ValidationFlyOut : Flyout
        {
        #region Public Dependency Properties

        /// <summary>
        /// All three counts default to 0, so bindings have a value before UpdateValidation first
        /// runs. The info count holds NotConfirmableWarningsCount.
        /// </summary>
        public static readonly DependencyProperty CountErrorsProperty =
            DependencyProperty.Register("CountErrors", typeof(int), typeof(ValidationFlyOut), new UIPropertyMetadata(0));

        public static readonly DependencyProperty CountWarningsProperty =
            DependencyProperty.Register("CountWarnings", typeof(int), typeof(ValidationFlyOut), new UIPropertyMetadata(0));

        public static readonly DependencyProperty CountInfosProperty =
            DependencyProperty.Register("CountInfos", typeof(int), typeof(ValidationFlyOut), new UIPropertyMetadata(0));

        #endregion Public Dependency Properties

        #region Constructor

        public ValidationFlyOut()
            {
            InitializeComponent();

            IsOpenChanged += ValidationFlyOut_IsOpenChanged;

            // Runs on each Loaded event. Window.GetWindow returns null when the flyout has no
            // hosting window, and then nothing is copied.
            Loaded += (_, __) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                    {
                    if (CommandBindings.Count > 0)
                        window.CommandBindings.AddRange(CommandBindings);
                    if (InputBindings.Count > 0)
                        window.InputBindings.AddRange(InputBindings);
                    }
            };
            }

        #endregion Constructor
        #region Internal Properties

        /// <summary>
        /// Null when the data context is not a ShellViewModel; UpdateValidation checks for this.
        /// </summary>
        private ShellViewModel ShellViewModel
            {
            get { return DataContext as ShellViewModel; }
            }
        #endregion Internal Properties
        #region Public Properties

        public int CountErrors
            {
            get { return (int)GetValue(CountErrorsProperty); }
            set { SetValue(CountErrorsProperty, value); }
            }
        public int CountWarnings
            {
            get { return (int)GetValue(CountWarningsProperty); }
            set { SetValue(CountWarningsProperty, value); }
            }
        public int CountInfos
            {
            get { return (int)GetValue(CountInfosProperty); }
            set { SetValue(CountInfosProperty, value); }
            }
        #endregion Public Properties

        #region Public Methods
        public void ShowValidation()
            {
            IsOpen = true;
            }
        /// <summary>
        /// Does nothing without a ShellViewModel. A null ShellValidationResult resets all three
        /// counts to 0, so for example 3 errors shown earlier become 0.
        /// </summary>
        public void UpdateValidation()
            {
            if (ShellViewModel != null)
                {
                CountErrors = ShellViewModel.ShellValidationResult?.Results.ErrorsCount ?? 0;
                CountWarnings = ShellViewModel.ShellValidationResult?.Results.ConfirmableWarningsCount ?? 0;
                CountInfos = ShellViewModel.ShellValidationResult?.Results.NotConfirmableWarningsCount ?? 0;
                }
            }
        public void CloseValidation()
            {
            if (IsOpen)
                IsOpen = false;
            }

        #endregion Public Methods

        #region Event Handlers

        private void ValidationFlyOut_IsOpenChanged(object sender, RoutedEventArgs e)
            {
            }
        /// <summary>
        /// Toggles the enabled ToggleButton that raised the command, then asks the view model to
        /// run its check again. UpdateCheck is called even when the source is not a ToggleButton.
        /// </summary>
        private void ConfirmValidationWarning_Executed(object sender, ExecutedRoutedEventArgs e)
            {
            ToggleButton btn = e.OriginalSource as ToggleButton;
            if (btn != null && btn.IsEnabled)
                {
                // den Status des ToggleButton ändern
                btn.IsChecked = !btn.IsChecked;
                e.Handled = true;
                }

            ShellViewModel.UpdateCheck();
            }

        /// <summary>
        /// Only the selected item's key is read. It stays null when nothing is selected or the item
        /// does not implement IValidationKeyProvider.
        /// </summary>
        private void GetTreeViewState(TreeView tv, ref string selectedKey, HashSet<string> expandedKeys)
            {
            selectedKey = null;
            if (tv.SelectedItem != null && tv.SelectedItem is IValidationKeyProvider)
                selectedKey = ((IValidationKeyProvider)tv.SelectedItem).ValidationKey;
            }

        private void GetTreeViewExpandeds(ItemCollection col, HashSet<string> expandedKeys)
            {
            }
        private void tvErrorsAndWarnings_KeyDown(object sender, KeyEventArgs e)
            {
            }
        #endregion Event Handlers
        }
    }
