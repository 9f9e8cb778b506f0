// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (Fluent:BackstageTabControl with BackstageTabItems and Fluent:Buttons, SelectionChanged,
// Template.FindName("PART_SelectedContentHost")). Not the library's source.
using System.Windows;
using System.Windows.Controls;

namespace Fluent
{
    /// <summary>
    /// A TabControl with its tabs on the left (the WPF TabControl look, whose template has PART_SelectedContentHost).
    /// Buttons among the items stay buttons in the tab strip instead of becoming pages.
    /// </summary>
    public class BackstageTabControl : TabControl
    {
        static BackstageTabControl()
        {
            TabStripPlacementProperty.OverrideMetadata(typeof(BackstageTabControl), new FrameworkPropertyMetadata(Dock.Left));
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UIElement;
        }
    }
}
