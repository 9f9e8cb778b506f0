/*
 * Negated null-or-empty test; a string of spaces counts as not empty.
 */
namespace Else.Main
{
    internal static class StringExtensions
    {
        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
