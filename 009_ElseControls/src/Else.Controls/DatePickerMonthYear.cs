/*
 * A DatePicker for choosing a month, or only a year when PickYearOnly is true, without picking a
 * day. Opening the calendar sets it to decade view and subscribes to its DisplayModeChanged. When
 * the user drills down to month view, or to year view in year-only mode, the handler stores the
 * first day of that month or year as the calendar's selection and closes the drop-down. Closing
 * then copies that selection into SelectedDate, unsubscribes the handler and returns keyboard
 * focus to the picker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Else.Controls
{
    public class DatePickerMonthYear : DatePicker
    {
        public static readonly DependencyProperty PickYearOnlyProperty =
            DependencyProperty.Register(nameof(PickYearOnly), typeof(bool), typeof(DatePickerMonthYear), new UIPropertyMetadata(false));

        static DatePickerMonthYear()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DatePickerMonthYear), new FrameworkPropertyMetadata(typeof(DatePickerMonthYear)));
        }

        public DatePickerMonthYear()
        {
            CalendarOpened += DatePickerMonthYear_CalendarOpened;
            CalendarClosed += DatePickerMonthYear_CalendarClosed;
        }
        public bool PickYearOnly
        {
            get
            {
                return (bool)GetValue(PickYearOnlyProperty);
            }
            set
            {
                SetValue(PickYearOnlyProperty, value);
            }
        }


        private void DatePickerMonthYear_CalendarOpened(object sender, RoutedEventArgs e)
        {
            var datePicker = sender as DatePicker;
            if (datePicker != null)
            {
                var popup = datePicker.Template.FindName("PART_Popup", datePicker) as System.Windows.Controls.Primitives.Popup;
                if (popup?.Child is Calendar)
                {
                    ((Calendar)popup.Child).DisplayMode = CalendarMode.Decade;
                }
                // The handler is added on every opening and removed in CalendarClosed, so at most
                // one subscription exists per open and close.
                var x = GetDatePickersCalendar(sender);
                if (x != null)
                    x.DisplayModeChanged += DatePickerMonthYear_Calendar_DisplayModeChanged;
            }
        }
        private void DatePickerMonthYear_CalendarClosed(object sender, RoutedEventArgs e)
        {
            var datePicker = (DatePicker)sender;
            var calendar = GetDatePickersCalendar(sender);
            // The calendar's selection, set by the display-mode handler, becomes the picker's
            // value. If the popup closes before any drill-down, whatever the calendar currently
            // holds is copied.
            datePicker.SelectedDate = calendar.SelectedDate;
            calendar.DisplayModeChanged -= DatePickerMonthYear_Calendar_DisplayModeChanged;
            Keyboard.Focus(this);
        }

        private void DatePickerMonthYear_Calendar_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            var calendar = (Calendar)sender;
            // Clicking a month in year view switches the calendar to Month mode, with DisplayDate
            // inside the clicked month. For example, day 17 of month 5 becomes day 1 of month 5 as
            // the selection.
            if (!PickYearOnly && calendar.DisplayMode == CalendarMode.Month)
            {
                calendar.SelectedDate = GetSelectedCalendarDate(calendar.DisplayDate, PickYearOnly);
                GetCalendarsDatePicker(calendar).IsDropDownOpen = false;
            }
            // In year-only mode the drill-down stops one step earlier: clicking a year in decade
            // view switches to Year mode.
            if (PickYearOnly && calendar.DisplayMode == CalendarMode.Year)
            {
                calendar.SelectedDate = GetSelectedCalendarDate(calendar.DisplayDate, PickYearOnly);
                GetCalendarsDatePicker(calendar).IsDropDownOpen = false;
            }
        }
        private static Calendar GetDatePickersCalendar(object sender)
        {
            var datePicker = (DatePicker)sender;
            // Requires the template to contain PART_Popup holding a Calendar, because both casts
            // are unchecked.
            return (Calendar)((System.Windows.Controls.Primitives.Popup)(datePicker.Template.FindName("PART_Popup", datePicker))).Child;
        }

        private static DatePicker GetCalendarsDatePicker(FrameworkElement child)
        {
            // Walks up logical parents from the calendar to the element named PART_Root. That
            // element's TemplatedParent is the owning DatePicker.
            var parent = (FrameworkElement)child?.Parent;
            if (parent.Name == "PART_Root")
                return (DatePicker)parent.TemplatedParent;
            return GetCalendarsDatePicker(parent);
        }

        private static DateTime? GetSelectedCalendarDate(DateTime? selectedDate, bool pickYearOnly)
        {
            if (!selectedDate.HasValue)
                return null;

            // Truncates to a first day. Year-only sets both month and day to 1; otherwise only the
            // day becomes 1. For example, month 5 day 17 gives month 5 day 1, or month 1 day 1
            // when year-only.
            return pickYearOnly ? new DateTime(selectedDate.Value.Year, 1, 1) : new DateTime(selectedDate.Value.Year, selectedDate.Value.Month, 1);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            var focusScope = FocusManager.GetFocusScope(this) as UIElement;
            RoutedEventArgs args = new RoutedEventArgs(GotFocusEvent, this);   //If not raised pressing Tab or Shift-Tab never leave DatePicker
            focusScope.RaiseEvent(args);
        }
    }
}
