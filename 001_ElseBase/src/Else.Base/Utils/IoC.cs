using System;

namespace Else.Base.Utils
{
    /// <summary>
    /// Service locator of the program: the application hands in its container's lookup.
    /// </summary>
    public static class IoC
    {
        private static Func<Type, string, object> getInstance = (type, key) => null;

        public static void Init(Func<Type, string, object> getInstance)
        {
            IoC.getInstance = getInstance;
        }

        public static T Get<T>(string key = null)
        {
            return (T)getInstance(typeof(T), key);
        }
    }
}
