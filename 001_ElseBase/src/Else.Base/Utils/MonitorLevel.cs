/*
 * enums for monitoring detail, valued from Off (0) to StackTrace (4), and for when a stack dump
 * stops.
 */
namespace Else.Base.Utils {
	public enum MonitorLevel
	{
			Off = 0,
			Failed = 1,
			Scope = 2,
			StackTraceOnFailed = 3,
			StackTrace = 4
	}

	public enum StopStackDumpMoment
	{
			Undefined = 0,
			Before = 1,
			After = 2
	}
}
