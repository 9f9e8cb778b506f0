// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (DialogManager.DialogOpened/DialogClosed in ElseDialogManager). Not the library's source.
using System;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>Tells when a dialog has been shown or removed (raised on the UI thread, sender: the host window).</summary>
    public static class DialogManager
    {
        public static event EventHandler<DialogStateChangedEventArgs> DialogOpened;

        public static event EventHandler<DialogStateChangedEventArgs> DialogClosed;

        internal static void RaiseDialogOpened(object sender)
        {
            DialogOpened?.Invoke(sender, new DialogStateChangedEventArgs());
        }

        internal static void RaiseDialogClosed(object sender)
        {
            DialogClosed?.Invoke(sender, new DialogStateChangedEventArgs());
        }
    }

    /// <summary>Arguments of <see cref="DialogManager.DialogOpened"/> and <see cref="DialogManager.DialogClosed"/>.</summary>
    public sealed class DialogStateChangedEventArgs : EventArgs
    {
        internal DialogStateChangedEventArgs()
        {
        }
    }
}
