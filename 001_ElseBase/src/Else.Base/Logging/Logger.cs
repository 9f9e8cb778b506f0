using System;
using Else.Base.Utils;

namespace Else.Base.Logging
{
    /// <summary>
    /// Logger for a type. Static loggers exist before the bootstrapper runs, so the
    /// ILoggingProvider is looked up through IoC on each call until one is found;
    /// without a provider the calls do nothing.
    /// </summary>
    public class Logger : ILogging
    {
        private readonly Type type;
        private ILogging log;

        public Logger(Type type)
        {
            this.type = type;
        }

        private ILogging Log
        {
            get
            {
                if (log == null)
                {
                    try
                    {
                        log = IoC.Get<ILoggingProvider>()?.GetLogger(type);
                    }
                    catch (Exception)
                    {
                        // no provider yet
                    }
                }

                return log;
            }
        }

        public void Error(Exception exception)
        {
            Log?.Error(exception);
        }

        public void Error(Exception exception, string format, params object[] args)
        {
            Log?.Error(exception, format, args);
        }

        public void Info(string format, params object[] args)
        {
            Log?.Info(format, args);
        }

        public void Warn(string format, params object[] args)
        {
            Log?.Warn(format, args);
        }

        public void Debug(string format, params object[] args)
        {
            Log?.Debug(format, args);
        }
    }
}
