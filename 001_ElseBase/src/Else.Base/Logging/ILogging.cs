/*
 * Logging contract for error, warning, info and debug messages; the message overloads take
 * composite format strings with arguments.
 */
using System;

namespace Else.Base.Logging
{
	public interface ILogging
	{
		void Error(Exception exception);
        void Error(Exception exception, string format, params object[] args);
        void Info(string format, params object[] args);
		void Warn(string format, params object[] args);
		void Debug(string format, params object[] args);
	}
}
