/*
 * Returns the cryptography plug-in from the given extension folder, loaded once per folder.
 */
using Else.Base.Utils;

namespace Else.Base.Cryptography
{
    public static class CryptographyFactory
    {
        public static ICryptography GetCryptography(string relativeExtensionDirectory)
        {
            return ExtensionFactory<ICryptography>.Get(relativeExtensionDirectory);
        }
    }
}
