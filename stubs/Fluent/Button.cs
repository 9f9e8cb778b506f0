// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (Fluent:Button in the ribbon XAML; Button.IconProperty/LargeIconProperty with SetResourceReference). Not the library's source.
using System.Windows;

namespace Fluent
{
    /// <summary>A ribbon button: its large icon (else its icon) above its content (style in Themes/Generic.xaml).</summary>
    public class Button : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(object), typeof(Button), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty LargeIconProperty =
            DependencyProperty.Register(nameof(LargeIcon), typeof(object), typeof(Button), new FrameworkPropertyMetadata(null));

        static Button()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(typeof(Button)));
        }

        /// <summary>Small icon (an ImageSource or any content).</summary>
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>Large icon (an ImageSource or any content).</summary>
        public object LargeIcon
        {
            get { return GetValue(LargeIconProperty); }
            set { SetValue(LargeIconProperty, value); }
        }
    }
}
