using Microsoft.Xaml.Behaviors;

using System.Windows.Controls;
using System.Windows.Input;

namespace Else.Controls.Behaviors
{
	/// <summary>
	/// Behavior-Klasse für das Entfernen führender und abschließender Leerzeichen in Textfeldern/ ComboBoxen beim Verlassen.
	/// </summary>
	public class TextAutoTrimBehavior : Behavior<Control>
	{
		#region Internal methods

		/// <summary>
		/// Aufruf bei Behavior-Attached.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();
			this.AssociatedObject.PreviewLostKeyboardFocus += AssociatedObject_PreviewLostKeyboardFocus;
		}

		/// <summary>
		/// Aufruf bei Behavior-Deattached.
		/// </summary>
		protected override void OnDetaching()
		{
			this.AssociatedObject.PreviewLostKeyboardFocus -= AssociatedObject_PreviewLostKeyboardFocus;
			base.OnDetaching();
		}

		/// <summary>
		/// Aufruf vor dem Fokusverlust (Textfeld bzw. Textfeld der editierbaren ComboBox): Text trimmen, bevor er übernommen wird.
		/// </summary>
		private void AssociatedObject_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			TextBox textBox = e.OldFocus as TextBox;
			if (textBox != null && textBox.Text != null && textBox.Text != textBox.Text.Trim())
			{
				textBox.Text = textBox.Text.Trim();
			}
		}

		#endregion
	}
}
