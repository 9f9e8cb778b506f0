using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Else.Controls.Utils
{
    /// <summary>
    /// Goes to a place inside a view: expands the accordion items around it, scrolls it into view and focuses it.
    /// </summary>
    public static class TargetLocation
    {
        /// <summary>True while a target is being located (expanders then neither scroll nor focus by themselves).</summary>
        public static bool IsLocatingTarget { get; private set; }

        /// <param name="view">The view that holds the target.</param>
        /// <param name="targetLocation">The names of the nested elements from the view down to the target, separated by commas (e.g. "grpPersonalien,grpPersonName").</param>
        /// <param name="focusOnInitialControl">Focus the first control of the target.</param>
        public static async Task SelectTargetLocation(object view, string targetLocation, bool focusOnInitialControl)
        {
            var target = ControlsHelper.FindLogicalChildFrameworkElement(view as DependencyObject, targetLocation);
            if (target == null)
                return;

            IsLocatingTarget = true;
            try
            {
                for (var expander = target as Expander ?? target.FindLogicalParent<Expander>(); expander != null; expander = expander.FindLogicalParent<Expander>())
                    expander.IsExpanded = true;

                await target.ScrollIntoView(alsoIfInside: true, scrollToTop: true);

                if (focusOnInitialControl)
                    await target.TryFocusOnChild();
            }
            finally
            {
                IsLocatingTarget = false;
            }
        }
    }
}
