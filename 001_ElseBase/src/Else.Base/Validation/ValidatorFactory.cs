using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Security.Policy;
using System.IO;
using Else.Base.Logging;
using Else.Base.Utils;
using Microsoft.Win32;
using System.Security.Permissions;

namespace Else.Base.Validation
{
    /// <summary>
    /// class ValidatorFactory, holds all validators registered via extension directories.
    /// </summary>
    public class ValidatorFactory : IDisposable
    {
        /// <summary>
        /// Built on the first GetValidator call. Later calls return the same validator and ignore
        /// their directory argument.
        /// </summary>
        private static ValidatorFactory singleton;

        /// <summary>
        /// Filled by ComposeParts. It stays null when the extension directory holds no matching
        /// parts.
        /// </summary>
        [Import(typeof(IValidator))]
        private IValidator validator;

        private CompositionContainer container;

        private ValidatorFactory()
        {
            // hide default constructor to force initialization via second constructor.
        }

        private Logger logger = new Logger(typeof(ValidatorFactory));

        private ValidatorFactory(string relativeExtensionDirectory)
        {
            // An empty catalog returns early and leaves container and validator null, so
            // GetValidator then returns null.
            try
            {
                // get the extension directory living side by side with the main exe
                string extensionDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativeExtensionDirectory);

                // get all parts from the extensiondir with matching public keys
                StrongNameCatalog strongNameCatalog = StrongNameCatalog.GetStrongNameCatalog(extensionDir, new byte[][] { CSUtils.OwnPublicKey });

                // add the catalog only if there are parts found there, otherwise the catalog constructor will raise an exception
                if (strongNameCatalog.Count() > 0)
                    container = new CompositionContainer(strongNameCatalog);
                else
                    return;


                // add the full path of the extensiondir to the container to make it accesible later on
                container.ComposeExportedValue<string>("AbsoluteExtensionDir", extensionDir);

                // integrate the ValidatorFactory in the MefContinaer to give access to the private member validator
                container.ComposeParts(this);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // Rethrown after logging. singleton is not assigned, so the next GetValidator call
                // tries again.
                throw;
            }
        }

        /// <summary>
        /// The directory is taken relative to the application base directory, not the working
        /// directory.
        /// </summary>
        public static IValidator GetValidator(string relativeExtensionDirectory)
        {
            if (ValidatorFactory.singleton == null)
            {
                ValidatorFactory.singleton = new ValidatorFactory(relativeExtensionDirectory);
            }
            return ValidatorFactory.singleton.validator;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // container is null when the catalog was empty.
                if (container != null)
                    container.Dispose();
            }
        }
    }
}
