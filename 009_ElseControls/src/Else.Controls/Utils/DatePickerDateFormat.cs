/*
 * Attaches date-format behaviour to WPF DatePicker controls through attached properties. Changing
 * DateFormat, UseStrictFormat or IsEndDate queues ApplyDateFormat on the dispatcher, and
 * ApplyDateFormat rebinds the template text box to SelectedDate through a converter and hooks the
 * text box and calendar events. Typed text is checked against per-mode regular expressions by a
 * validation rule. That rule also records which strict pattern the text matched in
 * EnteredDateFormat, and that recorded format then overrides DateFormat when formatting and
 * parsing. Parsed or picked dates are passed to DateTimeFormatHelper's start or end date helpers
 * with the active format string, chosen by IsEndDate.
 */
using Else.Base.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Else.Controls.Utils
{
    /// <summary>
    /// Static holder for the attached properties and their event handlers. The handlers cast their
    /// targets to DatePicker, so these properties only work on DatePicker instances.
    /// </summary>
    public class DatePickerDateFormat
    {
        /// <summary>
        /// The date format mode of a picker, defaulting to undefined. Each change schedules
        /// ApplyDateFormat.
        /// </summary>
        public static readonly DependencyProperty DateFormatProperty = DependencyProperty.RegisterAttached("DateFormat", typeof(DateFormatType), typeof(DatePickerDateFormat), new PropertyMetadata(DateFormatType.undefined, OnDateFormatChanged));

        /// <summary>
        /// Display and parse format strings, keyed first by strict mode and then by format. In
        /// non-strict mode, dynamic maps to "yyyy" rather than a full date. The backslash in
        /// MM\/yyyy makes '/' a literal slash instead of the culture's date separator, so March
        /// 2021 renders as "03/2021" in every culture.
        /// </summary>
        private static readonly Dictionary<bool, Dictionary<DateFormatType, string>> DateFormatStrings = new Dictionary<bool, Dictionary<DateFormatType, string>> {
            { true, new Dictionary<DateFormatType, string> { { DateFormatType.dynamic, "dd.MM.yyyy" }, {DateFormatType.ddmmyyyy, "dd.MM.yyyy" }, { DateFormatType.mmyyyy, @"MM\/yyyy" }, { DateFormatType.yyyy, "yyyy" } } },
            { false, new Dictionary<DateFormatType, string> { {DateFormatType.dynamic, "yyyy" }, { DateFormatType.ddmmyyyy, "dd.MM.yyyy" }, { DateFormatType.mmyyyy, @"MM\/yyyy" }, { DateFormatType.yyyy, "yyyy" } } }
        };

        /// <summary>
        /// Input patterns, keyed the same way. Each group is one or two digits followed by '.', '-'
        /// or '/', and the text ends in four digits. Strict ddmmyyyy needs exactly two groups
        /// ("5.3.2021"), strict mmyyyy exactly one ("3-2021") and strict yyyy none ("2021").
        /// Non-strict ddmmyyyy, dynamic and yyyy accept zero to two groups, so all three examples
        /// pass. Non-strict mmyyyy needs one or two groups.
        /// </summary>
        private static readonly Dictionary<bool, Dictionary<DateFormatType, string>> DateFormatRegEx = new Dictionary<bool, Dictionary<DateFormatType, string>> {
            { true, new Dictionary<DateFormatType, string> { { DateFormatType.dynamic, "^([0-9]{1,2}[.\\-\\/]){2}([0-9]{4})$" }, {DateFormatType.ddmmyyyy, @"^([0-9]{1,2}[.\-\/]){2}([0-9]{4})$" }, { DateFormatType.mmyyyy, @"^([0-9]{1,2}[.\-\/]){1}([0-9]{4})$"}, { DateFormatType.yyyy, @"^([0-9]{4})$" } } },
            { false, new Dictionary<DateFormatType, string> { {DateFormatType.dynamic, @"^([0-9]{1,2}[.\-\/]){0,2}([0-9]{4})$" }, { DateFormatType.ddmmyyyy, @"^([0-9]{1,2}[.\-\/]){0,2}([0-9]{4})$" }, { DateFormatType.mmyyyy, @"^([0-9]{1,2}[.\-\/]){1,2}([0-9]{4})$"}, { DateFormatType.yyyy, @"^([0-9]{1,2}[.\-\/]){0,2}([0-9]{4})$" } } }
        };

        public static DateFormatType GetDateFormat(DependencyObject dobj)
        {
            return (DateFormatType)dobj.GetValue(DateFormatProperty);
        }

        public static void SetDateFormat(DependencyObject dobj, DateFormatType value)
        {
            dobj.SetValue(DateFormatProperty, value);
        }

        /// <summary>
        /// Holds a DateFormatType name as text, written by the validation rule and by the
        /// calendar-closed handler. When it parses to a non-zero value, it replaces DateFormat and
        /// forces strict mode in GetDefaultOrEnteredDateFormatStr. An empty value leaves the
        /// attached settings in charge.
        /// </summary>
        public static readonly DependencyProperty EnteredDateFormatProperty = DependencyProperty.RegisterAttached("EnteredDateFormat", typeof(string), typeof(DatePickerDateFormat), new PropertyMetadata(null, OnEnteredDateFormatChanged));

        public static string GetEnteredDateFormat(DependencyObject dobj)
        {
            return (string)dobj.GetValue(EnteredDateFormatProperty);
        }

        public static void SetEnteredDateFormat(DependencyObject dobj, string value)
        {
            dobj.SetValue(EnteredDateFormatProperty, value);
        }

        /// <summary>
        /// Chooses between the strict and non-strict columns of both tables; defaults to true.
        /// </summary>
        public static readonly DependencyProperty UseStrictFormatProperty = DependencyProperty.RegisterAttached("UseStrictFormat", typeof(bool), typeof  (DatePickerDateFormat), new PropertyMetadata(true, OnUseStrictFormatChanged));

        public static bool GetUseStrictFormat(DependencyObject dobj)
        {
            return (bool)dobj.GetValue(UseStrictFormatProperty);
        }

        public static void SetUseStrictFormat(DependencyObject dobj, bool value)
        {
            dobj.SetValue(UseStrictFormatProperty, value);
        }

        /// <summary>
        /// When true, parsed text is passed to GetEndDate instead of GetStartDate, and selections
        /// made outside the calendar drop-down are adjusted to their end date.
        /// </summary>
        public static readonly DependencyProperty IsEndDateProperty = DependencyProperty.RegisterAttached("IsEndDate", typeof(bool), typeof(DatePickerDateFormat), new PropertyMetadata(false, OnIsEndDateChanged));

        public static bool GetIsEndDate(DependencyObject dobj)
        {
            return (bool)dobj.GetValue(IsEndDateProperty);
        }

        public static void SetIsEndDate(DependencyObject dobj, bool value)
        {
            dobj.SetValue(IsEndDateProperty, value);
        }

        /// <summary>
        /// The cast throws if the property is set on anything other than a DatePicker. Design-mode
        /// rendering skips all wiring.
        /// </summary>
        private static void OnDateFormatChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            DatePicker datePicker = (DatePicker)dobj;

            if (DesignerProperties.GetIsInDesignMode(datePicker))
            {
                return;
            }

            // Deferred at Loaded priority instead of run inside the property callback. Setting
            // several properties in XAML therefore queues one ApplyDateFormat call per change, and
            // ApplyDateFormat detaches its handlers first so these repeated calls do not stack
            // them.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action<DatePicker>(ApplyDateFormat), datePicker);
        }

        private static void OnEnteredDateFormatChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            DatePicker datePicker = (DatePicker)dobj;

            if (DesignerProperties.GetIsInDesignMode(datePicker))
            {
                return;
            }
        }

        /// <summary>
        /// Same deferral as OnDateFormatChanged, because the strict flag changes both the display
        /// format and the accepted patterns.
        /// </summary>
        private static void OnUseStrictFormatChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            DatePicker datePicker = (DatePicker)dobj;

            if (DesignerProperties.GetIsInDesignMode(datePicker))
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action<DatePicker>(ApplyDateFormat), datePicker);
        }

        /// <summary>
        /// Same deferral as OnDateFormatChanged, so the end-date flag reaches the parsing and
        /// selection handlers.
        /// </summary>
        private static void OnIsEndDateChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            DatePicker datePicker = (DatePicker)dobj;

            if (DesignerProperties.GetIsInDesignMode(datePicker))
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action<DatePicker>(ApplyDateFormat), datePicker);
        }

        private static void TextBoxPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _ = (TextBox)sender;
        }

        private static void TextBoxOnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// While the drop-down is open, focus is moving into the calendar, so the text is not
        /// checked yet. Otherwise invalid text marks the event handled, which cancels the focus
        /// change and keeps the user in the box.
        /// </summary>
        private static void TextBoxPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (((DatePicker)((TextBox)sender).TemplatedParent).IsDropDownOpen)
            {
                return;
            }

            if (!ValidateDateTimeTextBox(sender, true))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Once focus has actually left, invalid text is cleared instead of kept. The following
        /// parse then turns the empty text into a null SelectedDate, because StringToDateTime
        /// returns null for blank input.
        /// </summary>
        private static void TextBoxOnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            DatePicker datePicker = (DatePicker)textBox.TemplatedParent;
            if (!datePicker.IsDropDownOpen)
            {
                if (!ValidateDateTimeTextBox(sender, false))
                {
                    textBox.Text = string.Empty;
                }
            }

            ParseDateTimeTextBox(sender);
        }

        /// <summary>
        /// Enter commits the typed text without leaving the box. Marking it handled stops the key
        /// from reaching other handlers, such as a default button. Every other key passes through
        /// untouched.
        /// </summary>
        private static void TextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            else
            {
                e.Handled = true;
            }

            TextBox textBox = (TextBox)sender;
            string dateStr = textBox.Text;

            // Invalid text keeps focus and shows the error, and SelectedDate stays unchanged.
            if (!ValidateDateTimeTextBox(textBox, true))
            {
                return;
            }

            ParseDateTimeTextBox(sender);
        }

        /// <summary>
        /// Rewrites the box with the current selection in the active format before the user picks
        /// from the calendar.
        /// </summary>
        private static void DatePickerOnCalendarOpened(object sender, RoutedEventArgs e)
        {
            DatePicker datePicker = (DatePicker)sender;

            TextBox textBox = GetTemplateTextBox(datePicker);
            string formatStr = GetDefaultOrEnteredDateFormatStr(datePicker);

            textBox.Text = DatePickerDateTimeConverter.DateTimeToString(formatStr, datePicker.SelectedDate);
        }

        /// <summary>
        /// A date picked from the calendar is a specific value, so dynamic or zero formats are
        /// recorded as ddmmyyyy. Any other format is recorded as itself. Because a recorded format
        /// forces strict mode, a non-strict dynamic picker switches from "yyyy" to "dd.MM.yyyy"
        /// display after a pick.
        /// </summary>
        private static void DatePickerOnCalendarClosed(object sender, RoutedEventArgs e)
        {
            DatePicker datePicker = (DatePicker)sender;

            DateFormatType format = GetDateFormat(datePicker);
            if (format == DateFormatType.dynamic || format == 0)
            {
                format = DateFormatType.ddmmyyyy;
            }

            SetEnteredDateFormat(datePicker, format.ToString());

            TextBox textBox = GetTemplateTextBox(datePicker);
            textBox.Text = DatePickerDateTimeConverter.DateTimeToString(GetDefaultOrEnteredDateFormatStr(datePicker), datePicker.SelectedDate);

            // Moves the pick to the date GetEndDate computes for the active format string. This
            // block checks only whether a date is selected, not IsEndDate.
            if (datePicker.SelectedDate != null)
            {
                DateTime selectedDate = datePicker.SelectedDate.Value;
                string formatStr = GetDefaultOrEnteredDateFormatStr(datePicker);
                DateTime? endDate = Else.Base.Utils.DateTimeFormatHelper.GetEndDate(selectedDate, formatStr);
                // Assigning only when the calendar day differs avoids another SelectedDateChanged
                // round for a date that already matches.
                if (endDate.Value.Date != selectedDate.Date)
                {
                    datePicker.SelectedDate = endDate;
                }
            }
        }

        /// <summary>
        /// Applies the end-date adjustment to selections that did not come from the open drop-down,
        /// such as bound values or parsed text. The calendar-closed handler covers picks.
        /// </summary>
        private static void DatePickerSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DatePicker datePicker = (DatePicker)sender;

            if (datePicker.SelectedDate == null)
            {
                return;
            }

            bool isEndDate = GetIsEndDate(datePicker);
            if (!isEndDate)
            {
                return;
            }

            if (!datePicker.IsDropDownOpen)
            {
                DateTime selectedDate = datePicker.SelectedDate.Value;
                string formatStr = GetDefaultOrEnteredDateFormatStr(datePicker);
                DateTime? endDate = Else.Base.Utils.DateTimeFormatHelper.GetEndDate(selectedDate, formatStr);
                if (endDate.Value.Date != selectedDate.Date)
                {
                    // This assignment re-enters the handler. The date comparison above is what
                    // ends the cycle once the selection already sits on its computed end date.
                    datePicker.SelectedDate = endDate;
                }
            }
        }

        /// <summary>
        /// Resolves the format string used for display and parsing. Example: DateFormat dynamic,
        /// UseStrictFormat false and nothing entered gives "yyyy". After the user types "5.3.2021",
        /// the validation rule records "ddmmyyyy", so the result becomes "dd.MM.yyyy". Text that
        /// fails to parse, or parses to zero, leaves the attached values in use.
        /// </summary>
        private static string GetDefaultOrEnteredDateFormatStr(DependencyObject dobj)
        {
            DateFormatType format = GetDateFormat(dobj);
            bool strictMode = GetUseStrictFormat(dobj);

            string enteredDateFormat = GetEnteredDateFormat(dobj);
            if (!string.IsNullOrEmpty(enteredDateFormat))
            {
                DateFormatType enteredDateFormatType = DateFormatType.undefined;
                if (Enum.TryParse(enteredDateFormat, out enteredDateFormatType) && enteredDateFormatType != 0)
                {
                    format = enteredDateFormatType;
                    strictMode = true;
                }
            }

            return GetDateFormatString(format, strictMode);
        }

        /// <summary>
        /// Rebinds the template text box to the ancestor picker's SelectedDate. Source updates
        /// happen on focus loss, and the converter receives the picker itself as its parameter so
        /// it can read the attached properties.
        /// </summary>
        private static void ApplyDateFormat(DatePicker datePicker)
        {
            TextBox textBox = GetTemplateTextBox(datePicker);
            Binding datePickerBinding = new Binding(CSUtils.PN<DateTime?>(() => datePicker.SelectedDate))
            {
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                RelativeSource = new RelativeSource { AncestorType = typeof(DatePicker) },
                Converter = new DatePickerDateTimeConverter(),
                ConverterParameter = datePicker
            };

            textBox.SetBinding(TextBox.TextProperty, datePickerBinding);

            // Every handler is removed before it is added, so each one is attached once however
            // many times this method runs. Removing a handler that was never attached does
            // nothing.
            try
            {
                textBox.PreviewKeyDown -= new KeyEventHandler(TextBoxOnPreviewKeyDown);
                textBox.PreviewGotKeyboardFocus -= new KeyboardFocusChangedEventHandler(TextBoxPreviewGotKeyboardFocus);
                textBox.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(TextBoxOnGotKeyboardFocus);
                textBox.PreviewLostKeyboardFocus -= new KeyboardFocusChangedEventHandler(TextBoxPreviewLostKeyboardFocus);
                textBox.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(TextBoxOnLostKeyboardFocus);
                
                datePicker.CalendarOpened -= new RoutedEventHandler(DatePickerOnCalendarOpened);
                datePicker.CalendarClosed -= new RoutedEventHandler(DatePickerOnCalendarClosed);
                datePicker.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(DatePickerSelectedDateChanged);
            } catch
            {
            }

            textBox.PreviewKeyDown += new KeyEventHandler(TextBoxOnPreviewKeyDown);
            textBox.PreviewGotKeyboardFocus += new KeyboardFocusChangedEventHandler(TextBoxPreviewGotKeyboardFocus);
            textBox.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(TextBoxOnGotKeyboardFocus);
            textBox.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(TextBoxPreviewLostKeyboardFocus);
            textBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(TextBoxOnLostKeyboardFocus);

            datePicker.CalendarOpened += new RoutedEventHandler(DatePickerOnCalendarOpened);
            datePicker.CalendarClosed += new RoutedEventHandler(DatePickerOnCalendarClosed);
            datePicker.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(DatePickerSelectedDateChanged);

            GetTemplateButton(datePicker);
        }

        private static ButtonBase GetTemplateButton(DatePicker datePicker)
        {
            return (ButtonBase)datePicker.Template.FindName("PART_Button", datePicker);
        }

        /// <summary>
        /// ApplyTemplate makes sure the named part exists even before the picker has been shown. A
        /// template without PART_TextBox yields null here.
        /// </summary>
        private static TextBox GetTemplateTextBox(Control control)
        {
            control.ApplyTemplate();
            return (TextBox)control.Template.FindName("PART_TextBox", control);
        }

        /// <summary>
        /// Writes the parsed text straight into SelectedDate. Unparsable, non-blank text keeps the
        /// previous date, as StringToDateTime decides.
        /// </summary>
        private static void ParseDateTimeTextBox(object sender)
        {
            TextBox textBox = (TextBox)sender;
            string dateStr = textBox.Text;

            DatePicker datePicker = (DatePicker)textBox.TemplatedParent;
            datePicker.SelectedDate = DatePickerDateTimeConverter.StringToDateTime(datePicker, dateStr);
        }

        /// <summary>
        /// Checks the box's text with a rule built from the current attached values. As a side
        /// effect, the rule records EnteredDateFormat on the picker. When keepFocusInTextBox is
        /// true, a failure pulls keyboard focus back to the box.
        /// </summary>
        private static bool ValidateDateTimeTextBox(object sender, bool keepFocusInTextBox)
        {
            TextBox textBox = (TextBox)sender;
            string dateStr = textBox.Text;

            DatePicker datePicker = (DatePicker)textBox.TemplatedParent;

            DateFormatType format = GetDateFormat(datePicker);
            bool strictMode = GetUseStrictFormat(datePicker);
            bool isEndDate = GetIsEndDate(datePicker);

            DatePickerDateTimeValidationRule valRule = null;
            if (Validation.GetHasError(datePicker))
            {
                foreach (ValidationError verror in Validation.GetErrors(datePicker))
                {
                    if ((object)verror.RuleInError != null && verror.RuleInError is DatePickerDateTimeValidationRule)
                    {
                        valRule = (DatePickerDateTimeValidationRule)verror.RuleInError;
                    }
                }
            }

            valRule = new DatePickerDateTimeValidationRule(datePicker, format, strictMode);
            ValidationResult valResult = valRule.Validate(dateStr, CultureInfo.CurrentCulture);

            bool valid = valResult.IsValid;
            if (!valid && keepFocusInTextBox)
            {
                Keyboard.Focus(textBox);
            }

            // When SelectedDate is bound, a failure is marked on that binding, so the picker shows
            // the rule's error message. A success does not clear existing errors here.
            BindingExpression expr = datePicker.GetBindingExpression(DatePicker.SelectedDateProperty);
            if (expr != null)
            {
                if (!valid)
                {
                    var e = new ValidationError(valRule, expr);
                    e.ErrorContent = valResult.ErrorContent;
                    Validation.MarkInvalid(expr, e);
                }
            }

            return valid;
        }

        /// <summary>
        /// Blank text counts as valid, so it can clear the date. A zero format accepts anything.
        /// Otherwise the configured pattern decides. Example: strict mmyyyy accepts "3/2021" but
        /// rejects "2021".
        /// </summary>
        private static bool ValidateDateTime(string dateStr, DateFormatType format, bool strictMode)
        {
            if (String.IsNullOrWhiteSpace(dateStr))
            {
                return true;
            }

            if (format == 0)
            {
                return true;
            }

            Regex regex = new Regex(GetDateFormatRegEx(format, strictMode));
            return regex.IsMatch(dateStr);
        }

        /// <summary>
        /// Combinations missing from the table, such as undefined, fall back to day-month-year.
        /// </summary>
        private static string GetDateFormatString(DateFormatType format, bool strictMode)
        {
            if (!DateFormatStrings.ContainsKey(strictMode) || !DateFormatStrings[strictMode].ContainsKey(format))
            {
                return "dd.MM.yyyy";
            }

            return DateFormatStrings[strictMode][format];
        }

        private static string GetDateFormatRegEx(DateFormatType format, bool strictMode)
        {
            if (!DateFormatRegEx.ContainsKey(strictMode) || !DateFormatRegEx[strictMode].ContainsKey(format))
            {
                return "dd.MM.yyyy";
            }

            return DateFormatRegEx[strictMode][format];
        }

        private static void AddTextBoxBindingValidationRule(TextBox textBox)
        {
            Binding datePickerBinding = textBox.GetBindingExpression(TextBox.TextProperty).ParentBinding;

            DatePicker datePicker = (DatePicker)textBox.TemplatedParent;
            DateFormatType format = GetDateFormat(datePicker);
            bool strictMode = GetUseStrictFormat(datePicker);
            bool isEndDate = GetIsEndDate(datePicker);

            datePickerBinding.ValidationRules.Add(new DatePickerDateTimeValidationRule(datePicker, format, strictMode));
        }

        private static void RemoveTextBoxBindingValidationRule(TextBox textBox)
        {
            Binding datePickerBinding = textBox.GetBindingExpression(TextBox.TextProperty).ParentBinding;

            for (int i = 0; i < datePickerBinding.ValidationRules.Count; i++)
            {
                if (datePickerBinding.ValidationRules[i] is DatePickerDateTimeValidationRule)
                {
                    datePickerBinding.ValidationRules.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Converts between the picker's nullable date and the box's text, using the format
        /// resolved for the picker passed as the converter parameter.
        /// </summary>
        private class DatePickerDateTimeConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                DatePicker datePicker = (DatePicker)parameter;

                TextBox textBox = GetTemplateTextBox(datePicker);
                string formatStr = GetDefaultOrEnteredDateFormatStr(datePicker);

                DateTime? dateTime = (DateTime?)value;
                string dateStr = DateTimeToString(formatStr, dateTime);

                return dateStr;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                string dateStr = (string)value;
                DatePicker datePicker = (DatePicker)parameter;

                string formatStr = GetDefaultOrEnteredDateFormatStr(datePicker);

                return StringToDateTime(datePicker, dateStr);
            }

            /// <summary>
            /// A null date becomes null text, which shows an empty box.
            /// </summary>
            public static string DateTimeToString(string formatStr, DateTime? selectedDate)
            {
                if (selectedDate == null)
                {
                    return null;
                }

                string dateStr = selectedDate.Value.ToString(formatStr);
                return dateStr;
            }

            /// <summary>
            /// Tries an exact parse with the active format first, then a general parse in the
            /// current culture. Example: "03/2021" with "MM\/yyyy" parses exactly to 1 March 2021.
            /// That result then goes to GetEndDate or GetStartDate with the same format string,
            /// depending on IsEndDate.
            /// </summary>
            public static DateTime? StringToDateTime(DatePicker datePicker, string dateStr)
            {
                bool isEndDate = GetIsEndDate(datePicker);

                string formatStr = GetDefaultOrEnteredDateFormatStr(datePicker);

                DateTime dt = new DateTime();
                bool res = DateTime.TryParseExact(dateStr, formatStr, CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dt);

                if (!res)
                {
                    res = DateTime.TryParse(dateStr, CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dt);
                }

                // Failed parsing of non-blank text keeps the current selection rather than
                // clearing it. Blank text yields null, and null skips the start and end adjustment
                // below.
                DateTime? dateTime = res == true ? dt : (string.IsNullOrWhiteSpace(dateStr) ? (DateTime?)null : datePicker.SelectedDate);
                if (dateTime != null)
                {
                    dateTime = isEndDate ? DateTimeFormatHelper.GetEndDate(dateTime, formatStr) : DateTimeFormatHelper.GetStartDate(dateTime, formatStr);
                }

                return dateTime;
            }
        }

        /// <summary>
        /// Validation rule for typed date text. The picker, format and strict flag are captured
        /// when the rule is constructed, so later changes to the attached properties do not affect
        /// an existing instance.
        /// </summary>
        public class DatePickerDateTimeValidationRule : ValidationRule
        {
            private DatePicker datePicker = null;
            private DateFormatType format = DateFormatType.ddmmyyyy;
            private bool strictMode = true;

            public DatePickerDateTimeValidationRule(DatePicker datePicker, DateFormatType format, bool strictMode)
            {
                this.datePicker = datePicker;
                this.format = format;
                this.strictMode = strictMode;
            }

            /// <summary>
            /// Tests the text against the configured pattern. Valid text is then classified against
            /// the strict patterns in order: ddmmyyyy, then mmyyyy, then yyyy. The first match is
            /// written to EnteredDateFormat. Example: "5.3.2021" records ddmmyyyy, "3-2021" records
            /// mmyyyy and "2021" records yyyy. Invalid or unmatched text records an empty string,
            /// which hands control back to DateFormat.
            /// </summary>
            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                // The binding passes text here, so the value is cast directly to string.
                string dateStr = (string)value;

                bool valid = DatePickerDateFormat.ValidateDateTime(dateStr, format, strictMode);

                string format0 = string.Empty;
                if (valid)
                {
                    Regex regex = new Regex(GetDateFormatRegEx(DateFormatType.ddmmyyyy, true));
                    if (regex.IsMatch(dateStr))
                    {
                        format0 = DateFormatType.ddmmyyyy.ToString();
                    }
                    else
                    {
                        regex = new Regex(GetDateFormatRegEx(DateFormatType.mmyyyy, true));
                        if (regex.IsMatch(dateStr))
                        {
                            format0 = DateFormatType.mmyyyy.ToString();
                        }
                        else
                        {
                            regex = new Regex(GetDateFormatRegEx(DateFormatType.yyyy, true));
                            if (regex.IsMatch(dateStr))
                            {
                                format0 = DateFormatType.yyyy.ToString();
                            }
                        }
                    }
                }

                if (datePicker != null)
                {
                    SetEnteredDateFormat(datePicker, format0);
                }

                // A failure carries the localized resource message. A success carries empty error
                // content.
                return new ValidationResult(valid, !valid ? Else.ResourceLib.Properties.Resources.validation_Datum_unvollstaendig_oder_ungueltig : "");
            }
        }
    }
}
