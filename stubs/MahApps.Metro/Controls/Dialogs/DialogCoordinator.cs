// Stand-in for MahApps.Metro, written for the Else project from the program's callers
// (DialogCoordinator.Instance in ElseDialogManager: ShowMetroDialogAsync, HideMetroDialogAsync, ShowMessageAsync,
// ShowProgressAsync, GetCurrentDialogAsync). Not the library's source.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// Shows dialogs for a context object. The context is the element a dialog belongs to, or the view model
    /// that is the DataContext of a window (else the application's main window is used). In a
    /// <see cref="MetroWindow"/> the dialog is shown in the window's overlay above the content; in any other
    /// window it is shown in a small window owned by it. All methods may be called from any thread; the work
    /// is done on the UI thread.
    /// </summary>
    public class DialogCoordinator
    {
        private static readonly DialogCoordinator instance = new DialogCoordinator();
        private static readonly List<OpenDialog> openDialogs = new List<OpenDialog>();

        private DialogCoordinator()
        {
        }

        public static DialogCoordinator Instance
        {
            get { return instance; }
        }

        /// <summary>Shows <paramref name="dialog"/>; completes once it is loaded. Hide it with <see cref="HideMetroDialogAsync"/>.</summary>
        public Task ShowMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }
            return OnUiThread(() => ShowAsync(context, dialog, settings ?? new MetroDialogSettings()));
        }

        /// <summary>Removes <paramref name="dialog"/>; does nothing if it is not shown.</summary>
        public Task HideMetroDialogAsync(object context, BaseMetroDialog dialog)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }
            return OnUiThread(() => HideAsync(dialog));
        }

        /// <summary>Shows a message with the buttons of <paramref name="style"/> and answers with the button pressed.</summary>
        public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style, MetroDialogSettings settings)
        {
            return OnUiThread(async () =>
            {
                MetroDialogSettings effective = settings ?? new MetroDialogSettings();
                var dialog = new MessageDialog(title, message, style, effective);
                await ShowAsync(context, dialog, effective);
                MessageDialogResult result = await dialog.Result;
                await HideAsync(dialog);
                return result;
            });
        }

        /// <summary>Shows a progress dialog; the controller closes it.</summary>
        public Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message)
        {
            return OnUiThread(async () =>
            {
                var dialog = new ProgressDialog(title, message);
                await ShowAsync(context, dialog, new MetroDialogSettings());
                return new ProgressDialogController(dialog, () => HideMetroDialogAsync(context, dialog));
            });
        }

        /// <summary>The dialog shown last (and still shown) for the context's window, or null.</summary>
        public Task<TDialog> GetCurrentDialogAsync<TDialog>(object context) where TDialog : BaseMetroDialog
        {
            return OnUiThread(() =>
            {
                Window host = FindHost(context);
                OpenDialog open = openDialogs.LastOrDefault(o => ReferenceEquals(o.Host, host));
                return Task.FromResult(open == null ? null : open.Dialog as TDialog);
            });
        }

        private static async Task ShowAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings)
        {
            if (openDialogs.Any(o => ReferenceEquals(o.Dialog, dialog)))
            {
                throw new InvalidOperationException("The dialog is already shown.");
            }
            Window host = FindHost(context);
            dialog.ApplySettings(settings);
            var open = new OpenDialog { Host = host, Dialog = dialog };
            openDialogs.Add(open);

            var metroWindow = host as MetroWindow;
            if (metroWindow != null && metroWindow.CanHostDialogs)
            {
                metroWindow.AddDialog(dialog);
            }
            else
            {
                open.OwnWindow = CreateDialogWindow(host, dialog);
                open.OwnWindow.Show();
            }

            await WaitUntilLoadedAsync(dialog);
            // Let the caller's synchronous part run first (it may subscribe to DialogManager.DialogOpened).
            await Task.Yield();
            if (!dialog.IsKeyboardFocusWithin)
            {
                dialog.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
            DialogManager.RaiseDialogOpened(host);
        }

        private static Task HideAsync(BaseMetroDialog dialog)
        {
            OpenDialog open = openDialogs.FirstOrDefault(o => ReferenceEquals(o.Dialog, dialog));
            if (open == null)
            {
                return Task.CompletedTask;
            }
            openDialogs.Remove(open);
            if (open.OwnWindow != null)
            {
                open.OwnWindow.Content = null;
                open.OwnWindow.Close();
            }
            else
            {
                ((MetroWindow)open.Host).RemoveDialog(dialog);
            }
            DialogManager.RaiseDialogClosed(open.Host);
            return Task.CompletedTask;
        }

        // A window for hosts that have no dialog overlay. It can only be closed by hiding the dialog,
        // so that the caller always gets its answer.
        private static Window CreateDialogWindow(Window host, BaseMetroDialog dialog)
        {
            var window = new Window
            {
                Content = dialog,
                Width = 800,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            if (host != null && host.IsLoaded)
            {
                window.Owner = host;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            window.SetBinding(Window.TitleProperty, new Binding(nameof(BaseMetroDialog.Title)) { Source = dialog });
            window.Closing += (sender, e) =>
            {
                if (openDialogs.Any(o => ReferenceEquals(o.OwnWindow, window)))
                {
                    e.Cancel = true;
                }
            };
            return window;
        }

        private static Window FindHost(object context)
        {
            var element = context as DependencyObject;
            if (element != null)
            {
                Window window = element as Window ?? Window.GetWindow(element);
                if (window != null)
                {
                    return window;
                }
            }
            Application app = Application.Current;
            if (app != null)
            {
                foreach (Window window in app.Windows)
                {
                    if (context != null && ReferenceEquals(window.DataContext, context))
                    {
                        return window;
                    }
                }
                if (app.MainWindow != null)
                {
                    return app.MainWindow;
                }
            }
            throw new InvalidOperationException("No window was found for the dialog context.");
        }

        private static Task WaitUntilLoadedAsync(FrameworkElement element)
        {
            if (element.IsLoaded)
            {
                return Task.CompletedTask;
            }
            var tcs = new TaskCompletionSource<object>();
            RoutedEventHandler handler = null;
            handler = (sender, e) =>
            {
                element.Loaded -= handler;
                tcs.TrySetResult(null);
            };
            element.Loaded += handler;
            return tcs.Task;
        }

        private static Task OnUiThread(Func<Task> action)
        {
            Dispatcher dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return action();
            }
            return dispatcher.InvokeAsync(action).Task.Unwrap();
        }

        private static Task<T> OnUiThread<T>(Func<Task<T>> action)
        {
            Dispatcher dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return action();
            }
            return dispatcher.InvokeAsync(action).Task.Unwrap();
        }

        private sealed class OpenDialog
        {
            public Window Host;
            public BaseMetroDialog Dialog;
            public Window OwnWindow;
        }
    }
}
