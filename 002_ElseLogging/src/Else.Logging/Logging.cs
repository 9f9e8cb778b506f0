/*
 * Adapts a log4net logger, fetched once per type in the constructor, to the ILogging interface.
 * Each level method builds its message with string.Format before passing it to log4net, and skips
 * the call if no logger is held.
 */
using Else.Base.Logging;
using log4net;
using System;

namespace Else.Logging
{
    public class Logging : ILogging
    {
        private ILog log;

        public Logging(Type type)
        {
            log = LogManager.GetLogger(type);
        }

        public void Error(Exception exception)
        {
            if (log != null)
            {
                log.Error(exception);
            }
        }

        public void Error(Exception exception, string format, params object[] args)
        {
            if (log != null)
            {
                log.Error(string.Format(format, args), exception);
            }
        }

        /// <summary>
        /// Formatting runs before log4net checks the level, so it costs time even when Info is off.
        /// A format such as "{1}" with only one argument throws FormatException.
        /// </summary>
        public void Info(string format, params object[] args)
        {
            if (log != null)
            {
                log.Info(string.Format(format, args));
            }
        }

        public void Warn(string format, params object[] args)
        {
            if (log != null)
            {
                log.Warn(string.Format(format, args));
            }
        }

        public void Debug(string format, params object[] args)
        {
            if (log != null)
            {
                log.Debug(string.Format(format, args));
            }
        }
    }
}
