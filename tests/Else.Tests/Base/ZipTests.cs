/*
 * Round-trips zip archives through the ZipProvider and MSZip wrappers. The first test writes one
 * entry whose name carries the decrypted-name suffix and one without it to a temp file, then
 * reloads the file to check entry names, contents and the encryption flags. It repeats this with
 * an in-memory archive that holds only a suffixed entry. The second test checks that IsOpen stays
 * true from Create until Close.
 */
using System.IO;
using System.Linq;
using System.Text;
using Else.Zip;
using Xunit;

namespace Else.Tests.Base
{
    public class ZipTests
    {
        private static string Read(Stream s) => new StreamReader(s).ReadToEnd();

        [Fact]
        public void DocumentZipWithPlainAndEncryptedEntryOpensAgain()
        {
            string file = Path.GetTempFileName();
            // The provider hands out an archive object that is disposed after use.
            using (var zip = new ZipProvider().GetZip())
            {
                zip.Create(file);
                zip.AddEntryStream("Else.xml" + MSZip.FileNameDecryptedSuffix, new MemoryStream(Encoding.UTF8.GetBytes("<plain/>")));
                zip.AddEntryStream("Foto", new MemoryStream(new byte[] { 1, 2, 3 }));
                zip.Close();
            }

            using (var zip = new ZipProvider().GetZip())
            {
                zip.Load(file);
                // Names are listed as stored, so the suffixed entry keeps its suffix.
                Assert.Equal(new[] { "Else.xml0", "Foto" }, zip.StreamNames.OrderBy(n => n).ToArray());
                Assert.Equal("<plain/>", Read(zip.GetEntryStream("Else.xml0")));
                // The cast shows that this entry comes back as a MemoryStream.
                Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)zip.GetEntryStream("Foto")).ToArray());

                // an entry stored plain carries the suffix; one without it is encrypted
                Assert.True(zip.IsEncryptedEntry("Foto"));
                Assert.False(zip.IsEncryptedEntry("Else.xml"));
                // A plain lookup by the base name misses the suffixed entry. Passing true makes
                // the lookup match it.
                Assert.False(zip.HasEntry("Else.xml"));
                Assert.True(zip.HasEntry("Else.xml", true));
                // An unknown name yields null instead of throwing.
                Assert.Null(zip.GetEntryStream("missing"));
                // True here because Foto was stored without the suffix.
                Assert.True(zip.HasEncryptedEntries());
            }

            var plainOnly = new MemoryStream();
            using (var zip = new MSZip())
            {
                zip.Create(plainOnly);
                zip.AddEntryStream("Else.xml" + MSZip.FileNameDecryptedSuffix, new MemoryStream(Encoding.UTF8.GetBytes("<plain/>")));
                zip.Close();
            }

            using (var zip = new MSZip())
            {
                // A fresh stream over the written bytes starts reading at position zero.
                zip.Load(new MemoryStream(plainOnly.ToArray()));
                Assert.False(zip.HasEncryptedEntries());
            }

            File.Delete(file);
        }

        [Fact]
        public void ZipWrittenToStreamKeepsStreamOpenUntilClosed()
        {
            var stream = new MemoryStream();
            var zip = new MSZip();
            zip.Create(stream);
            zip.AddEntryStream("a", new MemoryStream(new byte[] { 7 }));
            Assert.True(zip.IsOpen);
            zip.Close();
            Assert.False(zip.IsOpen);
        }
    }
}
