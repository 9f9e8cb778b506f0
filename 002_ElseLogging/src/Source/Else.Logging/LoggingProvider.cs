using Else.Base.Logging;
using System;
using System.ComponentModel.Composition;

namespace Else.Logging
{
    [Export(typeof(ILoggingProvider))]
    public class LoggingProvider : ILoggingProvider
    {
        public ILogging GetLogger(Type type)
        {
            return new Logging(type);
        }
    }
}
