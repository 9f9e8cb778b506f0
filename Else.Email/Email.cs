/*
 * Sends a file through Simple MAPI and reports the outcome as an event. SendFile calls SendMail,
 * turns its return code or a missing-library error into an EmailStatusEventArgs and raises
 * EmailStatusUpdated. SendFileAsync subscribes to that event, runs SendFile on a pool thread and
 * completes its task with the status raised. SendMail copies the file and recipient descriptors
 * into unmanaged memory the message points at, and frees it after the call returns.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Else.Base.Email;

namespace Else.Email
{
    /// <summary>
    /// The program's e-mail plug-in: hands a file with subject, body and recipient to the
    /// system mail client through Simple MAPI (MAPISendMail), which lets the user check and
    /// send the message. The status code is MAPI's: 0 sent, 1 cancelled by the user, others
    /// failed; where no mail client answers, the failure is reported with MAPI_E_FAILURE (2).
    /// </summary>
    [Export(typeof(IEmail))]
    public class Email : IEmail
    {
        private const int MapiLogonUi = 0x1;
        private const int MapiDialog = 0x8;
        private const int MapiToRecipient = 1;
        private const int MapiFailure = 2;

        public event EventHandler<EmailStatusEventArgs> EmailStatusUpdated;

        public void SendFile(string path, string subject, string body, string recipient = null)
        {
            EmailStatusEventArgs status;
            try
            {
                int code = SendMail(path, subject, body, recipient);
                // A return of 1, for example, gives the text "MAPI error 1".
                status = new EmailStatusEventArgs(code, code == 0 ? "OK" : "MAPI error " + code);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // Only a missing MAPI32.DLL or export is caught; other exceptions reach the caller
                // and no event is raised.
                status = new EmailStatusEventArgs(MapiFailure, ex.Message);
            }

            // Raised on the calling thread after the mail call returns; with no subscriber the
            // status is dropped.
            EmailStatusUpdated?.Invoke(this, status);
        }

        public Task<EmailStatusEventArgs> SendFileAsync(string path, string subject, string body, string recipient = null)
        {
            var result = new TaskCompletionSource<EmailStatusEventArgs>();
            // Subscribing before the work starts means the status SendFile raises is not missed;
            // TrySetResult keeps the first result if more arrive.
            EventHandler<EmailStatusEventArgs> handler = (s, e) => result.TrySetResult(e);
            EmailStatusUpdated += handler;
            Task.Run(() =>
            {
                try
                {
                    SendFile(path, subject, body, recipient);
                }
                catch (Exception ex)
                {
                    // Exceptions SendFile lets through fault the task instead of being lost on the
                    // pool thread.
                    result.TrySetException(ex);
                }
                finally
                {
                    EmailStatusUpdated -= handler;
                }
            });
            return result.Task;
        }

        private static int SendMail(string path, string subject, string body, string recipient)
        {
            // A position of -1 attaches the file without placing it inside the body text.
            var file = new MapiFileDesc { position = -1, path = path, name = Path.GetFileName(path) };
            var to = new MapiRecipDesc { recipClass = MapiToRecipient, name = recipient, address = "SMTP:" + recipient };
            int fileSize = Marshal.SizeOf(typeof(MapiFileDesc));
            // One descriptor each is enough, since fileCount and recipCount below are at most 1.
            IntPtr files = Marshal.AllocHGlobal(fileSize);
            IntPtr recipients = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiRecipDesc)));
            try
            {
                // StructureToPtr allocates unmanaged copies of the strings; false because the new
                // blocks hold no old structure to free.
                Marshal.StructureToPtr(file, files, false);
                Marshal.StructureToPtr(to, recipients, false);
                // With a null or empty recipient the message has none and the user enters it in
                // the dialog; the recipient block is still allocated and freed.
                var message = new MapiMessage
                {
                    subject = subject,
                    noteText = body,
                    fileCount = 1,
                    files = files,
                    recipCount = string.IsNullOrEmpty(recipient) ? 0 : 1,
                    recips = string.IsNullOrEmpty(recipient) ? IntPtr.Zero : recipients,
                };
                // With no session MAPI logs on by itself; MapiLogonUi lets it prompt for logon and
                // MapiDialog shows the compose window.
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MapiLogonUi | MapiDialog, 0);
            }
            finally
            {
                // DestroyStructure frees the string copies made by StructureToPtr and must run
                // before FreeHGlobal releases the blocks holding their pointers.
                Marshal.DestroyStructure(files, typeof(MapiFileDesc));
                Marshal.DestroyStructure(recipients, typeof(MapiRecipDesc));
                Marshal.FreeHGlobal(files);
                Marshal.FreeHGlobal(recipients);
            }
        }

        /// <summary>
        /// Nothing to release: SendMail frees its unmanaged memory within each call.
        /// </summary>
        public void Dispose()
        {
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// A class, so it is passed as the pointer MAPISendMail expects; the field order must match
        /// the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }
    }
}
