/*
 * Turns a file path into a breadcrumb-style string. It splits the path on both directory separator
 * characters and joins the parts with " » ", and ConvertBack returns the value unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    [ValueConversion(typeof(String), typeof(String))]
    public class FilePathSplitConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = (string)value;
            if(result!=null)
            {
                // On Windows, C:\a/b.txt becomes "C: » a » b.txt", and a leading separator gives
                // an empty first part.
                string[] splitted = result.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                result = string.Join(" » ", splitted);
            }
            return result;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
