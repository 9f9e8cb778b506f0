using Else.Controls.Utils;
using Else.WpfBase.Utils;
using MahApps.Metro.Controls;
using Microsoft.Xaml.Behaviors;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Else.Controls.Behaviors
{
	/// <summary>
	/// Helper-Property-Panel für die Behavior-Anknüpfungspunkte
	/// </summary>
	public static class BehaviorHelperProperties
	{

		#region helper for auto trim
		/// <summary>
		/// Helper-Property zur Aktivierung von Trim bei angefügten Textfelder / ComboBox(es).
		/// </summary>
		public static readonly DependencyProperty TextAutoTrimEnabledProperty = DependencyProperty.RegisterAttached("TextAutoTrimEnabled", typeof(bool), typeof(BehaviorHelperProperties),new UIPropertyMetadata(false,OnPropertyTextAutoTrimEnabledChanged));

		/// <summary>
		/// Für angefügte Text-Felder/ Combobox-Listen die AutoTrim-Funktionalität aktiv schalten.
		/// </summary>
		/// <param name="d">Textfeld/ Combobox-Ctrl auf dem die Auto-Trim-Eigenschaft aktiviert wurde.</param>
		/// <param name="e">DP-Changed-Event-Infos.</param>
		private static void OnPropertyTextAutoTrimEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// prüfen ob textfeld/ combo vorliegt
			FrameworkElement ctrl = null;

			// ist es ein frameworkelement?
			if (d is not FrameworkElement)
				return;

			// Only a TextBox or a ComboBox sets ctrl; any other FrameworkElement leaves it null,
			// so the property value is stored but no behavior is attached or removed.
			if (d is FrameworkElement)
			{

				// Textfeld/ Combo?
				// ==> ja, dann behavior anlegen
				if (d is TextBox || d is ComboBox)
					ctrl = d as FrameworkElement;
			}

			if (ctrl != null)
			{
				// The value is read back from d rather than from e.NewValue; both agree because
				// the changed callback runs after the new value is stored.
				bool enableHighlight = GetTextAutoTrimEnabled(d);
				var behaviors = Interaction.GetBehaviors(d);
				// SingleOrDefault throws if the collection holds two TextAutoTrimBehavior
				// instances; this handler adds one only when none is present, which keeps the
				// count at zero or one.
				var viewModelBehavior = behaviors.SingleOrDefault(x => x is TextAutoTrimBehavior);

				// löschen, wenn vorhanden aber nicht aktiv
				if (viewModelBehavior != null && !enableHighlight)
					behaviors.Remove(viewModelBehavior);

				// anlegen, wenn nicht vorhanden aber aktiv
				if (viewModelBehavior == null && enableHighlight)
				{
					// Adding to the element's Interaction behaviors collection is what attaches
					// the behavior to d, so OnAttached runs here and not at some later point.
					viewModelBehavior = new TextAutoTrimBehavior();
					behaviors.Add(viewModelBehavior);
				}
			}
		}

		/// <summary>
		/// Helper-Get-Wert für ComboBox/TextBox-AutoTrim abrufen.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetTextAutoTrimEnabled(DependencyObject obj)
		{
			// The property is registered as bool with a default of false, so the unboxing cast
			// always finds a bool.
			return (bool)obj.GetValue(TextAutoTrimEnabledProperty);
		}

		/// <summary>
		/// Helper-Set-Wert für ComboBox/TextBox-AutoTrim einstellen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetTextAutoTrimEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(TextAutoTrimEnabledProperty, value);
		}
		#endregion


		#region helper for highlight on focus

		/// <summary>
		/// Helper-Property zur Aktivierung der Highlight-Funktion bei angefügten Radio/ CheckBoxen.
		/// </summary>
		public static readonly DependencyProperty HighlightOnFocusEnabledProperty = DependencyProperty.RegisterAttached("HighlightOnFocusEnabled", typeof(bool), typeof(BehaviorHelperProperties), new UIPropertyMetadata(false, OnPropertyHighlightOnFocusEnabledChanged));

		/// <summary>
		/// Für angefügte Radiobox/ Checkbox die Highlight-Funktionalität aktiv schalten.
		/// </summary>
		/// <param name="d">Radio/ Checkbox-Ctrl auf dem die Highlight-Eigenschaft aktiviert wurde.</param>
		/// <param name="e">DP-Changed-Event-Infos.</param>
		private static void OnPropertyHighlightOnFocusEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// ist es ein frameworkelement?
			if (d is not FrameworkElement)
				return;

			// prüfen ob radiobutton/ checkbox vorliegt
			if (d is not RadioButton && d is not CheckBox)
				return;

			// This is always true at this point, because both earlier returns have already
			// filtered out everything except RadioButton and CheckBox.
			if (d is FrameworkElement)
			{
				bool enableHighlight = GetHighlightOnFocusEnabled(d);
				var behaviors = Interaction.GetBehaviors(d);
				// The same rule applies here: at most one HighlightOnFocusBehavior per element, or
				// SingleOrDefault throws.
				var viewModelBehavior = behaviors.SingleOrDefault(x => x is HighlightOnFocusBehavior);

				// löschen, wenn vorhanden aber nicht aktiv
				if (viewModelBehavior != null && !enableHighlight)
					behaviors.Remove(viewModelBehavior);

				// anlegen, wenn nicht vorhanden aber aktiv
				if (viewModelBehavior == null && enableHighlight)
				{
					// Both RadioButton and CheckBox derive from ToggleButton, which is the type
					// HighlightOnFocusBehavior attaches to.
					viewModelBehavior = new HighlightOnFocusBehavior();
					behaviors.Add(viewModelBehavior);
				}
			}
		}

		/// <summary>
		/// Helper-Get-Wert für Radiobox/ Checkbox-HighlightOnFocus abrufen.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetHighlightOnFocusEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(HighlightOnFocusEnabledProperty);
		}

		/// <summary>
		/// Helper-Set-Wert für Radiobox/ Checkbox-HighlightOnFocus einstellen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetHighlightOnFocusEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(HighlightOnFocusEnabledProperty, value);
		}

		/// <summary>
		/// Glow-Breite für OnFocus-Highlight-Effect.
		/// </summary>
		public static readonly DependencyProperty HighlightOnFocusGlowWidthProperty = DependencyProperty.RegisterAttached("HighlightOnFocusGlowWidth", typeof(double), typeof(BehaviorHelperProperties), new UIPropertyMetadata(5.0));

		/// <summary>
		/// Helper-Get-Wert für Radiobox/ Checkbox-Glowradius abrufen.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static double GetHighlightOnFocusGlowWidth(DependencyObject obj)
		{
			// The default is 5.0. HighlightOnFocusBehavior reads this value as the
			// DropShadowEffect BlurRadius only when the glow is switched on, so a change shows up
			// on the next focus, not on the glow already shown.
			return (double)obj.GetValue(HighlightOnFocusGlowWidthProperty);
		}

		/// <summary>
		/// Helper-Set-Wert für Radiobox/ Checkbox-HighlightOnFocus einstellen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetHighlightOnFocusGlowWidth(DependencyObject obj, double value)
		{
			obj.SetValue(HighlightOnFocusGlowWidthProperty, value);
		}
		#endregion


		#region helper for MouseScrollBubbleUp
		/// <summary>
		/// Helper-Property zur Aktivierung der Prev/Next-Element-MouseWheel-Event-Änderung bei angefügten Controls.
		/// </summary>
		public static readonly DependencyProperty BubbleMouseScrollEventEnabledProperty = DependencyProperty.RegisterAttached("BubbleMouseScrollEventEnabled", typeof(bool), typeof(BehaviorHelperProperties), new UIPropertyMetadata(false, OnPropertyBubbleMouseScrollEventEnabledChanged));

		/// <summary>
		/// Für angefügte Controls die Highlight-Funktionalität aktiv schalten.
		/// </summary>
		/// <param name="d">Control-Ctrl auf dem die Highlight-Eigenschaft aktiviert wurde.</param>
		/// <param name="e">DP-Changed-Event-Infos.</param>
		private static void OnPropertyBubbleMouseScrollEventEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// prüfen ob control vorliegt
			// ist es ein uielement?
			if (d is not UIElement ctrl)
				return;

			// The pattern variable is never null after the is-check, so every UIElement reaches
			// this block.
			if (ctrl != null)
			{
				bool enableHighlight = GetBubbleMouseScrollEventEnabled(d);
				var behaviors = Interaction.GetBehaviors(d);
				// BubbleMouseScrollEventBehavior attaches to any UIElement, which matches the type
				// check above.
				var viewModelBehavior = behaviors.SingleOrDefault(x => x is BubbleMouseScrollEventBehavior);

				// löschen, wenn vorhanden aber nicht aktiv
				if (viewModelBehavior != null && !enableHighlight)
					behaviors.Remove(viewModelBehavior);

				// anlegen, wenn nicht vorhanden aber aktiv
				if (viewModelBehavior == null && enableHighlight)
				{
					viewModelBehavior = new BubbleMouseScrollEventBehavior();
					behaviors.Add(viewModelBehavior);
				}
			}
		}

		/// <summary>
		/// Helper-Get-Wert für BubbleMouseScrollEvent abrufen.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetBubbleMouseScrollEventEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(BubbleMouseScrollEventEnabledProperty);
		}

		/// <summary>
		/// Helper-Set-Wert für BubbleMouseScrollEvent einstellen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetBubbleMouseScrollEventEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(BubbleMouseScrollEventEnabledProperty, value);
		}
		#endregion

		#region helper for CheckBoxIndeterminateLeaveBehavior

		/// <summary>
		/// Helper-Property zur Aktivierung von Invert CheckedBox-State und IndeterminateState-Change bei angefügten Checkboxen.
		/// </summary>
		public static readonly DependencyProperty InvertCheckBoxIndeterminateLeaveProperty = DependencyProperty.RegisterAttached("InvertCheckBoxIndeterminateLeave", typeof(bool), typeof(BehaviorHelperProperties), new UIPropertyMetadata(false, OnPropertyInvertCheckBoxIndeterminateLeaveChanged));

		/// <summary>
		/// Für angefügte Checkboxen die Highlight-Funktionalität aktiv schalten.
		/// </summary>
		/// <param name="d">Checkbox-Ctrl auf dem die Highlight-Eigenschaft aktiviert wurde.</param>
		/// <param name="e">DP-Changed-Event-Infos.</param>
		private static void OnPropertyInvertCheckBoxIndeterminateLeaveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// prüfen ob checkbox vorliegt
			if (d is not CheckBox)
				return;

			// Only a CheckBox gets here; it is already a FrameworkElement, so no further check is
			// needed.
			bool enableHighlight = GetInvertCheckBoxIndeterminateLeave(d);
			var behaviors = Interaction.GetBehaviors(d);
			// At most one CheckBoxIndeterminateLeaveBehavior is kept per CheckBox, or
			// SingleOrDefault throws.
			var viewModelBehavior = behaviors.SingleOrDefault(x => x is CheckBoxIndeterminateLeaveBehavior);

			// löschen, wenn vorhanden aber nicht aktiv
			if (viewModelBehavior != null && !enableHighlight)
				behaviors.Remove(viewModelBehavior);

			// anlegen, wenn nicht vorhanden aber aktiv
			if (viewModelBehavior == null && enableHighlight)
			{
				viewModelBehavior = new CheckBoxIndeterminateLeaveBehavior();
				behaviors.Add(viewModelBehavior);
			}
		}

		/// <summary>
		/// Helper-Get-Wert für Invert-CheckBox-State/ IndeterminateLeave abrufen.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetInvertCheckBoxIndeterminateLeave(DependencyObject obj)
		{
			return (bool)obj.GetValue(InvertCheckBoxIndeterminateLeaveProperty);
		}

		/// <summary>
		/// Helper-Set-Wert für Invert-CheckBox-State/ IndeterminateLeave einstellen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetInvertCheckBoxIndeterminateLeave(DependencyObject obj, bool value)
		{
			obj.SetValue(InvertCheckBoxIndeterminateLeaveProperty, value);
		}

		#endregion

		#region helper for HideWatermarkWhenDisabledBehavior

		/// <summary>
		/// Helper-Property zur Aktivierung von Watermark-Hide Funktionalität bei angefügten Textfelder / ComboBox(es).
		/// </summary>
		public static readonly DependencyProperty HideWatermarkWhenDisabledProperty = DependencyProperty.RegisterAttached("HideWatermarkWhenDisabled", typeof(bool), typeof(BehaviorHelperProperties), new UIPropertyMetadata(false, OnPropertyHideWatermarkWhenDisabledChanged));

		/// <summary>
		/// Für angefügte Text-Felder/ Combobox-Listen die Watermark-Hide Funktionalität aktiv schalten.
		/// </summary>
		/// <param name="d">Textfeld/ Combobox-Ctrl auf dem die Watermark-Hide-Eigenschaft aktiviert wurde.</param>
		/// <param name="e">DP-Changed-Event-Infos.</param>
		private static void OnPropertyHideWatermarkWhenDisabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// prüfen ob textfeld/ combo vorliegt
			FrameworkElement ctrl = null;

			// ist es ein frameworkelement?
			if (d is not FrameworkElement)
				return;

			// As with auto trim, only a TextBox or a ComboBox leaves ctrl non-null; other elements
			// keep the value without a behavior.
			if (d is FrameworkElement)
			{
				// Textfeld/ Combo?
				// ==> ja, dann behavior anlegen
				if (d is TextBox || d is ComboBox)
					ctrl = d as FrameworkElement;
			}

			if (ctrl != null)
			{
				bool enableHighlight = GetHideWatermarkWhenDisabled(d);
				var behaviors = Interaction.GetBehaviors(d);
				// At most one HideWatermarkWhenDisabledBehavior is kept per element.
				var viewModelBehavior = behaviors.SingleOrDefault(x => x is HideWatermarkWhenDisabledBehavior);

				// löschen, wenn vorhanden aber nicht aktiv
				if (viewModelBehavior != null && !enableHighlight)
					behaviors.Remove(viewModelBehavior);

				// anlegen, wenn nicht vorhanden aber aktiv
				if (viewModelBehavior == null && enableHighlight)
				{
					viewModelBehavior = new HideWatermarkWhenDisabledBehavior();
					behaviors.Add(viewModelBehavior);
				}
			}
		}

		/// <summary>
		/// Helper-Get-Wert für ComboBox/TextBox-Watermark-Hide abrufen.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetHideWatermarkWhenDisabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(HideWatermarkWhenDisabledProperty);
		}

		/// <summary>
		/// Helper-Set-Wert für ComboBox/TextBox-Watermark-Hide einstellen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetHideWatermarkWhenDisabled(DependencyObject obj, bool value)
		{
			obj.SetValue(HideWatermarkWhenDisabledProperty, value);
		}

		#endregion

		#region helper for EnterKeyBehavior

		/// <summary>
		/// Helper-Property zur Steuerung des Verhaltens von Enter-Keys (zyklischer Tab-Fokuswechsel).
		/// </summary>
		public static readonly DependencyProperty EnterTabToNextProperty = DependencyProperty.RegisterAttached("EnterTabToNext", typeof(bool), typeof(BehaviorHelperProperties), new UIPropertyMetadata(false, OnPropertyEnterKeyBehaviorChanged));

		/// <summary>
		/// Helper-Get-Wert für Enter-Tab abrufen.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetEnterTabToNext(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnterTabToNextProperty);
		}

		/// <summary>
		/// Helper-Set-Wert für Enter-Tab einstellen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetEnterTabToNext(DependencyObject obj, bool value)
		{
			obj.SetValue(EnterTabToNextProperty, value);
		}


		/// <summary>
		/// Helper-Property zur Steuerung des Verhaltens von Enter-Keys (Checked-Of-ToggleButtons).
		/// </summary>
		public static readonly DependencyProperty EnterSwitchesCheckedProperty = DependencyProperty.RegisterAttached("EnterSwitchesChecked", typeof(bool), typeof(BehaviorHelperProperties), new UIPropertyMetadata(false, OnPropertyEnterKeyBehaviorChanged));

		/// <summary>
		/// Helper-Get-Wert für Enter-Checked-Changed abrufen.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetEnterSwitchesChecked(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnterSwitchesCheckedProperty);
		}

		/// <summary>
		/// Helper-Set-Wert für Enter-Checked-Changed einstellen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetEnterSwitchesChecked(DependencyObject obj, bool value)
		{
			obj.SetValue(EnterSwitchesCheckedProperty, value);
		}

		/// <summary>
		/// Zentrales EnterKey-Behavior anlegen, wenn sich mindestens eine der beiden Shadow-Props geändert hat.
		/// </summary>
		/// <param name="d">Ctrl, an dem die Behavior-Props geändert wurden.</param>
		/// <param name="e">Event-Infos.</param>
		private static void OnPropertyEnterKeyBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Any FrameworkElement qualifies, but EnterKeyBehavior only acts on keys whose
			// original source is a Control.
			if (d is FrameworkElement)
			{
				// Both EnterTabToNext and EnterSwitchesChecked share this callback. The behavior
				// stays attached while either flag is true and is removed only when both are
				// false. Example: both flags true, then EnterSwitchesChecked set to false: the
				// behavior stays attached.
				bool enableHighlight = GetEnterTabToNext(d) || GetEnterSwitchesChecked(d);
				var behaviors = Interaction.GetBehaviors(d);
				var viewModelBehavior = behaviors.SingleOrDefault(x => x is EnterKeyBehavior);

				// löschen, wenn vorhanden aber nicht aktiv
				if (viewModelBehavior != null && !enableHighlight)
					behaviors.Remove(viewModelBehavior);

				// anlegen, wenn nicht vorhanden aber aktiv
				if (viewModelBehavior == null && enableHighlight)
				{
					// One EnterKeyBehavior serves both flags, because it reads them at key time.
					viewModelBehavior = new EnterKeyBehavior();
					behaviors.Add(viewModelBehavior);
				}
			}
		}
		#endregion

		#region helper for TextNormalizeLinebreakBehavior

		/// <summary>
		/// Helper-Property zur Steuerung des Verhaltens von Linebreaks in TextBoxes/ AutoSuggestionBoxes.
		/// </summary>
		public static readonly DependencyProperty NormalizeTextLinebreakProperty = DependencyProperty.RegisterAttached("NormalizeTextLinebreak", typeof(bool), typeof(BehaviorHelperProperties), new UIPropertyMetadata(false, OnPropertyTextNormalizeLinebreakBehaviorChanged));

		/// <summary>
		/// Helper-Get-Wert für Linebreak-Normalization abrufen.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool GetNormalizeTextLinebreak(DependencyObject obj)
		{
			return (bool)obj.GetValue(NormalizeTextLinebreakProperty);
		}

		/// <summary>
		/// Helper-Set-Wert für Linebreak-Normalization einstellen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetNormalizeTextLinebreak(DependencyObject obj, bool value)
		{
			obj.SetValue(NormalizeTextLinebreakProperty, value);
		}

		/// <summary>
		/// Behavior anlegen, wenn sich der "NormalizeTextLinebreak"-Wert geändert hat.
		/// </summary>
		/// <param name="d">Ctrl, an dem die Behavior-Props geändert wurden.</param>
		/// <param name="e">Event-Infos.</param>
		private static void OnPropertyTextNormalizeLinebreakBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Any FrameworkElement gets the behavior, not only a TextBox.
			if (d is FrameworkElement)
			{
				bool enableHighlight = GetNormalizeTextLinebreak(d);
				var behaviors = Interaction.GetBehaviors(d);
				// At most one TextNormalizeLinebreakBehavior is kept per element.
				var viewModelBehavior = behaviors.SingleOrDefault(x => x is TextNormalizeLinebreakBehavior);

				// löschen, wenn vorhanden aber nicht aktiv
				if (viewModelBehavior != null && !enableHighlight)
					behaviors.Remove(viewModelBehavior);

				// anlegen, wenn nicht vorhanden aber aktiv
				if (viewModelBehavior == null && enableHighlight)
				{
					viewModelBehavior = new TextNormalizeLinebreakBehavior();
					behaviors.Add(viewModelBehavior);
				}
			}
		}
		#endregion
	}
}
