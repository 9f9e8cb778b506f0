using Microsoft.Xaml.Behaviors;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Else.Controls.Behaviors
{
	/// <summary>
	/// Behavior-Klasse für das Vereinheitlichen der Zeilenumbrüche (CR, LF, CRLF => Environment.NewLine) in Textfeldern beim Verlassen.
	/// </summary>
	public class TextNormalizeLinebreakBehavior : Behavior<FrameworkElement>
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
		/// Aufruf vor dem Fokusverlust: Zeilenumbrüche vereinheitlichen, bevor der Text übernommen wird.
		/// </summary>
		private void AssociatedObject_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			TextBox textBox = e.OldFocus as TextBox;
			if (textBox == null || textBox.Text == null)
				return;

			string normalized = textBox.Text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", Environment.NewLine);
			if (normalized != textBox.Text)
			{
				textBox.Text = normalized;
			}
		}

		#endregion
	}
}
