// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (behaviors:PasswordBoxBindingBehavior.Password, two-way, in FilePasswordDialog.xaml). Not the library's source.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Behaviors
{
    /// <summary>
    /// Attached property <c>Password</c> for a PasswordBox, so that its password can be bound (two-way):
    /// a new value is written into the box, and typing in the box updates the value.
    /// </summary>
    public static class PasswordBoxBindingBehavior
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxBindingBehavior),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnPasswordChanged, HookPasswordBox));

        private static readonly DependencyProperty IsHookedProperty =
            DependencyProperty.RegisterAttached("IsHooked", typeof(bool), typeof(PasswordBoxBindingBehavior), new PropertyMetadata(false));

        public static string GetPassword(DependencyObject obj)
        {
            return (string)obj.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject obj, string value)
        {
            obj.SetValue(PasswordProperty, value);
        }

        // Runs whenever a value is set, also when it equals the current one (so a binding that delivers
        // an empty password still hooks the box); the value itself is not changed.
        private static object HookPasswordBox(DependencyObject d, object baseValue)
        {
            var box = d as PasswordBox;
            if (box != null && !(bool)box.GetValue(IsHookedProperty))
            {
                box.SetValue(IsHookedProperty, true);
                box.PasswordChanged += OnPasswordBoxPasswordChanged;
            }
            return baseValue;
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;
            if (box == null)
            {
                return;
            }
            string newPassword = (string)e.NewValue ?? string.Empty;
            if (box.Password != newPassword)
            {
                box.Password = newPassword;
            }
        }

        private static void OnPasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            if (GetPassword(box) != box.Password)
            {
                box.SetCurrentValue(PasswordProperty, box.Password);
            }
        }
    }
}
