using System;
using System.Globalization;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    /// <summary>
    /// convert bool to one of two values of type T (and back)
    /// </summary>
    public class GenericBooleanConverter<T> : IValueConverter
    {
        /// <summary>
        /// ctor with the values returned for true and false
        /// </summary>
        public GenericBooleanConverter(T trueValue, T falseValue)
        {
            TrueValue = trueValue;
            FalseValue = falseValue;
        }

        public T TrueValue { get; set; }

        public T FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value other than a boolean true, including null or a value of another type,
            // yields FalseValue.
            return value is bool && (bool)value ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a value of type T equal to TrueValue maps back to true; null or any other value
            // gives false.
            return value is T && Equals((T)value, TrueValue);
        }
    }
}
