using System.Windows;
using System.Windows.Media;

namespace Else.Controls.Utils
{
    /// <summary>
    /// Nesting depth of the groups in a view: 0 for the groups of the view itself, one more inside each detail panel.
    /// The depth set for the children of an element is inherited by all elements below it.
    /// </summary>
    public static class GroupingHelper
    {
        public static readonly DependencyProperty GroupingDepthForChildrenProperty = DependencyProperty.RegisterAttached("GroupingDepthForChildren", typeof(int), typeof(GroupingHelper),
            new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetGroupingDepthForChildren(DependencyObject parent, int depth)
        {
            parent.SetValue(GroupingDepthForChildrenProperty, depth);
        }

        /// <returns>The depth of <paramref name="element"/>: the depth set for the children of an element above it, or -1.</returns>
        public static int GetCurrentGroupingDepth(DependencyObject element)
        {
            var parent = LogicalTreeHelper.GetParent(element) ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null);
            return parent == null ? -1 : (int)parent.GetValue(GroupingDepthForChildrenProperty);
        }
    }
}
