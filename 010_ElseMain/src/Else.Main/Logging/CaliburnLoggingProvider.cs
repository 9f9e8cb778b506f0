using System;
using Else.Base.Logging;
using Else.Base.Utils;

namespace Else.Main.Logging
{
    /// <summary>
    /// The logging provider of the application: hands on to the logging plug-in (Else.Logging) in Extensions,
    /// loaded on first use. While the plug-in is being loaded (or cannot be) the loggers stay silent.
    /// </summary>
    public class CaliburnLoggingProvider : ILoggingProvider
    {
        private readonly DelayedInitValue<ILoggingProvider> provider =
            new DelayedInitValue<ILoggingProvider>(() => ExtensionFactory<ILoggingProvider>.Get("Extensions"));

        public ILogging GetLogger(Type type)
        {
            return provider.Value?.GetLogger(type);
        }

        public string GetLogfilePath()
        {
            return provider.Value?.GetLogfilePath();
        }
    }
}
