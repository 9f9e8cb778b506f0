/*
 * Static wrapper around the MahApps dialog coordinator that lets only one dialog at a time be
 * shown against a single registered context object. SetDefaultContext must run before any show
 * method, because each one throws while the context is null. The Show methods poll every 100 ms
 * until IsDialogShown is false, then set the flag, wait for the UI action queue to drain and open
 * their dialog. The flag is cleared in a matching hide method or in a finally block, and each
 * change is passed to HelpProvider and DialogIsShownChanged. EscapeInterception lets Escape close
 * a message dialog with a chosen result.
 */
using Else.Controls;
using Else.Controls.Utils;
using Else.Help;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace Else.Main.Views.Dialogs
    {
    internal class ElseDialogManager
        {
        #region Private Fields

        /// <summary>
        /// Default wait in milliseconds that a progress dialog stays visible before
        /// ShowProgressDialog returns or ExecuteWithProgressDialog runs its action.
        /// </summary>
        internal const int ProgressShowDelay = 500;
        /// <summary>
        /// Default value for the durationMSec parameter of both progress hide methods.
        /// </summary>
        internal const int ProgressHideDelay = 0;
        /// <summary>
        /// Presets built once in the static constructor. Both focus the affirmative button and
        /// animate only when hiding. They differ only in color scheme: Theme for normal dialogs and
        /// Accented for errors.
        /// </summary>
        private static readonly MetroDialogSettings defaultDialogSettings;
        private static readonly MetroDialogSettings errorDialogSettings;

        /// <summary>
        /// Target object passed to DialogCoordinator on every call. It stays null until
        /// SetDefaultContext is called, and while it is null the show methods and
        /// EscapeInterception throw ArgumentNullException.
        /// </summary>
        private static object dlgContext;

        /// <summary>
        /// Backing field for IsDialogShown, which works as the single-dialog lock that the show
        /// methods poll.
        /// </summary>
        private static bool isDialogShown;

        #endregion Private Fields

        #region Static Constructor

        static ElseDialogManager()
            {
            defaultDialogSettings = new()
                {
                ColorScheme = MetroDialogColorScheme.Theme,
                AnimateShow = false,
                AnimateHide = true,
                DefaultButtonFocus = MessageDialogResult.Affirmative
                };

            errorDialogSettings = new()
                {
                ColorScheme = MetroDialogColorScheme.Accented,
                AnimateShow = false,
                AnimateHide = true,
                DefaultButtonFocus = MessageDialogResult.Affirmative
                };

            dlgContext = null;
            // Goes through the property, but because the field already defaults to false no change
            // is detected. Neither HelpProvider nor the event is touched here.
            IsDialogShown = false;
            }

        #endregion Static Constructor

        #region Properties

        /// <summary>
        /// Localized button captions, which fall back to German literals when the resource lookup
        /// returns null.
        /// </summary>
        private static string ButtonLabelYes => ResourceLib.Properties.Resources.const_Button_Yes ?? "Ja";
        private static string ButtonLabelNo => ResourceLib.Properties.Resources.const_Button_No ?? "Nein";
        private static string ButtonLabelOk => ResourceLib.Properties.Resources.const_Button_OK ?? "OK";
        private static string ButtonLabelCancel => ResourceLib.Properties.Resources.const_Button_Cancel ?? "Abbrechen";

        /// <summary>
        /// Assigning the current value again only stores it. Only a real transition updates
        /// HelpProvider.KeepCurrentHelp and raises DialogIsShownChanged with the new value.
        /// </summary>
        public static bool IsDialogShown
            {
            get => isDialogShown;
            set
                {
                var changed = isDialogShown != value;
                isDialogShown = value;
                if (changed)
                    {
                    // Während eines Dialoges Help-Manager nicht deaktivieren
                    HelpProvider.KeepCurrentHelp = IsDialogShown;

                    // Event auslösen
                    DialogIsShownChanged?.Invoke(IsDialogShown);
                    }
                }
            }
        #endregion Properties

        #region Events
        public static event Action<bool> DialogIsShownChanged;
        #endregion Events

        #region Public Methods

        /// <summary>
        /// Registers the object that every later DialogCoordinator call uses as its context.
        /// Passing null makes all later show calls throw.
        /// </summary>
        public static void SetDefaultContext(object context)
            {
            dlgContext = context;
            }
        /// <summary>
        /// Returns a new instance, so callers can change it without altering the shared preset.
        /// Only the color scheme and the two animation flags are copied; DefaultButtonFocus is not.
        /// </summary>
        public static MetroDialogSettings GetDefaultDialogSettings()
            {
            // Kopie anlegen
            return new MetroDialogSettings()
                {
                ColorScheme = defaultDialogSettings.ColorScheme,
                AnimateShow = defaultDialogSettings.AnimateShow,
                AnimateHide = defaultDialogSettings.AnimateHide,
                };
            }
        /// <summary>
        /// Applies the same copying rule as GetDefaultDialogSettings to the accented error preset.
        /// </summary>
        public static MetroDialogSettings GetErrorDialogSettings()
            {
            // Kopie anlegen
            return new MetroDialogSettings()
                {
                ColorScheme = errorDialogSettings.ColorScheme,
                AnimateShow = errorDialogSettings.AnimateShow,
                AnimateHide = errorDialogSettings.AnimateHide,
                };
            }

        /// <summary>
        /// Unlike ShowMessageAsync, this leaves IsDialogShown set when it returns. The flag is
        /// released only by HideMetroDialogAsync, so a dialog shown here must be hidden through the
        /// manager, or later show calls keep polling.
        /// </summary>
        public static async Task ShowMetroDialogAsync(BaseMetroDialog dialog, MetroDialogSettings settings = null)
            {
            // Waits in 100 ms steps, with no timeout, for as long as another dialog holds the
            // flag.
            while (IsDialogShown)
                await Task.Delay(100);

            if (dlgContext == null)
                throw new ArgumentNullException("context");

            // The flag is set before awaiting the UI queue, so callers that arrive in the meantime
            // wait instead of opening a second dialog.
            IsDialogShown = true;

            await 
                    ControlsHelper.WaitUntilUiActionQueueIsEmpty();
             

            await MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance.ShowMetroDialogAsync(dlgContext, dialog, settings ?? defaultDialogSettings);
            }

        /// <summary>
        /// Fire-and-forget hide that callers cannot await. The finally block releases the flag even
        /// when the context is missing or the hide throws.
        /// </summary>
        public static async void HideMetroDialogAsync(BaseMetroDialog dialog)
            {
            try
                {
                if (dlgContext == null)
                    throw new ArgumentNullException("context");

                await MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance.HideMetroDialogAsync(dlgContext, dialog);
                }
            finally
                {
                IsDialogShown = false;
                }
            }
        /// <summary>
        /// Because settings?.X is null only when settings itself is null, a supplied settings
        /// object contributes all three of its values, and the error preset is used only for a null
        /// argument. Returns true only when the OK button closed the dialog.
        /// </summary>
        public static async Task<bool> ShowErrorAsync(string title, string message, MetroDialogSettings settings = null)
            {
            // Custom dialog settings (which will inherit all original settings and overwrite the custom
            // property values.)
            MetroDialogSettings mySettings = new()
                {
                ColorScheme = settings?.ColorScheme ?? errorDialogSettings.ColorScheme,
                AnimateHide = settings?.AnimateHide ?? errorDialogSettings.AnimateHide,
                AnimateShow = settings?.AnimateShow ?? errorDialogSettings.AnimateShow,
                AffirmativeButtonText = ButtonLabelOk,
                DefaultButtonFocus = MessageDialogResult.Affirmative
                };
            return await ShowMessageAsync(title, message, MessageDialogStyle.Affirmative, mySettings) == MessageDialogResult.Affirmative;

            }
        /// <summary>
        /// Builds its settings the same way against the default preset and shows a single OK
        /// button.
        /// </summary>
        public static async Task<bool> ShowOkMessageAsync(string title, string message, MetroDialogSettings settings = null)
            {
            // Custom dialog settings (which will inherit all original settings and overwrite the custom
            // property values.)
            MetroDialogSettings mySettings = new()
                {
                ColorScheme = settings?.ColorScheme ?? defaultDialogSettings.ColorScheme,
                AnimateHide = settings?.AnimateHide ?? defaultDialogSettings.AnimateHide,
                AnimateShow = settings?.AnimateShow ?? defaultDialogSettings.AnimateShow,
                AffirmativeButtonText = ButtonLabelOk,
                DefaultButtonFocus = MessageDialogResult.Affirmative
                };
            return await ShowMessageAsync(title, message, MessageDialogStyle.Affirmative, mySettings) == MessageDialogResult.Affirmative;
            }

        /// <summary>
        /// OK and Cancel buttons; OK returns true, and Cancel or any other result returns false.
        /// </summary>
        public static async Task<bool> ShowOkCancelMessageAsync(string title, string message, MetroDialogSettings settings = null)
            {
            // Custom dialog settings (which will inherit all original settings and overwrite the custom
            // property values.)
            MetroDialogSettings mySettings = new()
                {
                ColorScheme = settings?.ColorScheme ?? defaultDialogSettings.ColorScheme,
                AnimateHide = settings?.AnimateHide ?? defaultDialogSettings.AnimateHide,
                AnimateShow = settings?.AnimateShow ?? defaultDialogSettings.AnimateShow,
                AffirmativeButtonText = ButtonLabelOk,
                NegativeButtonText = ButtonLabelCancel,
                DefaultButtonFocus = MessageDialogResult.Affirmative
                };
            return await ShowMessageAsync(title, message, MessageDialogStyle.AffirmativeAndNegative, mySettings) == MessageDialogResult.Affirmative;
            }

        /// <summary>
        /// Yes and No buttons; Yes returns true and No returns false.
        /// </summary>
        public static async Task<bool> ShowYesNoMessageAsync(string title, string message, MetroDialogSettings settings = null)
            {
            // Custom dialog settings (which will inherit all original settings and overwrite the custom
            // property values.)
            MetroDialogSettings mySettings = new()
                {
                ColorScheme = settings?.ColorScheme ?? defaultDialogSettings.ColorScheme,
                AnimateShow = settings?.AnimateShow ?? defaultDialogSettings.AnimateShow,
                AnimateHide = settings?.AnimateHide ?? defaultDialogSettings.AnimateHide,
                AffirmativeButtonText = ButtonLabelYes,
                NegativeButtonText = ButtonLabelNo,
                DefaultButtonFocus = MessageDialogResult.Affirmative
                };
            return await ShowMessageAsync(title, message, MessageDialogStyle.AffirmativeAndNegative, mySettings) == MessageDialogResult.Affirmative;
            }

        /// <summary>
        /// Three-state result: Yes gives true, No gives false, and the auxiliary Cancel button
        /// gives null. Escape is mapped to FirstAuxiliary through resultOnEscape, so pressing
        /// Escape also returns null.
        /// </summary>
        public static async Task<bool?> ShowYesNoCancelMessageAsync(string title, string message, MetroDialogSettings settings = null)
            {
            // Custom dialog settings (which will inherit all original settings and overwrite the custom
            // property values.)
            MetroDialogSettings mySettings = new()
                {
                ColorScheme = settings?.ColorScheme ?? defaultDialogSettings.ColorScheme,
                AnimateShow = settings?.AnimateShow ?? defaultDialogSettings.AnimateShow,
                AnimateHide = settings?.AnimateHide ?? defaultDialogSettings.AnimateHide,
                AffirmativeButtonText = ButtonLabelYes,
                NegativeButtonText = ButtonLabelNo,
                FirstAuxiliaryButtonText = ButtonLabelCancel,
                DefaultButtonFocus = MessageDialogResult.Affirmative
                };
            MessageDialogResult result = await ShowMessageAsync(title, message, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, mySettings, MessageDialogResult.FirstAuxiliary);

            if (result == MessageDialogResult.FirstAuxiliary)
                return null;

            return result == MessageDialogResult.Affirmative;
            }

        /// <summary>
        /// Central message path used by all the helpers above. It waits for the lock, shows the
        /// dialog and, when asked, routes Escape to resultOnEscape. Afterwards it always clears the
        /// flag and tries to return keyboard focus to the element that had it before the dialog
        /// opened.
        /// </summary>
        public static async Task<MessageDialogResult> ShowMessageAsync(string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null, MessageDialogResult? resultOnEscape = null)
            {
            while (IsDialogShown)
                await Task.Delay(100);

            if (dlgContext == null)
                throw new ArgumentNullException("context");

            // Captured before the dialog takes focus, so the finally block can restore it.
            IInputElement prevCtrl = Keyboard.FocusedElement;
            try
                {
                IsDialogShown = true;

                await 
                        ControlsHelper.WaitUntilUiActionQueueIsEmpty();

                // The task is created here but awaited later, so EscapeInterception can race it
                // against the Escape key.
                Task<MessageDialogResult> dlgTask = MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance.ShowMessageAsync(dlgContext, title, message, style, settings ?? defaultDialogSettings);

                // The interception is created only when resultOnEscape is given. Its constructor
                // subscribes to the library's DialogOpened and DialogClosed events.
                if (resultOnEscape != null)
                    {
                    // Escape-Handler starten
                    using (EscapeInterception escHandler = new())
                        return await escHandler.RunShowDialog(dlgTask, resultOnEscape.Value);
                    }

                return await dlgTask;
                }
            finally
                {
                IsDialogShown = false;

                // Focus is restored only when the old target is a FrameworkElement. Errors while
                // refocusing are swallowed, so they cannot replace the dialog's result or
                // exception.
                if (prevCtrl is FrameworkElement fe)
                    {
                    try
                        {
                        ControlsHelper.TryFocusOnChild(fe);
                        }
                    catch { }
                    }
                }
            }

        /// <summary>
        /// Returns the open controller, which the caller must pass to HideProgressDialog or
        /// HideProgressDialogAsync to close it and release the flag. With autoClose the dialog
        /// closes after durationMSec, e.g. 500 ms by default, and null is returned.
        /// </summary>
        public static async Task<ProgressDialogController> ShowProgressDialog(string title, string message, int durationMSec = ProgressShowDelay, bool autoClose = false)
            {
            while (IsDialogShown)
                await Task.Delay(100);

            if (dlgContext == null)
                throw new ArgumentNullException("context");

            IsDialogShown = true;
            await 
                    ControlsHelper.WaitUntilUiActionQueueIsEmpty();

            // Wait cursor for the whole time the dialog is open; the Closed handler below resets
            // it whenever the controller closes.
            Mouse.OverrideCursor = Cursors.Wait;

            ProgressDialogController controller = await MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance.ShowProgressAsync(dlgContext, title, message);
            controller.Closed += (s, e) => { Mouse.OverrideCursor = null; };
            controller.SetIndeterminate();

            // bissl warten
            await Task.Delay(durationMSec);

            if (autoClose)
                {
                try
                    {
                    // The cursor is cleared here directly rather than left to the Closed handler.
                    // The finally block releases the flag even if closing fails.
                    Mouse.OverrideCursor = null;
                    await controller.CloseAsync();
                    controller = null;
                    }
                finally
                    {
                    IsDialogShown = false;
                    }
                }

            return controller;
            }
        /// <summary>
        /// Synchronous entry point. A null controller returns without touching the flag; otherwise
        /// the close is started without being awaited.
        /// </summary>
        public static void HideProgressDialog(ProgressDialogController controller, int durationMSec = ProgressHideDelay)
            {
            if (controller == null)
                return;

            HideProgressDialogAsync(controller, durationMSec);
            }
        /// <summary>
        /// The return inside try still runs the finally block, so here a null controller does clear
        /// IsDialogShown, unlike in HideProgressDialog.
        /// </summary>
        public static async Task HideProgressDialogAsync(ProgressDialogController controller, int durationMSec = ProgressHideDelay)
            {
            try
                {
                if (controller == null)
                    return;
                await controller.CloseAsync();
                }
            finally
                {
                IsDialogShown = false;
                }
            }

        /// <summary>
        /// Does not poll IsDialogShown first; it sets the flag directly. It shows an indeterminate
        /// progress dialog, waits delayMSec and then runs the action inline. The dialog closes even
        /// if the action throws, and the exception then propagates after the cursor and flag are
        /// reset.
        /// </summary>
        public static async Task ExecuteWithProgressDialog(Action action, string title, string message, int delayMSec = ProgressShowDelay)
            {
            if (dlgContext == null)
                throw new ArgumentNullException("context");

            try
                {
                IsDialogShown = true;
                Mouse.OverrideCursor = Cursors.Wait;
                await
                        ControlsHelper.WaitUntilUiActionQueueIsEmpty();

                ProgressDialogController controller = await MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance.ShowProgressAsync(dlgContext, title, message);
                controller.SetIndeterminate();

                // bissl warten
                await Task.Delay(delayMSec);

                try
                    {
                    // The action runs synchronously at this point, while the progress dialog is
                    // already visible.
                    action.Invoke();
                    }
                finally
                    {
                    await controller.CloseAsync();
                    }
                }
            finally
                {
                Mouse.OverrideCursor = null;
                IsDialogShown = false;
                }
            }
        #endregion Public Methods

        #region Private Methods
        #endregion Private Methods

        /// <summary>
        /// Lets Escape close a message dialog with a preset result. When a dialog opens, a
        /// PreviewKeyDown handler is attached to the coordinator's current dialog. Escape stores
        /// the result, hides that dialog and cancels the token that RunShowDialog watches.
        /// </summary>
        private class EscapeInterception : IDisposable
            {
            CancellationTokenSource cts = new CancellationTokenSource();
            BaseMetroDialog _dialog;
            MessageDialogResult _resultOnEscape;
            MessageDialogResult? _escHandlerResult;

            /// <summary>
            /// The library events fire for any dialog, so these handlers act on the first open and
            /// close after construction, whichever dialog raises them.
            /// </summary>
            public EscapeInterception()
                {
                if (dlgContext == null)
                    throw new ArgumentNullException("context");

                MahApps.Metro.Controls.Dialogs.DialogManager.DialogOpened += OnDialogOpened;
                MahApps.Metro.Controls.Dialogs.DialogManager.DialogClosed += OnDialogClosed;
                }

            public void Dispose()
                {
                }
            void OnDialogOpened(object sender, DialogStateChangedEventArgs e)
                {
                if (dlgContext == null)
                    throw new ArgumentNullException("context");

                // The current dialog is fetched asynchronously on the dispatcher, and only then
                // does it get the key handler. The open handler unsubscribes itself after this
                // first call.
                Application.Current.Dispatcher.InvokeAsync(async () =>
                {
                    _dialog = await MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance.GetCurrentDialogAsync<BaseMetroDialog>(dlgContext);
                    if (_dialog != null)
                        _dialog.PreviewKeyDown += OnPreviewKeyDown;
                });

                MahApps.Metro.Controls.Dialogs.DialogManager.DialogOpened -= OnDialogOpened;
                }
            /// <summary>
            /// Removes the key handler and then this handler itself, so dialogs opened later are
            /// not affected.
            /// </summary>
            void OnDialogClosed(object sender, DialogStateChangedEventArgs e)
                {
                if (_dialog != null)
                    _dialog.PreviewKeyDown -= OnPreviewKeyDown;
                _dialog = null;

                MahApps.Metro.Controls.Dialogs.DialogManager.DialogClosed -= OnDialogClosed;
                }

            void OnPreviewKeyDown(object sender, KeyEventArgs e)
                {
                if (dlgContext == null)
                    throw new ArgumentNullException("context");

                // The result is stored before the token is cancelled, so the watcher loop finds it
                // set as soon as it wakes.
                if (e.Key == Key.Escape)
                    {
                    e.Handled = true;
                    _escHandlerResult = _resultOnEscape;
                    Application.Current.Dispatcher.InvokeAsync(async () =>
                    {
                        if (_dialog != null)
                            await MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance.HideMetroDialogAsync(dlgContext, _dialog);
                    });

                    cts.Cancel();
                    }
                }

            /// <summary>
            /// Runs on a worker thread. A watcher checks every 100 ms for a stored Escape result or
            /// for cancellation. WaitAny returns when either the watcher ends or the dialog task's
            /// continuation has run, and that continuation also cancels the token. A stored Escape
            /// result wins; otherwise dlgTask has already completed and its Result is returned. For
            /// example, Escape with FirstAuxiliary returns FirstAuxiliary whatever value dlgTask
            /// ends with.
            /// </summary>
            public async Task<MessageDialogResult> RunShowDialog(Task<MessageDialogResult> dlgTask, MessageDialogResult resultOnEscape)
                {
                _resultOnEscape = resultOnEscape;
                return await Task.Run(() =>
                {
                    _escHandlerResult = null;
                    CancellationToken token = cts.Token;
                    var tWatch = Task.Run(async () =>
                 {
                     while (_escHandlerResult == null && !token.IsCancellationRequested)
                         {
                         try
                             {
                             await Task.Delay(100, token).ConfigureAwait(false);
                             }
                         catch (TaskCanceledException)
                             { }
                         }
                     return _escHandlerResult;
                 },
                     token);

                    Task.WaitAny(
                        dlgTask.ContinueWith(t => cts.Cancel()),
                        tWatch);

                    return _escHandlerResult ?? dlgTask.Result;
                })
                    .ConfigureAwait(false);
                }
            }
        }
    }
