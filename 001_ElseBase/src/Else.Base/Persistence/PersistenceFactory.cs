/*
 * Returns the IPersistence plug-in of an extension folder, which ExtensionFactory loads once per
 * folder.
 */
using Else.Base.Utils;

namespace Else.Base.Persistence
{
    public static class PersistenceFactory
    {
        public static IPersistence GetPersistence(string relativeExtensionDirectory)
        {
            return ExtensionFactory<IPersistence>.Get(relativeExtensionDirectory);
        }
    }
}
