/*
 * Maps a null binding value to an EmptyItem placeholder and maps an EmptyItem back to null. Every
 * other value passes through unchanged in both directions.
 */
using Else.Controls.Controls;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Else.Controls.Converters
{
    [ValueConversion(typeof(Object), typeof(Object))]
    public class EmptyItemConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = value;
            if (value == null)
            {
                // A new placeholder is made on each call, so two converted nulls are separate
                // instances.
                result = new EmptyItem();
            }
            return result;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object result = value;
            if (value is EmptyItem)
                result = null;
            return result;
        }
    }
}
