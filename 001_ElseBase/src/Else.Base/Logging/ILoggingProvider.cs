/*
 * Supplies a logger for each type, plus the log file path.
 */
using System;

namespace Else.Base.Logging
{
    public interface ILoggingProvider
    {
        ILogging GetLogger(Type type);

        string GetLogfilePath();
    }
}
