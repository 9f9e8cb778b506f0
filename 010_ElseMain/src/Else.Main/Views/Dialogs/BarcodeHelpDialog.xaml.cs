/*
 * Shows a modal help dialog through ElseDialogManager with a caller-supplied data context, and
 * completes only after the dialog is gone. ShowDialog builds the dialog, shows it, then waits for
 * it to unload, so a caller awaiting it resumes only after the OK button has hidden it. The OK
 * handler raises a bubbling ButtonOKClick event before hiding the dialog, so parent elements can
 * react to the click.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;


namespace Else.Main.Views.Dialogs
{
    public partial class BarcodeHelpDialog
    {
        // Create a custom routed event by first registering a RoutedEventID 
        // This event uses the bubbling routing strategy
        static readonly RoutedEvent ButtonOKClickEvent = EventManager.RegisterRoutedEvent(
            "ButtonOKClick",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(BarcodeHelpDialog));

        static readonly RoutedEvent ButtonCancelClickEvent = EventManager.RegisterRoutedEvent(
            "ButtonCancelClick",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(BarcodeHelpDialog));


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

        #region Constructor

        public BarcodeHelpDialog()
        {
            this.InitializeComponent();
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
        }

        /// <summary>
        /// Runs the parameterless constructor first, so InitializeComponent has built the visual
        /// tree before DataContext is assigned.
        /// </summary>
        public BarcodeHelpDialog(object dataContext)
            : this()
        {
            this.DataContext = dataContext;
        }

        #endregion

        /// <summary>
        /// A null data context is rejected before any dialog is built. The show call returns once
        /// the dialog is on screen, and the second await keeps the task pending until the dialog
        /// unloads.
        /// </summary>
        public static async Task ShowDialog(object dataContext)
        {
            // Check arguments for NULL
            if (dataContext == null)
            {
                throw new ArgumentException("dataContext");
            }

            var customDialog = new BarcodeHelpDialog(dataContext);
            MetroDialogSettings settings = new MetroDialogSettings();
            settings.ColorScheme = MetroDialogColorScheme.Theme;
            settings.AnimateHide = true;
            // With AnimateShow off the dialog appears at once, while hiding is still animated.
            settings.AnimateShow = false;
            await ElseDialogManager.ShowMetroDialogAsync(customDialog, settings);
            await customDialog.WaitUntilUnloadedAsync();
        }

        #region DialogButton Handling

        /// <summary>
        ///  OK Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"> </param>
        private void btnDialogOK_Click(object sender, RoutedEventArgs e)
        {
            // RaiseEvent runs the handlers synchronously, so listeners see the click while the
            // dialog is still displayed. The hide call then closes it, which ends the wait in
            // ShowDialog.
            RaiseEvent(new RoutedEventArgs(ButtonOKClickEvent));
            ElseDialogManager.HideMetroDialogAsync(this);
        }

        #endregion DialogButton Handling
    }
}
