/*
 * Converts a value to the binding's target type, using the same steps in both directions. Null and
 * the empty string become the target type's default through CSUtils.GetDefault. Otherwise a
 * Nullable target type is reduced to its underlying type, and System.Convert.ChangeType does the
 * conversion, parsing strings with the current culture.
 */
using Else.Base.Utils;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    /// <summary>
    /// Converter to convert from byte, decimal, float, int, long, sbyte, short, double and uint to a numeric decimal
    /// to get a flicker and error free decimal text editbox
    /// </summary>
    public class NumericConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return CSUtils.GetDefault(targetType);
            var type = value.GetType();
            if (value is string && ((string)value).Equals(""))
                return CSUtils.GetDefault(targetType);
            var realType = targetType;
            if (type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                value = type.GetProperty("Value").GetValue(value, new object[] { });
            // ChangeType cannot target Nullable<T> directly, so the target is reduced to T; e.g.
            // int? becomes int.
            if (targetType.IsGenericType && targetType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                realType = Nullable.GetUnderlyingType(targetType);
            // A value that cannot convert, such as the text "abc" to decimal, makes ChangeType
            // throw.
            return System.Convert.ChangeType(value, realType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return CSUtils.GetDefault(targetType);
            var type = value.GetType();
            if (value is string && ((string)value).Equals(""))
                return CSUtils.GetDefault(targetType);
            var realType = targetType;

            if (type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                value = type.GetProperty("Value").GetValue(value, new object[] { });
            if (targetType.IsGenericType && targetType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                realType = Nullable.GetUnderlyingType(targetType);

            // The reverse direction also reduces Nullable<T> to T and throws the same way on text
            // that cannot convert.
            return System.Convert.ChangeType(value, realType);
        }
    }
}
