/*
 * Saves and reloads declarations through IModelPersistence and checks the zip files it writes.
 * FilledUe1 builds a declaration with names, a photo, a nationality and residences at home and
 * abroad; Entries lists a file's zip entries; AssertSamePerson compares a reloaded document with
 * FilledUe1's data. The tests cover plain and password-protected files, order files for the SiBe
 * role with an encrypted net-data part, office data, and files refused for a newer version or
 * unknown content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Else.Base.Cryptography;
using Else.Base.ImageSelectHandler;
using Else.Base.Persistence;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Persistence;
using Else.Model.SessionData;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Xunit;
using static Else.Tests.Model.TestDocuments;

namespace Else.Tests.Persistence
{
    [Collection("Program")]
    public class PersistenceTests
    {
        /// <summary>
        /// Photo bytes that must come back unchanged after save and load.
        /// </summary>
        private static readonly byte[] Photo = { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 };
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own random file name and
        /// takes the persistence service from IoC.
        /// </summary>
        private readonly IModelPersistence persistence = IoC.Get<IModelPersistence>();
        private readonly string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sich-u");

        private static DocumentModel FilledUe1()
        {
            var doc = Ue1();
            // Nationality and foreign state are taken from the master data lists, so reloaded
            // values can be matched against them.
            var md = IoC.Get<IModelMasterData>();
            var personalien = doc.Ue1Sicherheitserklaerung.Personalien;
            personalien.Geschlecht = Sex.Male;
            personalien.WeitereVornamen = new List<VornameItem> { new VornameItem { Vorname = "Peter" } };
            personalien.Staatsangehoerigkeiten = new List<NationalityItem> { new NationalityItem { Nationality = md.Deutschland, Status = NationalityStatus.Currently } };
            personalien.LichtbildDaten = new ImageData(Photo);
            doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.Add(Residence(30, 0));
            // WithLists gives the new person's list properties empty lists, as the program's pages
            // would.
            doc.Ue1Sicherheitserklaerung.WeiterePersonalien.WeiterePersonen.Add(WithLists(new WeiterePersonModel { Name = "Muster", Rufname = "Erika" }));
            doc.Ue1Sicherheitserklaerung.WohnsitzeAusland.Wohnsitze.Add(new WohnsitzAuslandItem { VonDatum = ThisMonth.AddMonths(-40), BisDatum = ThisMonth.AddMonths(-31), Ort = "Wien", Staat = md.States.First(s => s.Key == "AUT") });
            // Called once every item is in place.
            doc.CheckParentReferences();
            return doc;
        }

        private static string[] Entries(string zipFile)
        {
            // The archive is disposed before returning, so the file is free for the next save or
            // delete.
            using (var zip = ZipFile.OpenRead(zipFile))
            {
                return zip.Entries.Select(e => e.Name).ToArray();
            }
        }

        private static void AssertSamePerson(IDocumentModel expected, IDocumentModel actual)
        {
            var p = actual.Ue1Sicherheitserklaerung.Personalien;
            Assert.Equal("Muster", p.Name);
            Assert.Equal("Max", p.Rufname);
            Assert.Equal("Peter", p.WeitereVornamen.Single().Vorname);
            Assert.Equal(new Date(1980, 5, 17), p.GeburtsDatum);
            Assert.Equal("DEU", p.Staatsangehoerigkeiten.Single().Nationality.Key);
            Assert.Equal(Photo, p.LichtbildDaten.Image);
            var residence = actual.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.Single();
            // The residence start is compared with the original because it depends on the current
            // month.
            Assert.Equal(expected.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze[0].VonDatum, residence.VonDatum);
            Assert.Equal("Köln", residence.Ort);
            Assert.Equal("AUT", actual.Ue1Sicherheitserklaerung.WohnsitzeAusland.Wohnsitze.Single().Staat.Key);
            Assert.Equal("Erika", actual.Ue1Sicherheitserklaerung.WeiterePersonalien.WeiterePersonen.Single().Rufname);
        }

        [Fact]
        public void SavedDeclarationOpensWithTheSameEntries()
        {
            var doc = FilledUe1();

            persistence.Save(doc, file, false, null, UserRole.BP);

            // Saved without encryption, the document lies in the entry BruttoDokument0.
            Assert.Contains("BruttoDokument0", Entries(file));
            Assert.False(persistence.HasEncryptedContent(file));
            var reopened = persistence.Load(file, null, UserRole.BP);
            AssertSamePerson(doc, reopened);
            // Saving the reloaded document and loading it again checks that a second round trip
            // keeps the same entries.
            persistence.Save(reopened, file, false, null, UserRole.BP);
            AssertSamePerson(doc, persistence.Load(file, null, UserRole.BP));
            File.Delete(file);
        }

        [Fact]
        public void ReopenedMasterDataValuesAreFoundInTheirLists()
        {
            var md = IoC.Get<IModelMasterData>();
            persistence.Save(FilledUe1(), file, false, null, UserRole.BP);

            var nationality = persistence.Load(file, null, UserRole.BP).Ue1Sicherheitserklaerung.Personalien.Staatsangehoerigkeiten.Single().Nationality;

            // IndexOf finding the reloaded nationality shows it equals one of the State list's
            // entries.
            Assert.NotEqual(-1, md.States.ToList().IndexOf(nationality));
            Assert.NotEqual(-1, md.FederalStatesDEU.ToList().IndexOf(md.FederalStatesDEU.First()));
            File.Delete(file);
        }

        [Fact]
        public void DeclarationSavedWithPasswordOpensOnlyWithIt()
        {
            var doc = FilledUe1();

            persistence.Save(doc, file, true, "geheim", UserRole.BP);

            Assert.True(persistence.HasEncryptedContent(file));
            // With a password the entry is named BruttoDokument, without the 0 of the plain file.
            Assert.Contains("BruttoDokument", Entries(file));
            AssertSamePerson(doc, persistence.Load(file, "geheim", UserRole.BP));
            // A wrong password fails with ArgumentException carrying the error_PasswordInvalid
            // text.
            Assert.Equal(Resources.error_PasswordInvalid, Assert.Throws<ArgumentException>(() => persistence.Load(file, "falsch", UserRole.BP)).Message);
            File.Delete(file);
        }

        [Fact]
        public void OrderFileForTheSecurityOfficerCarriesEncryptedOrderAndNetData()
        {
            var doc = FilledUe1();
            string barcode = doc.VorgangsInformationen.Barcode;

            // Create writes an order file with the order document, an entry named by
            // CreateOrderIdentifier from the barcode, and a NettoDokument part.
            persistence.Create(doc, file, UserRole.BP, true);

            string[] entries = Entries(file);
            Assert.Contains("AuftragsDokument", entries);
            Assert.Contains(persistence.CreateOrderIdentifier(barcode), entries);
            Assert.True(persistence.IsAuftragFile(file));
            using (var zip = ZipFile.OpenRead(file))
            using (var encrypted = new MemoryStream())
            using (var netData = new MemoryStream())
            {
                // NettoDokument is decrypted with the test's secret key file, and the net data
                // must contain the person's name.
                zip.GetEntry("NettoDokument").Open().CopyTo(encrypted);
                encrypted.Position = 0;
                IoC.Get<ICryptography>().DecryptAsymmetric(encrypted, netData, ProgramFixture.DataFile("Data/secretKey.asc"), "else-test");
                Assert.Contains("Muster", Encoding.UTF8.GetString(netData.ToArray()));
            }

            // The order is loaded as SiBe; the static role is set back to BP in finally, where the
            // file is also deleted.
            SessionData.UserRole = UserRole.SiBe;
            try
            {
                // Without a password the order file is refused; GetPasswordFormBarcode derives the
                // password that opens it from the barcode.
                Assert.Equal(Resources.error_PasswordMissing, Assert.Throws<ArgumentException>(() => persistence.Load(file, null, UserRole.SiBe)).Message);
                IDocumentModel order = persistence.Load(file, doc.VorgangsInformationen.GetPasswordFormBarcode(barcode), UserRole.SiBe);
                Assert.Equal(barcode, order.VorgangsInformationen.Barcode);
                Assert.Equal("Muster", order.AuftragSicherheitserklaerung.Name);
                // The metadata subject of the order's photo is tied to the barcode.
                Assert.Equal(barcode + "5", IoC.Get<IImageMetadata>().GetSubject(order.AuftragSicherheitserklaerung.LichtbildDatenBp.Image));
            }
            finally
            {
                SessionData.UserRole = UserRole.BP;
                File.Delete(file);
            }
        }

        private static void SaveAndLoadOfficeData()
        {
            // Sets XDG_DATA_HOME to a new random folder name under the temp path before any office
            // data is saved.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            var persistence = IoC.Get<IModelPersistence>();
            var office = new DocumentModel();
            office.InitAuftrag(OrderKind.NewOrderC5);
            office.DienststellenAngaben.DienststellenBezeichnung = "Amt für Test";
            office.DienststellenAngaben.DienststellePLZ = "50667";
            office.DienststellenAngaben.MADStelle = IoC.Get<IModelMasterData>().MADPlaces.First();
            persistence.SaveDienstelle(office.DienststellenAngaben);

            var loaded = new DocumentModel();
            loaded.InitAuftrag(OrderKind.NewOrderC5);
            // A second document loads the stored values into its own DienststellenAngaben;
            // MADStelle is compared by Key.
            persistence.LoadDienstelle(loaded.DienststellenAngaben);

            Assert.Equal("Amt für Test", loaded.DienststellenAngaben.DienststellenBezeichnung);
            Assert.Equal("50667", loaded.DienststellenAngaben.DienststellePLZ);
            Assert.Equal(office.DienststellenAngaben.MADStelle.Key, loaded.DienststellenAngaben.MADStelle.Key);
        }

        [Fact]
        public void OfficeDataIsSavedAndLoaded()
        {
            ProgramHost.Run(SaveAndLoadOfficeData);
        }

        [Fact]
        public void FileOfNewerVersionOrWrongKindIsRefused()
        {
            persistence.Save(FilledUe1(), file, false, null, UserRole.BP);
            string xml;
            using (var zip = ZipFile.Open(file, ZipArchiveMode.Update))
            {
                var entry = zip.GetEntry("BruttoDokument0");
                // The reader is closed before the entry is deleted, since a zip entry that is open
                // cannot be deleted in Update mode.
                using (var reader = new StreamReader(entry.Open()))
                {
                    xml = reader.ReadToEnd();
                }

                entry.Delete();
                using (var writer = new StreamWriter(zip.CreateEntry("BruttoDokument0").Open()))
                {
                    // Raising the version attribute from 1.5 to 1.6 makes the file look newer than
                    // the program.
                    writer.Write(xml.Replace("Version=\"1.5\"", "Version=\"1.6\""));
                }
            }

            var refused = Assert.Throws<FailedToDeserializeException>(() => persistence.Load(file, null, UserRole.BP));
            // The outer FailedToDeserializeException carries AppVersionTooOldException as its
            // cause.
            Assert.IsType<AppVersionTooOldException>(refused.InnerException);

            using (var zip = ZipFile.Open(file, ZipArchiveMode.Update))
            {
                // With the document and photo entries gone and only an unknown text entry added,
                // Load throws FileLoadException.
                zip.GetEntry("BruttoDokument0").Delete();
                zip.GetEntry("Lichtbild0").Delete();
                zip.CreateEntry("Notiz.txt");
            }

            Assert.Throws<FileLoadException>(() => persistence.Load(file, null, UserRole.BP));
            File.Delete(file);
        }
    }
}
