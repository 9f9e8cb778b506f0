// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (the dialogs in 010_ElseMain: Title, OnLoaded, WaitUntilUnloadedAsync; ElseDialogManager). Not the library's source.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// Base of the dialogs that <see cref="DialogCoordinator"/> shows: a title above the content
    /// (style in Themes/Generic.xaml).
    /// </summary>
    public abstract class BaseMetroDialog : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(BaseMetroDialog), new PropertyMetadata(null));

        static BaseMetroDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseMetroDialog), new FrameworkPropertyMetadata(typeof(BaseMetroDialog)));
        }

        protected BaseMetroDialog()
        {
            Loaded += (sender, e) => OnLoaded();
        }

        /// <summary>The dialog's title, shown above its content.</summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>Called each time the dialog has been loaded (shown).</summary>
        protected virtual void OnLoaded()
        {
        }

        /// <summary>Completes when the dialog has been removed from the window (at once if it is not shown).</summary>
        public Task WaitUntilUnloadedAsync()
        {
            if (!IsLoaded)
            {
                return Task.CompletedTask;
            }
            var tcs = new TaskCompletionSource<object>();
            RoutedEventHandler handler = null;
            handler = (sender, e) =>
            {
                Unloaded -= handler;
                tcs.TrySetResult(null);
            };
            Unloaded += handler;
            return tcs.Task;
        }

        /// <summary>Applies the colour scheme of the settings (Accented: accent background, white text).</summary>
        internal void ApplySettings(MetroDialogSettings settings)
        {
            if (settings != null && settings.ColorScheme == MetroDialogColorScheme.Accented)
            {
                SetResourceReference(BackgroundProperty, "MahApps.Brushes.Accent");
                Foreground = Brushes.White;
            }
        }
    }
}
