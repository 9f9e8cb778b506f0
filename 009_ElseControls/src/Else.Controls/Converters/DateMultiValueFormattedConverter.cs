using Else.Base.Types;
using Else.ResourceLib;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    /// <summary>
    /// Converter for formatted Date output
    /// The first value is allways the Date, all other values are the parameter you want to pass extensionally. This set includes the DateFormatKey!
    /// </summary>
    public class DateMultiValueFormattedConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the date. values[1], when present, is a format key that replaces the
        /// parameter.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string formatStr = (string)parameter;
            DateTime? dateValue = null;
            // An empty array returns null before values[0] is read.
            if (values == null || values.Length == 0)
                return null; //avoid Binding problems

            //first values must be the Date
            var dateValueObj = values[0];
            // A values[0] of any other type leaves dateValue null, so the result is null.
            if (dateValueObj is DateTime?)
                dateValue = (DateTime?)dateValueObj;
            else if (dateValueObj is DateTime)
                dateValue = (DateTime)dateValueObj;
            else if (dateValueObj is Date)
                dateValue = (DateTime)(Date)dateValueObj;

            // values[1] must be a string or null, or the cast throws.
            string dateFormatKey = values.Length > 1 ? (String)values[1] : null;

            //special handling for different DateFormatKey values
            if (!string.IsNullOrEmpty(dateFormatKey))
            {
                //overwrite formatStr (parameter) with the DateFormat
                formatStr = GetDateFormatString(dateFormatKey);
            }
            else if (dateValue.HasValue)
            {
                // Without a key, the parameter must not be null here. A day other than 1 falls
                // back to the short date pattern unless the parameter shows dd. Otherwise, a month
                // other than January falls back to month/year unless the parameter shows MM.
                if (dateValue.Value.Day != 1 && !formatStr.Contains("dd"))
                {
                    formatStr = "d";
                }
                else if (dateValue.Value.Month != 1 && !formatStr.Contains("MM"))
                {
                    // The backslash keeps '/' literal instead of using the culture's date
                    // separator.
                    formatStr = @"MM\/yyyy";
                }
            }

            return DateTimeToString(formatStr, dateValue);
        }

        /// <summary>
        /// Get the DateFormattStr for the given formatKey
        /// </summary>
        /// <param name="formatKey">the format string key</param>
        /// <returns>The .NET String.Format Date format string</returns>
        private string GetDateFormatString(String formatKey)
        {
            // Known keys map to fixed patterns. Any other key is used as the pattern itself.
            if (formatKey == "ddmmyyyy")
            {
                return "dd.MM.yyyy";
            }

            if (formatKey == "mmyyyy")
            {
                return @"MM\/yyyy";
            }

            if (formatKey == "yyyy")
            {
                return "yyyy";
            }
            return formatKey;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// converts the given DateTime to a more readable string depending on the defined format string
        /// </summary>
        /// <param name="formatStr">given from xaml as converter param</param>
        /// <param name="selectedDate"></param>
        /// <returns></returns>
        public static string DateTimeToString(string formatStr, DateTime? selectedDate)
        {
            if (!selectedDate.HasValue)
                return null;

            // Formats with the current thread culture, not the converter's culture argument.
            string result = selectedDate.Value.ToString(formatStr);
            return result;
        }
    }
}
