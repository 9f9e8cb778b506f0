using MahApps.Metro.Controls;

using Microsoft.Xaml.Behaviors;

using System.Windows;
using System.Windows.Controls;

namespace Else.Controls.Behaviors
{
	/// <summary>
	/// Behavior-Klasse für das Ausblenden des Watermarks (TextBoxHelper.Watermark) bei deaktivierten Textfeldern/ ComboBoxen.
	/// </summary>
	public class HideWatermarkWhenDisabledBehavior : Behavior<Control>
	{
		private string watermark;

		#region Internal methods

		/// <summary>
		/// Aufruf bei Behavior-Attached.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();
			this.AssociatedObject.IsEnabledChanged += AssociatedObject_IsEnabledChanged;
			this.UpdateWatermark();
		}

		/// <summary>
		/// Aufruf bei Behavior-Deattached.
		/// </summary>
		protected override void OnDetaching()
		{
			this.AssociatedObject.IsEnabledChanged -= AssociatedObject_IsEnabledChanged;
			if (this.watermark != null)
			{
				TextBoxHelper.SetWatermark(this.AssociatedObject, this.watermark);
			}
			base.OnDetaching();
		}

		private void AssociatedObject_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			this.UpdateWatermark();
		}

		/// <summary>
		/// Watermark ausblenden (deaktiviert) bzw. wiederherstellen (aktiviert).
		/// </summary>
		private void UpdateWatermark()
		{
			if (!this.AssociatedObject.IsEnabled)
			{
				this.watermark = TextBoxHelper.GetWatermark(this.AssociatedObject);
				TextBoxHelper.SetWatermark(this.AssociatedObject, null);
			}
			else if (this.watermark != null)
			{
				TextBoxHelper.SetWatermark(this.AssociatedObject, this.watermark);
				this.watermark = null;
			}
		}

		#endregion
	}
}
