/*
 * Asynchronous message box contract: ShowMessage and ShowError only inform the user, while each
 * Ask method returns the chosen button as an MBResult. Messages are composite format strings
 * filled from values, and IsDialogShownChanged passes the new value of IsDialogShown.
 */
using System;
using System.Threading.Tasks;

namespace Else.Base.MessageBoxHandler
{
    public interface IMessageBoxHandler
    {
        bool IsDialogShown { get; }

        event Action<bool> IsDialogShownChanged;

        Task ShowMessage(string caption, string format, params object[] values);

        Task ShowError(string caption, string format, params object[] values);

        Task<MBResult> AskYesNo(string caption, string format, params object[] values);

        Task<MBResult> AskOkCancel(string caption, string format, params object[] values);

        Task<MBResult> AskContinueCancel(string caption, string format, params object[] values);

        Task<MBResult> AskYesNoCancel(string caption, string format, params object[] values);
    }

    public enum MBResult
    {
        None,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }
}
