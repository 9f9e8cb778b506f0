// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (DialogCoordinator.ShowMessageAsync in ElseDialogManager). Not the library's source.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>The dialog behind ShowMessageAsync: a message and one to three buttons.</summary>
    internal sealed class MessageDialog : BaseMetroDialog
    {
        private readonly TaskCompletionSource<MessageDialogResult> result = new TaskCompletionSource<MessageDialogResult>();
        private Button focusButton;

        internal MessageDialog(string title, string message, MessageDialogStyle style, MetroDialogSettings settings)
        {
            Title = title;

            var buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 15, 0, 0)
            };
            AddButton(buttons, settings.AffirmativeButtonText, MessageDialogResult.Affirmative, settings);
            if (style != MessageDialogStyle.Affirmative)
            {
                AddButton(buttons, settings.NegativeButtonText, MessageDialogResult.Negative, settings);
            }
            if (style == MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary)
            {
                AddButton(buttons, settings.FirstAuxiliaryButtonText, MessageDialogResult.FirstAuxiliary, settings);
            }

            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(buttons);
            Content = panel;
        }

        /// <summary>Completes with the button that was pressed.</summary>
        internal Task<MessageDialogResult> Result
        {
            get { return this.result.Task; }
        }

        private void AddButton(Panel panel, string text, MessageDialogResult value, MetroDialogSettings settings)
        {
            var button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(5, 0, 0, 0) };
            // Only a button click completes the result in this stub; the MahApps MessageDialog
            // also completes it when Escape is pressed.
            button.Click += (sender, e) => this.result.TrySetResult(value);
            if (settings.DefaultButtonFocus == value || this.focusButton == null)
            {
                this.focusButton = button;
            }
            button.IsDefault = settings.DefaultButtonFocus == value;
            panel.Children.Add(button);
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            if (this.focusButton != null)
            {
                this.focusButton.Focus();
            }
        }
    }
}
