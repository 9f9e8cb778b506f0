/*
 * Reasons for a master data change; Undefined is the zero default.
 */
namespace Else.Model.Types
{
	public enum MasterDataChangedReason
	{
		Undefined,
		PersonKindChanged
	}
}
