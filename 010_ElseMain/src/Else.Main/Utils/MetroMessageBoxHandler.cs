/*
 * Maps the message-box interface onto ElseDialogManager's asynchronous dialogs in the shell window
 * and turns their bool or bool? answers into MBResult values. It keeps no dialog state of its own:
 * IsDialogShown reads the manager's flag, and the constructor forwards the manager's change event
 * to this handler's listeners. Message text is only run through string.Format when values are
 * given.
 */
using System;
using System.Threading.Tasks;
using Else.Base.MessageBoxHandler;
using Else.Main.Views.Dialogs;

namespace Else.Main.Utils
{
    /// <summary>
    /// The program's message boxes: dialogs in the shell window, shown one at a time by ElseDialogManager.
    /// </summary>
    public class MetroMessageBoxHandler : IMessageBoxHandler
    {
        public MetroMessageBoxHandler()
        {
            // The manager's event is static, so this subscription ties the instance to the
            // manager. Each instance created adds its own forwarder.
            ElseDialogManager.DialogIsShownChanged += isShown => IsDialogShownChanged?.Invoke(isShown);
        }

        public bool IsDialogShown
        {
            get { return ElseDialogManager.IsDialogShown; }
        }

        public event Action<bool> IsDialogShownChanged;

        public Task ShowMessage(string caption, string format, params object[] values)
        {
            return ElseDialogManager.ShowOkMessageAsync(caption, Format(format, values));
        }

        public Task ShowError(string caption, string format, params object[] values)
        {
            return ElseDialogManager.ShowErrorAsync(caption, Format(format, values));
        }

        public async Task<MBResult> AskYesNo(string caption, string format, params object[] values)
        {
            // A true answer from the dialog becomes Yes and a false answer becomes No.
            return await ElseDialogManager.ShowYesNoMessageAsync(caption, Format(format, values)) ? MBResult.Yes : MBResult.No;
        }

        public async Task<MBResult> AskOkCancel(string caption, string format, params object[] values)
        {
            return await ElseDialogManager.ShowOkCancelMessageAsync(caption, Format(format, values)) ? MBResult.OK : MBResult.Cancel;
        }

        public Task<MBResult> AskContinueCancel(string caption, string format, params object[] values)
        {
            // Continue/cancel reuses the OK/Cancel dialog, so continuing returns MBResult.OK.
            return AskOkCancel(caption, format, values);
        }

        public async Task<MBResult> AskYesNoCancel(string caption, string format, params object[] values)
        {
            bool? result = await ElseDialogManager.ShowYesNoCancelMessageAsync(caption, Format(format, values));
            // There are three outcomes: null (the dialog was cancelled) gives Cancel, true gives
            // Yes, and false gives No.
            return result == null ? MBResult.Cancel : result.Value ? MBResult.Yes : MBResult.No;
        }

        private static string Format(string format, object[] values)
        {
            // Without values the format passes through unchanged, so braces only need escaping
            // when values are supplied.
            return values == null || values.Length == 0 ? format : string.Format(format, values);
        }
    }
}
