/*
 * Defines three exception types for persistence failures. Each keeps version strings and a file
 * name in read-only properties that only its constructor sets. Each overrides Message to build its
 * text from those properties on every read, so callers never see the base message.
 */
using System;

namespace Else.Base.Persistence
{
    /// <summary>
    /// Takes the version strings and file name without validating them, so any of them may be null.
    /// </summary>
    [Serializable()]
    public class AppVersionTooOldException : Exception
    {
        public AppVersionTooOldException(string expectedVersion, string foundVersion, string filename)
        {
            this.ExpectedVersion = expectedVersion;
            this.FoundVersion = foundVersion;
            this.Filename = filename;
        }
        public string ExpectedVersion { get; private set; }
        public string FoundVersion { get; private set; }
        public string Filename { get; private set; }
        public override string Message
        {
            get
            {
                // Any null property prints as "unknown", and the text is rebuilt on each read
                // rather than stored.
                return String.Format("File '{0}' contains higher version ({1}) than the application version ({2}).", Filename ?? "unknown", ExpectedVersion ?? "unknown", FoundVersion ?? "unknown");
            }
        }
    }
    [Serializable()]
    public class FailedToDeserializeException : Exception
    {
        /// <summary>
        /// The empty base message is never shown because Message is overridden; the base call is
        /// there so innerException becomes InnerException.
        /// </summary>
        public FailedToDeserializeException(string fileName, string documentVersion, string applicationVersion, string bpApplicationVersion, bool isCurrentVersion, Exception innerException) :
            base("", innerException)
        {
            this.FileName = fileName;
            this.DocumentVersion = documentVersion;
            this.ApplicationVersion = applicationVersion;
            this.BPApplicationVersion = bpApplicationVersion;
            this.IsCurrentVersion = isCurrentVersion;
        }
        public string FileName { get; private set; }
        public string DocumentVersion { get; private set; }
        public string ApplicationVersion { get; private set; }
        public string BPApplicationVersion { get; private set; }
        public bool IsCurrentVersion { get; private set; }
        public override string Message
        {
            get
            {
                // Only FileName and DocumentVersion appear in the text, so handlers must read the
                // other versions and IsCurrentVersion from the properties.
                return String.Format("Failed to deserialize file '{0}' contents with document version '{1}'", FileName ?? "unknown file name", DocumentVersion ?? "unknown document version");
            }
        }
    }
    [Serializable()]
    public class ExpiredAppVersionException : Exception
    {
        public ExpiredAppVersionException(string expectedVersion, string foundVersion, string orderFilename)
        {
            this.ExpectedVersion = expectedVersion;
            this.FoundVersion = foundVersion;
            this.OrderFilename = orderFilename;
        }
        public string ExpectedVersion { get; private set; }
        public string FoundVersion { get; private set; }
        public string OrderFilename { get; private set; }
        public override string Message
        {
            get
            {
                // Same null fallback as the other types, with the file reported through
                // OrderFilename.
                return String.Format("Expired application version in file '{0}'; extected: {1} , found {2}", OrderFilename ?? "unknown", ExpectedVersion ?? "unknown", FoundVersion ?? "unknown");
            }
        }

    }
}
