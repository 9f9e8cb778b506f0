// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (Fluent:ToggleButton in ShellRibbon_BP.xaml). Not the library's source.
namespace Fluent
{
    /// <summary>A plain WPF toggle button; it keeps the WPF look.</summary>
    public class ToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
    }
}
