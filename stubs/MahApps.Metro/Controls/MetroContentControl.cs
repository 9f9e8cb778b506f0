// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (AppMenuContentControl : MetroContentControl in 009_ElseControls). Not the library's source.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>A plain ContentControl (base of the program's app-menu pages); it keeps the WPF look.</summary>
    public class MetroContentControl : ContentControl
    {
    }
}
