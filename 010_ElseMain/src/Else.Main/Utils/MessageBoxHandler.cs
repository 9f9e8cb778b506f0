/*
 * Shows the program's messages and questions as blocking Windows message boxes and returns
 * already-completed tasks, so callers can await them just like the shell's dialogs. Every public
 * method passes a button set and an icon to Show. Show raises IsDialogShownChanged with true
 * before the box opens and with false after it closes, even when formatting or showing throws.
 * IsDialogShown is true only while MessageBox.Show blocks.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Else.Base.MessageBoxHandler;

namespace Else.Main.Utils
{
    /// <summary>
    /// Message boxes of Windows, for when the shell's dialogs cannot be used (App's handler of unhandled exceptions).
    /// </summary>
    public class MessageBoxHandler : IMessageBoxHandler
    {
        public bool IsDialogShown { get; private set; }

        public event Action<bool> IsDialogShownChanged;

        public Task ShowMessage(string caption, string format, params object[] values)
        {
            return Show(caption, format, values, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public Task ShowError(string caption, string format, params object[] values)
        {
            return Show(caption, format, values, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public Task<MBResult> AskYesNo(string caption, string format, params object[] values)
        {
            return Show(caption, format, values, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        public Task<MBResult> AskOkCancel(string caption, string format, params object[] values)
        {
            return Show(caption, format, values, MessageBoxButton.OKCancel, MessageBoxImage.Question);
        }

        /// <summary>
        /// There is no separate continue button set, so this shows OK and Cancel. Continuing comes
        /// back as MBResult.OK.
        /// </summary>
        public Task<MBResult> AskContinueCancel(string caption, string format, params object[] values)
        {
            return Show(caption, format, values, MessageBoxButton.OKCancel, MessageBoxImage.Question);
        }

        public Task<MBResult> AskYesNoCancel(string caption, string format, params object[] values)
        {
            return Show(caption, format, values, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }

        private Task<MBResult> Show(string caption, string format, object[] values, MessageBoxButton buttons, MessageBoxImage image)
        {
            // Set before showing, so listeners see the dialog as open for the whole time
            // MessageBox.Show blocks the thread.
            SetDialogShown(true);
            try
            {
                // Without values the format is shown as is, so a brace in a plain message cannot
                // make string.Format throw. For example, "50{%}" passed with no values stays
                // unchanged.
                string message = values == null || values.Length == 0 ? format : string.Format(format, values);
                // MBResult has the values of MessageBoxResult.
                return Task.FromResult((MBResult)MessageBox.Show(message, caption ?? "", buttons, image));
            }
            finally
            {
                // Runs in finally, so the flag is reset even when string.Format or MessageBox.Show
                // throws, and IsDialogShown cannot stay true.
                SetDialogShown(false);
            }
        }

        private void SetDialogShown(bool value)
        {
            IsDialogShown = value;
            // Listeners are told about every change, including the false after each box.
            IsDialogShownChanged?.Invoke(value);
        }
    }
}
