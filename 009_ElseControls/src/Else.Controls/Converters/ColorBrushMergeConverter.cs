using Else.Base.Utils;
using Else.ResourceLib;
using Else.Controls.Utils;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Else.Controls.Converters
{
    /// <summary>
    /// merge a color value with a second color (converter parameter) into one color
    /// </summary>
    public class ColorBrushMergeConverter : IValueConverter
    {
        /// <summary>
        /// Lays the bound color over the parameter color. A value that is neither Color nor
        /// BindingProxy counts as Transparent.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {

            //aplha, R,G,B bytes of the first color
            Color color = Colors.Transparent;
            if(value is Color)
            {
                color = (Color)value;
            }
            if(value is BindingProxy)
            {
                // Data must hold a Color, or the cast throws.
                color = (Color)((BindingProxy)value).Data;
            }

            //merge the first color with the second (2nd par can only be an other color!)
            double a1 = ((double)color.A) / (double)255;

            // Without a Color or BindingProxy parameter, the color is laid over opaque white.
            Color colB = Colors.White;
            if (parameter is Color)
            {
                colB = (Color)parameter;
            }
            if (parameter is BindingProxy)
            {
                colB = (Color)((BindingProxy)parameter).Data;
            }
            double a2 = ((double)colB.A) / (double)255;

            // Alpha is a1 + a2·(1 − a1). For example, red 200 at alpha 128 over opaque white gives
            // alpha 255 and red 200·0.502 + 255·0.498 = 227 after truncation.
            byte a = (byte)(255 * (a1 + a2 * ((double)1 - a1)));
            byte r = (byte)((double)color.R * a1 + (double)colB.R * a2 * (1 - a1));
            byte g = (byte)((double)color.G * a1 + (double)colB.G * a2 * (1 - a1));
            byte b = (byte)((double)color.B * a1 + (double)colB.B * a2 * (1 - a1));

            return Color.FromArgb(a, r, g, b);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
