/*
 * Contract for emailing a file either blocking or as a task, with an optional recipient and status
 * reported through an event.
 */
using System;
using System.Threading.Tasks;

namespace Else.Base.Email
{
    public interface IEmail : IDisposable
    {
        void SendFile(string path, string subject, string body, string recipient = null);
        Task<EmailStatusEventArgs> SendFileAsync(string path, string subject, string body, string recipient = null);

        event EventHandler<EmailStatusEventArgs> EmailStatusUpdated;
    }
}
