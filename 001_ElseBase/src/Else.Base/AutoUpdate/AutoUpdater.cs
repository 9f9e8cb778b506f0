/*
 * Checks an update source for a newer program version, downloads its installer and starts it,
 * reporting each stage through the static Progress event. CheckForUpdate must run first: it reads
 * AppData.data from the source and compares its ElseVersion with the local one. On a newer version
 * it stores the installer's URL and file name in static fields, which DownloadUpdate and
 * DownloadInstallerFilename then use. DownloadUpdate keeps its WebClient in a static field while
 * the download runs, so that Cancel can reach it. LaunchElseUpdate starts the downloaded file,
 * through msiexec with a verbose log for an .msi package.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Else.Base.AppData;
using Else.Base.Logging;
using Version = Else.Base.Types.Version;

namespace Else.Base.AutoUpdate
{
    /// <summary>State of the automatic update, reported through AutoUpdater.Progress.</summary>
    public class AutoUpdateEventArgs : EventArgs
    {
        public AutoUpdateEventArgs(AutoUpdateState state, bool done = false, Exception error = null, long bytesRead = 0, long totalBytes = 0)
        {
            State = state;
            Done = done;
            Error = error;
            BytesRead = bytesRead;
            TotalBytes = totalBytes;
        }

        public AutoUpdateState State { get; }

        public bool Done { get; }

        public Exception Error { get; }

        public long BytesRead { get; }

        public long TotalBytes { get; }
    }

    /// <summary>
    /// Looks for a newer version at the update source of the local application data
    /// (AutoUpdateURL: a folder or URL that holds AppData.data and the installer it names),
    /// downloads the installer and starts it.
    /// </summary>
    public static class AutoUpdater
    {
        private static readonly Logger logger = new Logger(typeof(AutoUpdater));
        /// <summary>
        /// Set only while DownloadUpdate runs and null otherwise, so Cancel does nothing between
        /// downloads.
        /// </summary>
        private static WebClient download;
        /// <summary>
        /// Filled by CheckForUpdate when it finds a newer version; DownloadUpdate reads it, so the
        /// check has to come first.
        /// </summary>
        private static string installerUrl;
        private static string installerFile;

        public static IApplicationData LocalAppData { get; set; }

        /// <summary>Decides whether to look for an update at all.</summary>
        public static Func<IApplicationData, bool> TryCheckForUpdateTest { get; set; }

        public static event EventHandler<AutoUpdateEventArgs> Progress;

        /// <summary>Where the installer of the update found is downloaded to.</summary>
        public static string DownloadInstallerFilename => Path.Combine(ApplicationData.ApplicationDataDirectory, installerFile);

        /// <summary>
        /// The sender is null because the class is static and has no instance to pass.
        /// </summary>
        private static void Report(AutoUpdateEventArgs e)
        {
            Progress?.Invoke(null, e);
        }

        /// <summary>
        /// Adds a trailing slash before resolving name, because a source ending in a folder name
        /// without one would resolve name beside that folder rather than inside it.
        /// </summary>
        private static Uri SourceOf(string name)
        {
            string source = LocalAppData.AutoUpdateURL;
            return new Uri(new Uri(source.EndsWith("/") || source.EndsWith("\\") ? source : source + "/"), name);
        }

        public static void CheckForUpdate()
        {
            try
            {
                // With no local data, no source, or a test that says no, the check ends at once
                // with UpdateSkipped and Done set.
                if (LocalAppData == null || string.IsNullOrEmpty(LocalAppData.AutoUpdateURL) || (TryCheckForUpdateTest != null && !TryCheckForUpdateTest(LocalAppData)))
                {
                    Report(new AutoUpdateEventArgs(AutoUpdateState.UpdateSkipped, true));
                    return;
                }

                Report(new AutoUpdateEventArgs(AutoUpdateState.CheckingUpdate));
                ApplicationData remote;
                using (var client = new WebClient())
                using (var stream = new MemoryStream(client.DownloadData(SourceOf("AppData.data"))))
                {
                    remote = ApplicationData.Load(stream);
                }

                // Only a strictly greater remote version counts; an equal or older one reports
                // NoUpdateAvailable.
                if (new Version(remote.ElseVersion) > new Version(LocalAppData.ElseVersion))
                {
                    // AppFile is resolved against the source like AppData.data, while
                    // installerFile keeps only its file name, so the download lands in the
                    // application data folder.
                    installerUrl = SourceOf(remote.AppFile).AbsoluteUri;
                    installerFile = Path.GetFileName(remote.AppFile);
                    Report(new AutoUpdateEventArgs(AutoUpdateState.UpdateAvailable, true));
                }
                else
                {
                    Report(new AutoUpdateEventArgs(AutoUpdateState.NoUpdateAvailable, true));
                }
            }
            catch (WebException ex) when (ex.GetBaseException() is FileNotFoundException || ex.GetBaseException() is DirectoryNotFoundException)
            {
                // nothing published at the update source
                Report(new AutoUpdateEventArgs(AutoUpdateState.NoUpdateAvailable, true));
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                Report(new AutoUpdateEventArgs(AutoUpdateState.Error, true, ex));
            }
        }

        /// <summary>Downloads the installer of the update found to filename.</summary>
        public static async Task DownloadUpdate(string filename)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filename));
            // Assigned to the field before the download starts so that Cancel can call CancelAsync
            // on it.
            using (download = new WebClient())
            {
                // Progress reports carry Done false and the byte counts WebClient gives.
                download.DownloadProgressChanged += (s, e) => Report(new AutoUpdateEventArgs(AutoUpdateState.Downloading, false, null, e.BytesReceived, e.TotalBytesToReceive));
                try
                {
                    await download.DownloadFileTaskAsync(installerUrl, filename);
                    Report(new AutoUpdateEventArgs(AutoUpdateState.Downloaded, true));
                }
                catch (Exception ex) when (ex is WebException || ex is OperationCanceledException)
                {
                    logger.Error(ex);
                    Report(new AutoUpdateEventArgs(AutoUpdateState.Error, true, ex));
                    // Rethrown after the Error report, so the awaiting caller sees a failed or
                    // cancelled download too.
                    throw;
                }
                finally
                {
                    // Cleared even on failure, so a later Cancel does not touch the disposed
                    // client.
                    download = null;
                }
            }
        }

        public static void Cancel()
        {
            download?.CancelAsync();
        }

        /// <summary>Starts the downloaded installer (msiexec for an .msi) with a log file beside it.</summary>
        public static void LaunchElseUpdate(string filename)
        {
            try
            {
                string log = Path.Combine(Path.GetDirectoryName(filename), ApplicationData.ElseInstallerLogFilename);
                if (string.Equals(Path.GetExtension(filename), ".msi", StringComparison.OrdinalIgnoreCase))
                {
                    // /i installs the package and /l*v writes a verbose log of everything to the
                    // log path.
                    Process.Start("msiexec.exe", string.Format("/i \"{0}\" /l*v \"{1}\"", filename, log));
                }
                else
                {
                    Process.Start(filename);
                }
            }
            catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException)
            {
                // A start failure is reported as LastUpdateFailed and not thrown.
                logger.Error(ex);
                Report(new AutoUpdateEventArgs(AutoUpdateState.LastUpdateFailed, true, ex));
            }
        }
    }
}
