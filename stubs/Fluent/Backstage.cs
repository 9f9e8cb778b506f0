// Stand-in for Fluent.Ribbon, written for the Else project from the program's callers
// (Fluent:Backstage as Ribbon.Menu: IsOpen, IsOpenProperty, IsOpenChanged, Loaded). Not the library's source.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Fluent
{
    /// <summary>
    /// The application menu. It shows as a toggle button in the ribbon (style in Themes/Generic.xaml); while
    /// <see cref="IsOpen"/> is true its content covers the content of the window (in the window's adorner layer),
    /// with a back button above it. The back button and Escape close it.
    /// </summary>
    public class Backstage : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(Backstage),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        private BackstageAdorner adorner;

        static Backstage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Backstage), new FrameworkPropertyMetadata(typeof(Backstage)));
        }

        public Backstage()
        {
            Loaded += (sender, e) => UpdateAdorner();
            Unloaded += (sender, e) => RemoveAdorner();
        }

        /// <summary>Whether the menu content is shown.</summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>Raised after <see cref="IsOpen"/> has changed.</summary>
        public event DependencyPropertyChangedEventHandler IsOpenChanged;

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var backstage = (Backstage)d;
            backstage.UpdateAdorner();
            backstage.IsOpenChanged?.Invoke(backstage, e);
        }

        private void UpdateAdorner()
        {
            if (IsOpen && IsLoaded)
            {
                ShowAdorner();
            }
            else
            {
                RemoveAdorner();
            }
        }

        private void ShowAdorner()
        {
            if (this.adorner != null)
            {
                return;
            }
            Window window = Window.GetWindow(this);
            var target = window == null ? null : window.Content as UIElement;
            AdornerLayer layer = target == null ? null : AdornerLayer.GetAdornerLayer(target);
            if (layer == null)
            {
                return;
            }
            this.adorner = new BackstageAdorner(target, this);
            layer.Add(this.adorner);
        }

        private void RemoveAdorner()
        {
            if (this.adorner == null)
            {
                return;
            }
            var layer = VisualTreeHelper.GetParent(this.adorner) as AdornerLayer;
            if (layer != null)
            {
                layer.Remove(this.adorner);
            }
            this.adorner.Release();
            this.adorner = null;
        }
    }
}
