using Microsoft.Xaml.Behaviors;

using System.Windows;
using System.Windows.Controls;

namespace Else.Controls.Behaviors
{
	/// <summary>
	/// Behavior-Klasse für Checkboxen mit unbestimmtem Zustand (null): ein Klick aus dem unbestimmten Zustand heraus
	/// setzt den Haken (invertiert zum Standard, der auf "nicht angehakt" wechselt).
	/// </summary>
	public class CheckBoxIndeterminateLeaveBehavior : Behavior<CheckBox>
	{
		private bool? previousState;
		private bool? currentState;

		#region Internal methods

		/// <summary>
		/// Aufruf bei Behavior-Attached.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();
			this.previousState = this.currentState = this.AssociatedObject.IsChecked;
			this.AssociatedObject.Checked += AssociatedObject_StateChanged;
			this.AssociatedObject.Unchecked += AssociatedObject_StateChanged;
			this.AssociatedObject.Indeterminate += AssociatedObject_StateChanged;
			this.AssociatedObject.Click += AssociatedObject_Click;
		}

		/// <summary>
		/// Aufruf bei Behavior-Deattached.
		/// </summary>
		protected override void OnDetaching()
		{
			this.AssociatedObject.Checked -= AssociatedObject_StateChanged;
			this.AssociatedObject.Unchecked -= AssociatedObject_StateChanged;
			this.AssociatedObject.Indeterminate -= AssociatedObject_StateChanged;
			this.AssociatedObject.Click -= AssociatedObject_Click;
			base.OnDetaching();
		}

		/// <summary>
		/// Zustandswechsel merken (der Klick kommt erst nach dem Wechsel).
		/// </summary>
		private void AssociatedObject_StateChanged(object sender, RoutedEventArgs e)
		{
			this.previousState = this.currentState;
			this.currentState = this.AssociatedObject.IsChecked;
		}

		/// <summary>
		/// Aufruf bei Klick: kam die Checkbox aus dem unbestimmten Zustand, wird sie angehakt.
		/// </summary>
		private void AssociatedObject_Click(object sender, RoutedEventArgs e)
		{
			if (this.previousState == null && this.AssociatedObject.IsChecked == false)
			{
				this.AssociatedObject.IsChecked = true;
			}
		}

		#endregion
	}
}
