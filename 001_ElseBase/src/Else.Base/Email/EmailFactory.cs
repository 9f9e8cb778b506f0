/*
 * Returns the e-mail plug-in from the given extension folder, loaded once per folder.
 */
using Else.Base.Utils;

namespace Else.Base.Email
{
    public static class EmailFactory
    {
        public static IEmail GetEmail(string relativeExtensionDirectory)
        {
            return ExtensionFactory<IEmail>.Get(relativeExtensionDirectory);
        }
    }
}
