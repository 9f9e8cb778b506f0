/*
 * Converts a YearMonth to a DateTime on the first day of its month, or to its short string, chosen
 * by the binding's target type. Other target types, or values that are not a YearMonth, throw
 * ArgumentException. ConvertBack sends a DateTime through ToYearMonth and a string through
 * YearMonth.Parse, and throws for anything else.
 */
using Else.Base.Types;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    public class YearMonthValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null passes through as null before the target type is checked, so an unset source
            // never throws.
            if (value == null)
                return null;

            if (targetType.Equals(typeof(DateTime)) || targetType.Equals(typeof(DateTime?)))
            {
                if (value is YearMonth)
                {
                    var ym = (YearMonth)value;
                    // Only Year and Month are read, and the day is fixed at 1 and the time at
                    // midnight.
                    return new DateTime(ym.Year, ym.Month, 1);
                }
                else if (value is YearMonth?)
                {
                    var ym = ((YearMonth?)value).Value;
                    return new DateTime(ym.Year, ym.Month, 1);
                }
            }
            else if (targetType == typeof(string))
            {
                if (value is YearMonth)
                {
                    var ym = (YearMonth)value;
                    return ym.ToShortString();
                }
                else if (value is YearMonth?)
                {
                    return ((YearMonth?)value).Value.ToShortString();
                }
            }

            throw new ArgumentException("unknown target type for YearMonth or value is not a YearMonth");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // Null has already returned null above, so only non-null DateTime or string values
            // reach these branches.
            if (value is DateTime)
            {
                return ((DateTime)value).ToYearMonth();
            }
            else if (value is DateTime?)
            {
                return ((DateTime?)value).Value.ToYearMonth();
            }
            else if (value is string)
            {
                return YearMonth.Parse((string)value);
            }


            throw new ArgumentException("value is not a DateTime or DateTime string");
        }
    }
}
