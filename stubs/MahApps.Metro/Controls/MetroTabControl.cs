// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (AppMenuTabControl : MetroTabControl in 009_ElseControls). Not the library's source.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>A plain TabControl; it keeps the WPF look.</summary>
    public class MetroTabControl : TabControl
    {
    }
}
