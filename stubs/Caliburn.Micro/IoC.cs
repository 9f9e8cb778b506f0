// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;

namespace Caliburn.Micro
{
    /// <summary>
    /// Static access to the container the bootstrapper configures.
    /// Get&lt;T&gt; must stay the only public one-type-argument "Get" with exactly one parameter:
    /// NavigatorContext finds it by reflection and invokes it with one (null) argument.
    /// </summary>
    public static class IoC
    {
        /// <summary>Set by <see cref="BootstrapperBase.Initialize"/>.</summary>
        internal static Func<Type, string, object> GetInstance;

        public static T Get<T>(string key = null)
        {
            if (GetInstance == null)
            {
                throw new InvalidOperationException("IoC is not initialized: the bootstrapper has not run.");
            }

            return (T)GetInstance(typeof(T), key);
        }
    }
}
