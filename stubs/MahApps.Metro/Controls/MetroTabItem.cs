// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (AppMenuTabItem : MetroTabItem, metro:MetroTabItem with Header in 214_HelpFlyOut.xaml). Not the library's source.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>A plain TabItem; it keeps the WPF look.</summary>
    public class MetroTabItem : TabItem
    {
    }
}
