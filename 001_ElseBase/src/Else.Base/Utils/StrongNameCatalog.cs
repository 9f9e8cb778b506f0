using Else.Base.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Else.Base.Utils
{
    /// <summary>
    /// A StrongNameCatalog analyzes all .dll files in a given path and adds any with matching strong names to an aggregate catalog. Suitable for plugin scenarios
    /// where dlls from 3rd parties are dynamically loaded and assembly file names are not known, etc.
    /// </summary>
    public class StrongNameCatalog : ComposablePartCatalog
    {
        private static Logger logger = new Logger(typeof(StrongNameCatalog));

        /// <summary>
        /// Construct the StrongNameCatalog with a specified path and known (trusted) keys.
        /// </summary>
        /// <param name="path">The path to search for dlls with matching strong names.</param>
        /// <param name="trustedKeys">A variable length array of known keys to use for matching assembly public keys.</param>
        public StrongNameCatalog(string path, params byte[][] trustedKeys)
        {
            // Only .dll files directly in path are examined. Subfolders are ignored, and a missing
            // directory throws from Directory.GetFiles.
            foreach (string fileName in Directory.GetFiles(path, "*.dll", SearchOption.TopDirectoryOnly))
            {
                AssemblyName assemblyName = null;

                // Files that are not managed assemblies throw BadImageFormatException and are
                // skipped with assemblyName left null. Other exceptions escape the constructor.
                try
                {
                    logger.Debug("Checking for strong name: '{0}'", fileName);
                    assemblyName = AssemblyName.GetAssemblyName(fileName);
                    logger.Debug("Assembly name: '{0}'", assemblyName);
                }
                catch (ArgumentException)
                {
                }
                catch (BadImageFormatException)
                {
                }

                if (assemblyName != null)
                {
                    byte[] publicKey = assemblyName.GetPublicKey();

                    if (assemblyName != null && publicKey != null)
                    {
                        bool trusted = false;

                        // When no trusted keys are passed, the params array is empty, nothing
                        // matches and no file is added.
                        foreach (byte[] trustedKey in trustedKeys)
                        {
                            if (assemblyName.GetPublicKey().SequenceEqual(trustedKey))
                            {
                                trusted = true;
                                break;
                            }
                        }

                        // The public key is only assembly metadata, so a match does not prove the
                        // file was signed with that key. The signature check runs only for files
                        // whose key matched.
                        if (trusted && !StrongNameSignatureVerification(fileName))
                        {
                            logger.Debug("Assembly '{0}' has an invalid strong name signature", assemblyName);
                            trusted = false;
                        }

                        if (trusted)
                        {
                            logger.Debug("Assembly '{0}' is trusted", assemblyName);

                            // AssemblyCatalog loads the assembly, so only files that passed both
                            // checks are loaded into the process.
                            var assemblyCatalog = new AssemblyCatalog(fileName);
                            _aggregateCatalog.Catalogs.Add(assemblyCatalog);
                        }
                    }
                    else
                    {
                        logger.Debug("Assembly '{0}' is not trusted", assemblyName);
                    }
                }
            }
        }

        private AggregateCatalog _aggregateCatalog = new AggregateCatalog();

        /// <summary>
        /// Gets the aggregate of composable parts in the given catalog.
        /// </summary>
        /// <remarks>
        /// Parts is an abstract property; it must be implemented in a derived class. The aggregate catalog's Parts property returns the aggregate of all parts in contained catalogs.
        /// </remarks>
        /// <returns>An IQueryable(Of ComposablePartDefinition) that contains all the parts in the catalog.</returns>
        public override IQueryable<ComposablePartDefinition> Parts
        {
            get { return _aggregateCatalog.Parts; }
        }

        /// <summary>
        /// Returns the exports that match the given definition.
        /// </summary>
        /// <remarks>
        /// GetExports is an abstract method; it must be implemented in a derived class.
        ///  All MEF catalog implementations use the GetExports method to return all exports that match the definition of the ImportDefinition object. The returned tuple contains the exact export definition supplied by the implementor of the part that supplies this export as well as the definition of the part that supplies the export.
        /// </remarks>
        /// <param name="definition">The conditions to use for matching exports.</param>
        /// <returns>An IEnumerable(Of Tuple(Of ComposablePartDefinition, ExportDefinition)) that contains all the exports that match the specified definition.</returns>
        public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
        {
            return _aggregateCatalog.GetExports(definition);
        }

        /// <summary>
        /// Keyed by path alone with ordinal comparison. A later call with the same path gets the
        /// first catalog whatever keys it passes, and differently spelled paths to one folder build
        /// separate catalogs.
        /// </summary>
        private static Dictionary<string, StrongNameCatalog> catalogCache = new Dictionary<string, StrongNameCatalog>();

        /// <summary>
        /// Gets a StrongNameCatalog from the specified path and trusted keys.
        /// </summary>
        /// <remarks>
        /// This implementation caches the resultant StrongNameCatalog base on <paramref name="path"/>.
        /// </remarks>
        /// <param name="path">The path to search for dlls with matching strong names.</param>
        /// <param name="trustedKeys">A variable length array of known keys to use for matching assembly public keys.</param>
        public static StrongNameCatalog GetStrongNameCatalog(string path, params byte[][] trustedKeys)
        {
            // An empty path is rejected with the same exception as null.
            if (String.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            StrongNameCatalog catalog = null;

            if (!catalogCache.TryGetValue(path, out catalog))
            {
                catalog = new StrongNameCatalog(path, trustedKeys);
                catalogCache.Add(path, catalog);
            }

            return catalog;
        }

        /// <summary>
        /// Asks the runtime for its strong-name interface and passes true to force verification.
        /// The file counts as valid only when the out flag reports it was verified and the call
        /// returned 0; anything else gives false.
        /// </summary>
        private static bool StrongNameSignatureVerification(string assemblyPath)
        {
            bool verificationForced;
            IClrStrongName strongNameInterface = (IClrStrongName)RuntimeEnvironment.GetRuntimeInterfaceAsObject(
              new Guid("B79B0ACD-F5CD-409b-B5A5-A16244610B92"),
              new Guid("9FD93CCF-3280-4391-B3A9-96E1CDE77C8D"));
            int result = strongNameInterface.StrongNameSignatureVerificationEx(assemblyPath, true, out verificationForced);

            return verificationForced ? result == 0 : false;
        }
    }
}
