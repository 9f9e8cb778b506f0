/*
 * Carries a numeric status code and a message describing how sending an e-mail went.
 */
using System;

namespace Else.Base.Email
{
    /// <summary>State of sending an e-mail.</summary>
    public class EmailStatusEventArgs : EventArgs
    {
        public EmailStatusEventArgs(int statusCode, string statusMessage)
        {
            StatusCode = statusCode;
            StatusMessage = statusMessage;
        }

        public int StatusCode { get; }

        public string StatusMessage { get; }
    }
}
