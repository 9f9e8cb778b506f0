// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (ElseDialogManager, ShellViewModel, the ribbons: IsOpen, CloseAsync, SetIndeterminate, Closed). Not the library's source.
using System;
using System.Threading.Tasks;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>Handle of a progress dialog shown by <see cref="DialogCoordinator.ShowProgressAsync"/>.</summary>
    public class ProgressDialogController
    {
        private readonly ProgressDialog dialog;
        private readonly Func<Task> hide;

        internal ProgressDialogController(ProgressDialog dialog, Func<Task> hide)
        {
            this.dialog = dialog;
            this.hide = hide;
            IsOpen = true;
        }

        /// <summary>True until the dialog has been closed.</summary>
        public bool IsOpen { get; private set; }

        /// <summary>Raised after the dialog has been closed.</summary>
        public event EventHandler Closed;

        /// <summary>Lets the progress bar run without a value.</summary>
        public void SetIndeterminate()
        {
            this.dialog.Dispatcher.Invoke(() => this.dialog.SetIndeterminate());
        }

        /// <summary>Closes the dialog; does nothing if it is already closed.</summary>
        public async Task CloseAsync()
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            await this.hide();
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
