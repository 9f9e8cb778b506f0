/*
 * Returns the master-data plug-in from the given extension folder, loaded once per folder.
 */
using Else.Base.Utils;

namespace Else.Base.MasterData
{
    public static class MasterDataFactory
    {
        public static IMasterData GetMasterData(string relativeExtensionDirectory)
        {
            return ExtensionFactory<IMasterData>.Get(relativeExtensionDirectory);
        }
    }
}
