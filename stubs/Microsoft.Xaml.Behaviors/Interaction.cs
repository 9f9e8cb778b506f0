// Stand-in for Microsoft.Xaml.Behaviors, written for the Else project from the program's callers
// (Interaction.GetBehaviors in 008_ElseHelp and 009_ElseControls). Not the library's source.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Holds the attached behaviour collection of an element. In XAML the collection is reached as
    /// <c>&lt;i:Interaction.Behaviors&gt;&lt;x:SomeBehavior/&gt;&lt;/i:Interaction.Behaviors&gt;</c>.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty AttachedBehaviorsProperty =
            DependencyProperty.RegisterAttached("AttachedBehaviors", typeof(BehaviorCollection), typeof(Interaction),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Returns the behaviours of <paramref name="obj"/>, creating the collection on first use. Behaviours
        /// added to it are attached to <paramref name="obj"/> at once.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            var behaviors = (BehaviorCollection)obj.GetValue(AttachedBehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(AttachedBehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }
    }
}
