/*
 * Exposes the fixed values true and false as static read-only properties.
 */
namespace Else.Controls.Converters
{
    public static class StaticBoolean
    {
        public static bool True { get; } = true;
        public static bool False { get; } = false;
    }
}
