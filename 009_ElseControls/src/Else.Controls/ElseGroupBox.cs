/*
 * A GroupBox that carries a navigator id and derives ShowNavigatorId from it, using the same rule
 * and default pattern as AccordionItem. It refreshes context help whenever keyboard focus enters
 * it. ShowNavigatorId is recomputed whenever NavigatorId, HideNavigatorId or the validity pattern
 * changes.
 */
using Else.Help;
using Else.WpfBase.Utils;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Else.Controls
{
    public class ElseGroupBox : GroupBox
    {
        /// <summary>
        /// Matches ids such as "A1", "7" or "B12.34"; "123", "AB1" and "1." fail.
        /// </summary>
        private const string DefaultShowNavigatorIdValidity = @"^[A-Z]?\d{1,2}(\.\d{1,2})?$";

        public static readonly DependencyProperty NavigatorIdProperty;
        public static readonly DependencyProperty ShowNavigatorIdProperty;
        public static readonly DependencyProperty ShowNavigatorIdValidityProperty;
        public static readonly DependencyProperty HideNavigatorIdProperty;

        static ElseGroupBox()
        {
            NavigatorIdProperty = DependencyProperty.Register("NavigatorId", typeof(string), typeof(ElseGroupBox), new UIPropertyMetadata(null));
            ShowNavigatorIdProperty = DependencyProperty.Register("ShowNavigatorId", typeof(bool), typeof(ElseGroupBox), new UIPropertyMetadata(false));
            // Default pattern for the validity check. Assigning another pattern re-evaluates
            // ShowNavigatorId through OnPropertyChanged.
            ShowNavigatorIdValidityProperty = DependencyProperty.Register("ShowNavigatorIdValidity", typeof(string), typeof(ElseGroupBox), new UIPropertyMetadata(DefaultShowNavigatorIdValidity));
            HideNavigatorIdProperty = DependencyProperty.Register("HideNavigatorId", typeof(bool), typeof(ElseGroupBox), new UIPropertyMetadata(false));
            // The default style is the one keyed by ElseGroupBox, not the plain GroupBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ElseGroupBox), new FrameworkPropertyMetadata(typeof(ElseGroupBox)));
        }

        public ElseGroupBox()
        {
            GotKeyboardFocus += ElseGroupBox_GotKeyboardFocus;
        }

        public string NavigatorId { get => (string)GetValue(NavigatorIdProperty); set => SetValue(NavigatorIdProperty, value); }
        public bool ShowNavigatorId { get => (bool)GetValue(ShowNavigatorIdProperty); set => SetValue(ShowNavigatorIdProperty, value); }
        public string ShowNavigatorIdValidity { get => (string)GetValue(ShowNavigatorIdValidityProperty); set => SetValue(ShowNavigatorIdValidityProperty, value); }
        public bool HideNavigatorId { get => (bool)GetValue(HideNavigatorIdProperty); set => SetValue(HideNavigatorIdProperty, value); }

        private void ElseGroupBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // demonstrate help by enabling the help popup when the focus is on the element with the tag set to a value.
            HelpProvider.UpdateHelp(this);
            // Handled stops the bubbling event at this group box, so enclosing containers do not
            // overwrite the help just set.
            e.Handled = true;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Properties are compared by name. Setting ShowNavigatorId on the next line fires this
            // method again but matches none of the three, so it does not loop.
            if (NavigatorIdProperty.Name.Equals(e.Property.Name) || HideNavigatorIdProperty.Name.Equals(e.Property.Name) || ShowNavigatorIdValidityProperty.Name.Equals(e.Property.Name))
                ShowNavigatorId = !HideNavigatorId && !string.IsNullOrEmpty(NavigatorId) && new Regex(ShowNavigatorIdValidity).IsMatch(NavigatorId);
            base.OnPropertyChanged(e);
        }
    }
}
