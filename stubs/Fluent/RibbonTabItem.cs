// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (Fluent:RibbonTabItem holding several Fluent:RibbonGroupBox in the ribbon XAML). Not the library's source.
using System.Windows.Controls;
using System.Windows.Markup;

namespace Fluent
{
    /// <summary>A ribbon tab; the groups written inside it in XAML are laid out side by side.</summary>
    [ContentProperty(nameof(Groups))]
    public class RibbonTabItem : TabItem
    {
        private readonly StackPanel groupsPanel = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonTabItem()
        {
            Content = this.groupsPanel;
        }

        /// <summary>The groups of the tab (the XAML content).</summary>
        public UIElementCollection Groups
        {
            get { return this.groupsPanel.Children; }
        }
    }
}
