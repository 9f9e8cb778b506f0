/*
 * Converts a Date to a DateTime or to a string, chosen by the binding's target type, and converts
 * back. Convert gives a midnight DateTime when the target is DateTime or DateTime?, and the Date's
 * short string when the target is string. Any other target type, or a value that is not a Date,
 * throws ArgumentException. ConvertBack sends a DateTime through ToDate and a string through
 * Date.Parse.
 */
using Else.Base.Types;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    public class DateValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null passes through as null before the target type is checked, so an unset source
            // never throws.
            if (value == null)
                return null;

            if (targetType.Equals(typeof(DateTime)) || targetType.Equals(typeof(DateTime?)))
            {
                if (value is Date)
                {
                    var d = (Date)value;
                    return new DateTime(d.Year, d.Month, d.Day);
                }
                else if (value is Date?)
                {
                    var d = ((Date?)value).Value;
                    return new DateTime(d.Year, d.Month, d.Day);
                }
            }
            else if (targetType == typeof(string))
            {
                if (value is Date)
                {
                    var d = (Date)value;
                    return d.ToShortString();
                }
                else if (value is Date?)
                {
                    return ((Date?)value).Value.ToShortString();
                }
            }

            // Also reached when the target type matches but the value has another type, e.g. a
            // string bound to a DateTime target.
            throw new ArgumentException("unknown target type for Date or value is not a Date");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            if (value is DateTime)
            {
                return ((DateTime)value).ToDate();
            }
            else if (value is DateTime?)
            {
                return ((DateTime?)value).Value.ToDate();
            }
            else if (value is string)
            {
                return Date.Parse((string)value);
            }


            throw new ArgumentException("value is not a Date or Date string");
        }
    }
}
