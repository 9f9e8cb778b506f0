using System;
using System.Globalization;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    /// <summary>
    /// converter for toggle/radio buttons that each stand for one value (the converter parameter);
    /// an empty value counts as DefaultValue
    /// </summary>
    public class ToggleButtonValueConverter : IValueConverter
    {
        public object DefaultValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null bound value is compared as DefaultValue, so the button standing for the
            // default is checked while nothing is set.
            var current = value ?? DefaultValue;
            return current != null && parameter != null && string.Equals(current.ToString(), parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a button turning on writes back. Unchecking leaves the source alone, so the
            // sibling being checked sets the value.
            if (!(value is bool) || !(bool)value || parameter == null)
                return Binding.DoNothing;

            // Enum targets, nullable ones included, get a string parameter parsed into the enum;
            // any other parameter is written back unchanged.
            var valueType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            return valueType.IsEnum && parameter is string ? Enum.Parse(valueType, (string)parameter) : parameter;
        }
    }
}
