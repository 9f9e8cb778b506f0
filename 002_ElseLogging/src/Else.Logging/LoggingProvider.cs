/*
 * Exported through MEF as the ILoggingProvider, it creates a new Logging wrapper for each request
 * and reports the log file of this assembly's log4net repository.
 */
using Else.Base.Logging;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace Else.Logging
{
    [Export(typeof(ILoggingProvider))]
    public class LoggingProvider : ILoggingProvider
    {
        public ILogging GetLogger(Type type)
        {
            return new Logging(type);
        }

        public string GetLogfilePath()
        {
            // Takes the file of the first FileAppender found, or null when none is configured.
            return log4net.LogManager.GetRepository(typeof(LoggingProvider).Assembly).GetAppenders()
                .OfType<log4net.Appender.FileAppender>().Select(a => a.File).FirstOrDefault();
        }
    }
}
