/*
 * Flattens text to one line by replacing each Environment.NewLine with a space. Null passes
 * through, and ConvertBack returns the value unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    [ValueConversion(typeof(String), typeof(String))]
    public class TextRemoveLinebreakConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = (string)value;
            if (result != null)
            {
                // Only the whole platform sequence matches, so on Windows, where it is \r\n, a
                // lone \n stays in the text.
                result = result.Replace(Environment.NewLine, " ");
            }
            return result;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
