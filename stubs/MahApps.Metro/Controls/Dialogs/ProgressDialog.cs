// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (DialogCoordinator.ShowProgressAsync in ElseDialogManager). Not the library's source.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>The dialog behind ShowProgressAsync: a message and a progress bar.</summary>
    internal sealed class ProgressDialog : BaseMetroDialog
    {
        private readonly ProgressBar progressBar;

        internal ProgressDialog(string title, string message)
        {
            Title = title;
            this.progressBar = new ProgressBar { Height = 6, Minimum = 0, Maximum = 1, Margin = new Thickness(0, 10, 0, 0) };
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(this.progressBar);
            Content = panel;
        }

        internal void SetIndeterminate()
        {
            this.progressBar.IsIndeterminate = true;
        }
    }
}
