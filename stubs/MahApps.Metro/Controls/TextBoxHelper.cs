// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (TextBoxHelper.Watermark in HideWatermarkWhenDisabledBehavior, 009_ElseControls). Not the library's source.
using System.Windows;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Attached property <c>Watermark</c>: the hint text of a TextBox or ComboBox (shown by the styles that use it).
    /// </summary>
    public static class TextBoxHelper
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.RegisterAttached("Watermark", typeof(string), typeof(TextBoxHelper), new FrameworkPropertyMetadata(null));

        public static string GetWatermark(DependencyObject obj)
        {
            return (string)obj.GetValue(WatermarkProperty);
        }

        public static void SetWatermark(DependencyObject obj, string value)
        {
            obj.SetValue(WatermarkProperty, value);
        }
    }
}
