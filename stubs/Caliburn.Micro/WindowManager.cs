// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// Locates and binds the view of a model, puts it in a window unless it is one, and runs the
    /// model's life cycle with the window: activated before it is shown, asked (IGuardClose)
    /// before it closes, deactivated and closed when it has closed.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        /// <summary>
        /// Caliburn.Micro's ShowDialogAsync also takes an optional settings dictionary whose
        /// entries are set as properties of the window; this stub has no such parameter, so callers
        /// cannot change the window's properties through it.
        /// </summary>
        public async Task<bool?> ShowDialogAsync(object rootModel, object context = null)
        {
            Window window = CreateWindow(rootModel, true, context);
            Window owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
                ?? Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            if (rootModel is IActivate activate)
            {
                await activate.ActivateAsync();
            }

            return window.ShowDialog();
        }

        /// <summary>Shows the root view model's window as the application's main window.</summary>
        internal async Task ShowMainWindowAsync(object rootModel)
        {
            Window window = CreateWindow(rootModel, false, null);
            if (Application.Current != null)
            {
                Application.Current.MainWindow = window;
            }

            if (rootModel is IActivate activate)
            {
                await activate.ActivateAsync();
            }

            window.Show();
        }

        private static Window CreateWindow(object rootModel, bool isDialog, object context)
        {
            UIElement view = ViewLocator.LocateForModel(rootModel, null, context);
            ViewModelBinder.Bind(rootModel, view, context);

            Window window = view as Window;
            if (window == null)
            {
                window = new Window
                {
                    Content = view,
                    DataContext = rootModel,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                };
            }

            if (rootModel is IHaveDisplayName && window.ReadLocalValue(Window.TitleProperty) == DependencyProperty.UnsetValue)
            {
                window.SetBinding(Window.TitleProperty, new Binding(nameof(IHaveDisplayName.DisplayName)) { Mode = BindingMode.OneWay });
            }

            new WindowLifetime(rootModel, window, isDialog);
            return window;
        }

        /// <summary>Ties the model's close guard, close request and deactivation to the window.</summary>
        private sealed class WindowLifetime
        {
            private readonly object model;
            private readonly Window window;
            private readonly bool isDialog;
            private bool closeApproved;
            private bool closed;
            private bool? dialogResult;

            public WindowLifetime(object model, Window window, bool isDialog)
            {
                this.model = model;
                this.window = window;
                this.isDialog = isDialog;

                window.Closing += OnClosing;
                window.Closed += OnClosed;
                if (model is Screen screen)
                {
                    screen.WindowCloser = Close;
                }
            }

            private void Close(bool? result)
            {
                dialogResult = result;
                CloseWindow();
            }

            private void CloseWindow()
            {
                if (closed)
                {
                    return;
                }

                if (isDialog && dialogResult.HasValue)
                {
                    window.DialogResult = dialogResult;
                }
                else
                {
                    window.Close();
                }
            }

            private async void OnClosing(object sender, CancelEventArgs e)
            {
                if (closeApproved || !(model is IGuardClose guard))
                {
                    return;
                }

                // The guard answers asynchronously: hold the window open, close it again once it agrees.
                e.Cancel = true;
                if (await guard.CanCloseAsync(CancellationToken.None))
                {
                    closeApproved = true;
                    await window.Dispatcher.InvokeAsync(CloseWindow);
                }
            }

            private async void OnClosed(object sender, EventArgs e)
            {
                closed = true;
                window.Closing -= OnClosing;
                window.Closed -= OnClosed;
                if (model is Screen screen && screen.WindowCloser == Close)
                {
                    screen.WindowCloser = null;
                }

                if (model is IDeactivate deactivate)
                {
                    await deactivate.DeactivateAsync(true, CancellationToken.None);
                }
            }
        }
    }
}
