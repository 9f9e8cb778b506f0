// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (Fluent:RibbonGroupBox holding several buttons in the ribbon XAML). Not the library's source.
using System.Windows;
using System.Windows.Controls;

namespace Fluent
{
    /// <summary>A group of ribbon buttons laid out side by side, its header below (style in Themes/Generic.xaml).</summary>
    public class RibbonGroupBox : HeaderedItemsControl
    {
        static RibbonGroupBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonGroupBox), new FrameworkPropertyMetadata(typeof(RibbonGroupBox)));
        }
    }
}
