/*
 * A DatePicker whose drop-down calendar opens at decade view while IsDrillDownMode is true, so the
 * user drills down from year to month to day. When the calendar closes, keyboard focus goes back
 * to the picker. Each time the picker gains keyboard focus, it raises GotFocus again on its focus
 * scope.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Else.Controls
{
    // https://stackoverflow.com/questions/28946134/how-to-change-the-displaymodve-of-datepicker-calendar
    // https://docs.microsoft.com/en-us/dotnet/api/system.windows.controls.datepicker.calendaropened
    public class DatePickerDrillDown : DatePicker
    {
        /// <summary>
        /// Defaults to true, so drill-down is on unless XAML or code turns it off.
        /// </summary>
        public static readonly DependencyProperty IsDrillDownModeProperty =
            DependencyProperty.Register(nameof(IsDrillDownMode), typeof(bool), typeof(DatePickerDrillDown), new UIPropertyMetadata(true));

        static DatePickerDrillDown()
        {
            // Makes WPF look for an implicit style keyed by this type instead of the base
            // DatePicker style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DatePickerDrillDown), new FrameworkPropertyMetadata(typeof(DatePickerDrillDown)));
        }

        public DatePickerDrillDown()
        {
            CalendarOpened += DatePickerDrillDown_CalendarOpened;
            CalendarClosed += DatePickerDrillDown_CalendarClosed;
        }
        public bool IsDrillDownMode
        {
            get
            {
                return (bool)GetValue(IsDrillDownModeProperty);
            }
            set
            {
                SetValue(IsDrillDownModeProperty, value);
            }
        }

        private void DatePickerDrillDown_CalendarOpened(object sender, RoutedEventArgs e)
        {
            // When the property is false, the calendar keeps its usual month view.
            if (!IsDrillDownMode)
                return;
            var datePicker = sender as DatePicker;
            if (datePicker != null)
            {
                // PART_Popup is the template part holding the calendar. If the template lacks it,
                // or its child is not a Calendar, the display mode is left alone.
                var popup = datePicker.Template.FindName("PART_Popup", datePicker) as Popup;
                if (popup?.Child is Calendar)
                {
                    ((Calendar)popup.Child).DisplayMode = CalendarMode.Decade;
                }
            }
        }
        private void DatePickerDrillDown_CalendarClosed(object sender, RoutedEventArgs e)
        {
            // Without this, focus stays wherever the closed popup left it instead of on the
            // picker.
            Keyboard.Focus(this);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // The event is raised on the enclosing focus scope rather than on the picker itself.
            var focusScope = FocusManager.GetFocusScope(this) as UIElement;
            RoutedEventArgs args = new RoutedEventArgs(GotFocusEvent, this);   //If not raised pressing Tab or Shift-Tab never leave DatePicker
            focusScope.RaiseEvent(args);
        }
    }
}
