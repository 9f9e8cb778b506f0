/*
 * Undefined is value 0, so an unset Sex field holds it.
 */
using Else.Model.MasterData;

namespace Else.Model.Types
{
	public enum Sex
	{
		Undefined,
		Female,
		Male,
		Diverse
	}
}
