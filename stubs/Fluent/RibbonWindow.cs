// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (ElseOfficeWindow : RibbonWindow in 009_ElseControls). Not the library's source.
using System.Windows;

namespace Fluent
{
    /// <summary>A plain WPF window (base of the program's ElseOfficeWindow).</summary>
    public class RibbonWindow : Window
    {
    }
}
