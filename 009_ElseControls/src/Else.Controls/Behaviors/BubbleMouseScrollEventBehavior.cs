using Else.Controls.Utils;

using Microsoft.Xaml.Behaviors;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Else.Controls.Behaviors
{
	/// <summary>
	/// Behavior-Klasse für das Weiterleiten der MouseWheelEvents von Combobox-Listen (das Event wird an den nächsthöheren Control-Ersteller weitergeleitet).
	/// </summary>
	public class BubbleMouseScrollEventBehavior : Behavior<UIElement>
	{
		#region Internal methods

		/// <summary>
		/// Aufruf bei Behavior-Attached.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();
			this.AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
		}

		/// <summary>
		/// Aufruf bei Behavior-Deattached.
		/// </summary>
		protected override void OnDetaching()
		{
			this.AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
			base.OnDetaching();
		}

		/// <summary>
		/// Aufruf bei mouse scroll-Event.
		/// </summary>
		/// <param name="sender">Sender des Mouse-Scroll-Event</param>
		/// <param name="e">Eventargs des Mouse-Scroll-Event</param>
		private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// vor dem eigentlichen scrolling andere zurzeit geöffnete Combos überprüfen
			// (in dem Falle, dass das scrollen in einer wieder anderen Combo passiert)
			bool skipScrolling = false;
			// The sender is the associated element; the null check covers senders that are not a
			// DependencyObject.
			DependencyObject dp = sender as DependencyObject;
			if (dp != null)
			{
				// If any ComboBox or DatePicker below the element has its drop-down open, the
				// wheel input is left alone so that drop-down scrolls instead of the outer
				// container.
				if (ControlsHelper.FindVisualChildren<ComboBox>(dp, true).Where(ctrl => ctrl.IsDropDownOpen).Count() > 0)
				{
					skipScrolling = true;
				}

				if (ControlsHelper.FindVisualChildren<DatePicker>(dp, true).Where(ctrl => ctrl.IsDropDownOpen).Count() > 0)
				{
					skipScrolling = true;
				}
			}

			// kann es weitergehen?
			if (skipScrolling)
				return;

			// sofern alles geklärt ist, Mouse-Scroll-Event weiter verarbeiten
			e.Handled = true;
			// The preview event is marked handled so inner controls do not scroll. A new
			// MouseWheel event with the same device, timestamp and delta is raised on the
			// associated element and bubbles up to its parents.
			MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			eventArg.RoutedEvent = UIElement.MouseWheelEvent;
			AssociatedObject.RaiseEvent(eventArg);
		}

		#endregion

	}
}
