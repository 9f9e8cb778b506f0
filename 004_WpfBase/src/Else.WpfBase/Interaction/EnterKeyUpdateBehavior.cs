/*
 * Moves keyboard focus to the next element in tab order when Return is pressed in the attached
 * control, without marking the key as handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Else.WpfBase.Interaction
{
    /// <summary>
    /// This behaviour moves the focus to the next control if ENTER key is pressed
    /// </summary>
    public class EnterKeyUpdateBehavior : Behavior<Control>
    {
        /// <summary>
        /// Hooks PreviewKeyDown only when there is a control; OnDetaching mirrors this check.
        /// </summary>
        protected override void OnAttached()
        {
            if (this.AssociatedObject != null)
            {
                base.OnAttached();

                this.AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            }
        }

        protected override void OnDetaching()
        {
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;

                base.OnDetaching();
            }
        }

        /// <summary>
        /// Only Return triggers the move; every other key passes through untouched.
        /// </summary>
        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is Control)
            {
                var control = (Control)sender;

                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
    }
}
