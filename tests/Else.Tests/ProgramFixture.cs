/*
 * Builds the program's services the way the bootstrapper does and registers them with the static
 * IoC resolver, so tests in the "Program" collection share one set of services. The constructor
 * also fixes the German culture, so dates and texts format as the program shows them. The photo
 * metadata writer is swapped for an in-memory double that stores the subject after the image
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Else.Base.Cryptography;
using Else.Base.MasterData;
using Else.Base.Persistence;
using Else.Base.Utils;
using Else.Base.Zip;
using Else.Model.MasterData;
using Else.Model.Persistence;
using Else.Model.WohnsitzRechner;
using Xunit;

namespace Else.Tests
{
    /// <summary>
    /// Sets up the services the way the bootstrapper registers them, for the tests that share
    /// the program's static state (IoC, SessionData).
    /// </summary>
    public class ProgramFixture
    {
        /// <summary>
        /// Public so tests can read back the exact instances the program resolves, as
        /// ValidatorTests does for master data.
        /// </summary>
        public readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        public ProgramFixture()
        {
            // Sets the current thread and the default for new threads, so "17.05.1980"-style dates
            // and German resources come out the same on any test thread.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var masterData = new Else.MasterData.MasterData();
            // The same master data instance serves both interfaces.
            Services[typeof(IModelMasterData)] = masterData;
            Services[typeof(IMasterData)] = masterData;
            Services[typeof(IElseParameterProvider)] = new StandardElseParameterProvider();
            Services[typeof(IZipProvider)] = new Else.Zip.ZipProvider();
            Services[typeof(ICryptography)] = new Else.Cryptography.Cryptography();
            Services[typeof(IImageMetadata)] = new SubjectAfterImage();
            Services[typeof(IModelPersistence)] = new Else.Persistence.Persistence();
            // The key argument is ignored, and any type not registered here resolves to null.
            IoC.Init((type, key) => Services.TryGetValue(type, out object service) ? service : null);
        }

        /// <summary>Test double of the program's JPEG metadata writer: keeps the subject after the image bytes.</summary>
        private class SubjectAfterImage : IImageMetadata
        {
            /// <summary>
            /// Appends a zero byte as separator, then the UTF-8 subject: image {FF, D8} with "ab"
            /// gives {FF, D8, 0, 61, 62}.
            /// </summary>
            public byte[] SetSubject(byte[] sourceImage, string value) => sourceImage.Concat(new byte[] { 0 }).Concat(Encoding.UTF8.GetBytes(value)).ToArray();

            /// <summary>
            /// Reads everything after the last zero byte, so a subject containing no NUL character
            /// round-trips; with no zero byte, LastIndexOf gives -1 and the whole image is decoded.
            /// </summary>
            public string GetSubject(byte[] image) => Encoding.UTF8.GetString(image.Skip(Array.LastIndexOf(image, (byte)0) + 1).ToArray());
        }

        public static string DataFile(string name) => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
    }

    /// <summary>
    /// xUnit creates one ProgramFixture for all classes marked [Collection("Program")] and runs
    /// those classes one after another, which keeps the shared static state from being used in
    /// parallel.
    /// </summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
