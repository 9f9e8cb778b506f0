// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (ValidationFlyOut and HelpFlyOut: IsOpen, IsOpenChanged; the close button in the header). Not the library's source.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A panel that is shown while <see cref="IsOpen"/> is true and collapsed otherwise (see its style in
    /// Themes/Generic.xaml). The window that hosts it decides where it sits.
    /// </summary>
    public class Flyout : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(Flyout),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public static readonly RoutedEvent IsOpenChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(IsOpenChanged), RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(Flyout));

        static Flyout()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Flyout), new FrameworkPropertyMetadata(typeof(Flyout)));
        }

        /// <summary>Whether the flyout is shown.</summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>Raised after <see cref="IsOpen"/> has changed.</summary>
        public event RoutedEventHandler IsOpenChanged
        {
            add { AddHandler(IsOpenChangedEvent, value); }
            remove { RemoveHandler(IsOpenChangedEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_CloseButton") is ButtonBase closeButton)
            {
                closeButton.Click += (sender, e) => IsOpen = false;
            }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Flyout)d).RaiseEvent(new RoutedEventArgs(IsOpenChangedEvent));
        }
    }
}
