/*
 * Checks the main program's build output. A MEF DirectoryCatalog over its Extensions folder must
 * export each listed plug-in interface, and the data files the program reads must sit in and
 * beside that folder.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Else.Base.Cryptography;
using Else.Base.Email;
using Else.Base.Logging;
using Else.Base.MasterData;
using Else.Base.Persistence;
using Else.Base.Report;
using Else.Base.Zip;
using Xunit;

namespace Else.Tests.Main
{
    public class ExtensionsTests
    {
        [Fact]
        public void ProgramBuildPutsEveryPlugInAndItsDataIntoExtensions()
        {
            var testOutput = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Climbs five folders from the test output and reuses the test output's last two
            // folder names below 010_ElseMain/bin.
            string extensions = Path.Combine(testOutput.Parent.Parent.Parent.Parent.Parent.FullName, "010_ElseMain", "bin", testOutput.Parent.Name, testOutput.Name, "Extensions");

            using (var plugIns = new CompositionContainer(new DirectoryCatalog(extensions)))
            {
                // GetExportedValue throws unless exactly one matching export is found, so each
                // line also catches a missing or doubled plug-in.
                Assert.NotNull(plugIns.GetExportedValue<Else.Base.Validation.IValidator>());
                Assert.NotNull(plugIns.GetExportedValue<IPersistence>());
                Assert.NotNull(plugIns.GetExportedValue<IReport>());
                Assert.NotNull(plugIns.GetExportedValue<IMasterData>());
                Assert.NotNull(plugIns.GetExportedValue<IZipProvider>());
                Assert.NotNull(plugIns.GetExportedValue<ICryptography>());
                Assert.NotNull(plugIns.GetExportedValue<IEmail>());
                Assert.NotNull(plugIns.GetExportedValue<ILoggingProvider>());
            }

            Assert.True(File.Exists(Path.Combine(extensions, "MasterData.data")));
            Assert.True(File.Exists(Path.Combine(extensions, "publicKey.asc")));
            Assert.True(File.Exists(Path.Combine(extensions, "Templates", "C2_Ue1_Final.pdf")));
            // Config.data lies one level above Extensions, not inside it.
            Assert.True(File.Exists(Path.Combine(extensions, "..", "Config.data")));
        }
    }
}
