// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (Fluent:BackstageTabItem in the ribbon XAML; IsSelected, Name in the ribbon code). Not the library's source.
using System.Windows.Controls;

namespace Fluent
{
    /// <summary>A page of the <see cref="BackstageTabControl"/>; a plain TabItem with the WPF look.</summary>
    public class BackstageTabItem : TabItem
    {
    }
}
