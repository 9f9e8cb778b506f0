/*
 * Loads IZip and IZipProvider implementations with MEF from a directory under the application
 * base, using the catalog that StrongNameCatalog builds with CSUtils.OwnPublicKey, and caches them
 * in one static factory instance. The first call to GetZip or GetZipProvider builds that instance;
 * later calls reuse it and ignore their directory argument. If the catalog holds no parts, no
 * container is created and both getters return null.
 */
using Else.Base.Logging;
using Else.Base.Utils;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;

namespace Else.Base.Zip
{
    public class ZipFactory : IDisposable
    {
        private static ZipFactory singleton;

        /// <summary>
        /// Set by ComposeParts; stays null when no container was created.
        /// </summary>
        [Import(typeof(IZip))]
        private IZip zip;

        [Import(typeof(IZipProvider))]
        private IZipProvider zipProvider;

        private CompositionContainer container;
        private Logger logger = new Logger(typeof(ZipFactory));

        private ZipFactory()
        {
        }

        private ZipFactory(string relativeExtensionDirectory)
        {
            try
            {
                var cat = StrongNameCatalog.GetStrongNameCatalog(
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativeExtensionDirectory), CSUtils.OwnPublicKey);
                if (cat.Count() > 0)
                {
                    container = new CompositionContainer(cat);
                    container.ComposeParts(this);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // The exception is rethrown after logging, so singleton stays unassigned and the
                // next Get call tries to build it again.
                throw;
            }
        }

        public static IZip GetZip(string relativeExtensionDirectory)
        {
            if (singleton == null)
            {
                singleton = new ZipFactory(relativeExtensionDirectory);
            }
            return singleton.zip;
        }

        public static IZipProvider GetZipProvider(string relativeExtensionDirectory)
        {
            if (singleton == null)
            {
                singleton = new ZipFactory(relativeExtensionDirectory);
            }
            return singleton.zipProvider;
        }

        /// <summary>
        /// Disposing the container releases the parts it composed. The static singleton is left as
        /// it is.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (container != null)
                {
                    container.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
