using Microsoft.Xaml.Behaviors;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using MahApps.Metro.Controls;

namespace Else.Controls.Behaviors
{
	/// <summary>
	/// Behavior-Klasse für das Highlighting von OnFocus-Events für Checkbox und Radiobuttons.
	/// </summary>
	public class HighlightOnFocusBehavior : Behavior<ToggleButton>
	{
		#region Internal methods


		/// <summary>
		/// Aufruf bei Behavior-Attached.
		/// </summary>
		protected override void OnAttached()
		{
			// The handlers are subscribed before the initial glow is set, so a control that is
			// already focused at attach time shows the glow at once.
			this.AssociatedObject.GotFocus += AssociatedObject_GotFocus;
			this.AssociatedObject.LostFocus += AssociatedObject_LostFocus;
			this.SetGlowEffect(this.AssociatedObject, this.AssociatedObject.IsFocused);
			base.OnAttached();
		}

		/// <summary>
		/// Aufruf bei Behavior-Deattached.
		/// </summary>
		protected override void OnDetaching()
		{
			// The glow is removed before unsubscribing, so a detached behavior leaves no effect on
			// the control.
			this.SetGlowEffect(this.AssociatedObject, false);
			this.AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
			this.AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
			base.OnDetaching();
		}

		/// <summary>
		/// Aufruf bei "LostFocus"-Event.
		/// </summary>
		/// <param name="sender">(Ctrl-) Sender, der das "LostFocus"-Event anwirft.</param>
		/// <param name="e">Event-Daten.</param>
		private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
		{
			this.SetGlowEffect(sender, false);
		}

		/// <summary>
		/// Aufruf bei "GotFocus"-Event.
		/// </summary>
		/// <param name="sender">(Ctrl-) Sender, der das "GotFocus"-Event anwirft.</param>
		/// <param name="e">Event-Daten.</param>
		private void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
		{
			this.SetGlowEffect(sender, true);
		}

		/// <summary>
		/// Aktivierung/ Deaktivierung von Glow-Highlight-Effects für Controls.
		/// </summary>
		/// <param name="sender">(Ctrl-) Sender, der das FocusEvent anwirft.</param>
		/// <param name="enable">Effect aktivieren?.</param>
		private void SetGlowEffect(object sender, bool enable)
		{
			ToggleButton btn = sender as ToggleButton;
			if (btn == null)
				return;

			// ControlTemplate-Grid des ToggleButtons holen, auf das Glow aufsetzen soll (z.B. unter CheckBox)
			UIElement ctrlEffect = btn;
			// "Radio" and "PART_CHECKBOX" are looked up in the applied template. If the part is
			// not found or is not a UIElement, the effect goes on the button itself.
			var subBtn = sender is RadioButton ? btn.Template.FindName("Radio", btn) : btn.Template.FindName("PART_CHECKBOX", btn);
			if (subBtn != null && subBtn is UIElement)
			{
				ctrlEffect = subBtn as UIElement;
			}

			// jetzt je nach Highlight-Glow; an/aus-Schalten
			if (enable)
			{
				// Red is used only when the accent resource is missing or is neither a Color nor a
				// SolidColorBrush.
				Color effectCol = Colors.Red;

				// versuchen, die Accent-Farbe (von mahapps z.B.) zu holen
				if (Application.Current.Resources != null && Application.Current.Resources.Contains("MahApps.Colors.Accent"))
				{
					if (Application.Current.Resources["MahApps.Colors.Accent"] is Color)
					{
						effectCol = (Color)Application.Current.Resources["MahApps.Colors.Accent"];
					}
					else if (Application.Current.Resources["MahApps.Colors.Accent"] is SolidColorBrush)
					{
						effectCol = ((SolidColorBrush)Application.Current.Resources["MahApps.Colors.Accent"]).Color;
					}
				}

				// neuen Glow-Effekt erzeugen
				// wir animieren mal nicht die Farbe, sondern nur die Opacity (um die von MahApps vorgegebene Accent-Farbe nicht zu killen
				DropShadowEffect dsEffectCtrl = new DropShadowEffect();
				// BlurRadius von Property holen
				var blurRad = (double)btn.GetValue(BehaviorHelperProperties.HighlightOnFocusGlowWidthProperty);
				// The BlurRadius comes from the attached glow width, which defaults to 5.0.
				dsEffectCtrl.BlurRadius = blurRad;
				dsEffectCtrl.Opacity = 1;
				dsEffectCtrl.ShadowDepth = 0;
				dsEffectCtrl.Color = effectCol;

				// The opacity fades from 0 to 1 once over 200 ms with a circular ease-out; the end
				// value is the same as the static Opacity of 1.
				DoubleAnimation anim = new DoubleAnimation(0d, 1d,
					new Duration(TimeSpan.FromMilliseconds(200)));
				anim.AutoReverse = false;
				anim.RepeatBehavior = new RepeatBehavior(1);
				CircleEase ease = new CircleEase();
				ease.EasingMode = EasingMode.EaseOut;
				anim.EasingFunction = ease;

				// The effect is assigned before the animation starts, so the fade plays on the
				// visible effect.
				ctrlEffect.Effect = dsEffectCtrl;
				dsEffectCtrl.BeginAnimation(DropShadowEffect.OpacityProperty, anim);
			}
			else
			{
				// spezielle Set-Methode aufrufen, um vorhandene Animationen entfernen zu können
				if (ctrlEffect.Effect != null && ctrlEffect.Effect.HasAnimatedProperties)
				{
					// Only an effect that carries an animation is removed here; a plain effect on
					// the part is left in place. Passing null clears the opacity animation before
					// the effect is dropped.
					ctrlEffect.Effect.BeginAnimation(DropShadowEffect.OpacityProperty, null);
					ctrlEffect.Effect = null;
				}
			}
		}
		#endregion
	}
}
