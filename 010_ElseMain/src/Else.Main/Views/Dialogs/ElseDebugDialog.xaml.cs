/*
 * Shows a modal debug dialog inside a MahApps Metro window. ShowDialog builds the dialog around a
 * data context supplied by the caller and hands it to ElseDialogManager for display. It then waits
 * until the dialog unloads, so the caller resumes only after the dialog is gone. The cancel button
 * closes the dialog through the manager, and the Escape key goes through that same button.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Else.Main.Views.Dialogs
    {
    /// <summary>
    /// Interaktionslogik für ElseDebugDialog.xaml
    /// </summary>
    public partial class ElseDebugDialog : CustomDialog
        {
        #region Constructor

        public ElseDebugDialog()
            {
            InitializeComponent();
            }
        protected override void OnLoaded()
            {
            base.OnLoaded();
            }
        public ElseDebugDialog(object dataContext) : this()
            {
            DataContext = dataContext;
            }

        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Throws for a null data context before any dialog is created. The returned task completes
        /// only after the dialog has been hidden and unloaded, not when it first appears.
        /// </summary>
        public static async Task ShowDialog(object dataContext)
            {
            if (dataContext == null)
                throw new ArgumentException("dataContext");

            ElseDebugDialog dialog = new(dataContext);

            MetroDialogSettings settings = new();
            settings.ColorScheme = MetroDialogColorScheme.Theme;
            settings.AnimateHide = true;
            settings.AnimateShow = false;

            // Metro Dialog direkt anzeigen
            await ElseDialogManager.ShowMetroDialogAsync(dialog, settings);

            // Und darauf warten bis der Dialog fertig ist
            await dialog.WaitUntilUnloadedAsync();
            }

        #endregion Public Methods

        #region Event Handler
        private void btnDebugDialogCancel_Click(object sender, RoutedEventArgs e)
            {
            // Diese Instanz
            ElseDialogManager.HideMetroDialogAsync(this);
            }
        protected override void OnKeyDown(KeyEventArgs e)
            {
            // Escape raises the cancel button's Click event rather than hiding the dialog
            // directly, so every handler on that button also runs. Marking the key handled stops
            // outer elements from acting on it.
            if (e.Key == Key.Escape)
                {
                // "Abbrechen" klicken
                btnDebugDialogCancel.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                e.Handled = true;
                }

            base.OnKeyDown(e);
            }
        #endregion Event Handler
        }
    }
