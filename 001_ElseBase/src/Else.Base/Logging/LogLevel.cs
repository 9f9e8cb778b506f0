/*
 * Log levels numbered in declaration order, from Off at zero to All at six.
 */
namespace Else.Base.Logging
{
	public enum LogLevel
	{
		Off,
		Fatal,
		Error,
		Warn,
		Info,
		Debug,
		All,
	}
}
