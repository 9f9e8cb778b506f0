/*
 * declares a single-method contract for turning an int into text.
 */
namespace Else.Base.Utils
{
	public interface IntDumper
	{
			string Dump(int number);
	}
}
