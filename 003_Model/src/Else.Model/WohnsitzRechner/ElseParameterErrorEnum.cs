/*
 * Error codes for parameter handling; Undefined is the zero default.
 */
namespace Else.Model.WohnsitzRechner
{
	public enum ElseParameterError
	{
		Undefined,
		FileNotFound,
		LoadFailed,
		SealedParameterModified,
		InvalidData,
		SaveBeforeEnter,
		ScriptError
	};
}
