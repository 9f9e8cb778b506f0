using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Else.Base.Logging;

namespace Else.Base.Utils
{
    /// <summary>
    /// Loads the plug-in that exports T from the strong-name trusted assemblies of an extension
    /// folder beside the program (what ZipFactory does for the zip plug-in), once per folder.
    /// </summary>
    public static class ExtensionFactory<T> where T : class
    {
        private static readonly ConcurrentDictionary<string, T> extensions = new ConcurrentDictionary<string, T>();
        private static readonly Logger logger = new Logger(typeof(ExtensionFactory<T>));

        public static T Get(string relativeExtensionDirectory)
        {
            return extensions.GetOrAdd(relativeExtensionDirectory, dir =>
            {
                try
                {
                    var catalog = StrongNameCatalog.GetStrongNameCatalog(
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir), CSUtils.OwnPublicKey);
                    return catalog.Count() > 0 ? new CompositionContainer(catalog).GetExportedValueOrDefault<T>() : null;
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    throw;
                }
            });
        }
    }
}
