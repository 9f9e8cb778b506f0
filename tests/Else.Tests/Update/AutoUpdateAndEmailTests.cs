/*
 * Runs the static AutoUpdater against a temporary local folder used as its update URL and records
 * the states it reports through its Progress event. One test checks update found, no update, a
 * malformed data file and a missing folder. The other checks that sending a file by email with no
 * mail client reports a failure.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Else.Base.AppData;
using Else.Base.AutoUpdate;
using Else.Base.Email;
using Xunit;

namespace Else.Tests.Update
{
    [Collection("Program")]
    public class AutoUpdateAndEmailTests
    {
        private class LocalData : IApplicationData
        {
            public string AutoUpdateURL { get; set; }
            public string ElseVersion { get; set; }
            public string ConfigFile => null;
            public string AppFile => null;
            public bool CheckForUpdate => true;
        }

        /// <summary>
        /// Installs the local data on the static updater, records every state except Downloading
        /// while CheckForUpdate runs, and returns them comma-joined, for example
        /// "CheckingUpdate,UpdateAvailable".
        /// </summary>
        private static string Check(string folder, string localVersion)
        {
            var states = new List<AutoUpdateState>();
            // WebClient may still post a download's progress (Downloading) after the download has ended.
            System.EventHandler<AutoUpdateEventArgs> handler = (s, e) => { if (e.State != AutoUpdateState.Downloading) states.Add(e.State); };
            AutoUpdater.LocalAppData = new LocalData { AutoUpdateURL = folder, ElseVersion = localVersion };
            AutoUpdater.Progress += handler;
            AutoUpdater.CheckForUpdate();
            // Unsubscribing keeps handlers from earlier checks off the static event.
            AutoUpdater.Progress -= handler;
            return string.Join(",", states);
        }

        [Fact]
        public async Task NewerVersionInUpdateFolderIsFoundAndDownloadedEqualOneIsNot()
        {
            // A random folder name keeps runs apart.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "AppData.data"), "<?xml version=\"1.0\"?><app_data Owner=\"M\"><app_file>Else.msi</app_file><else_version>1.2.0.0</else_version></app_data>");
            File.WriteAllBytes(Path.Combine(folder, "Else.msi"), new byte[] { 1, 2, 3 });

            Assert.Equal("CheckingUpdate,UpdateAvailable", Check(folder, "1.1.9.0"));
            string target = Path.Combine(folder, "download", "Else.msi");
            // The download copies Else.msi into a subfolder and keeps its bytes unchanged.
            await AutoUpdater.DownloadUpdate(target);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(target));

            // An equal version is not an update.
            Assert.Equal("CheckingUpdate,NoUpdateAvailable", Check(folder, "1.2.0.0"));
            File.WriteAllText(Path.Combine(folder, "AppData.data"), "<?xml version=\"1.0\"?><app_data Owner=\"X\"/>");
            // A data file without the version and file elements is reported as an error.
            Assert.Equal("CheckingUpdate,Error", Check(folder, "1.0"));
            Directory.Delete(folder, true);
            // A missing update folder is treated as no update, not as an error.
            Assert.Equal("CheckingUpdate,NoUpdateAvailable", Check(folder, "1.0"));
        }

        [Fact]
        public async Task SendingWithoutMailClientReportsFailure()
        {
            var email = new Else.Email.Email();
            EmailStatusEventArgs reported = null;
            email.EmailStatusUpdated += (s, e) => reported = e;

            EmailStatusEventArgs result = await email.SendFileAsync("/tmp/x.sich-u_erkl", "Betreff", "Text", "sibe@example.org");

            // Status code 2 is the failure here, and the event receives the same object the call
            // returns.
            Assert.Equal(2, result.StatusCode);
            Assert.Same(result, reported);
        }
    }
}
