/*
 * A CachedResourceDictionary subtype whose static constructor is empty, so it inherits the caching
 * Source behavior unchanged.
 */
namespace Else.WpfBase.Utils
{
    public class ElseResourceDictionary : CachedResourceDictionary
    {
        #region --------------------------------------Constructors----------------------------------------
        static ElseResourceDictionary()
        {
        }
        #endregion --------------------------------------Constructors----------------------------------------

    }
}
