/*
 * Builds the shell's theme menus and handles theme switching, status and debug display, cleanup on
 * shutdown, and recursive validation of navigator items. CreateColorPalettes reads every
 * ThemeManager theme that carries an "Else.Name" resource into AccentColorMenuData and
 * AppThemeMenuData items. Each item watches the user color settings to keep its IsCurrentColor
 * flag in step. Running an item's ChangeAccentCommand shows a progress dialog, calls
 * ElseThemeManager and, for accent colors, stores the choice in the role-specific user setting,
 * which in turn refreshes every item's flag. ValidateItem walks a navigator subtree children-first
 * and writes each item's Valid/Invalid state.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using ControlzEx.Theming;
using Else.Base.AutoUpdate;
using Else.Base.Settings;
using Else.Base.Validation;
using Else.Controls.Utils;
using Else.Model.SessionData;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;
using System.Windows;
using Else.Main.Views;
using Else.Main.Views.Dialogs;
using IoC = Caliburn.Micro.IoC;

namespace Else.Main.ViewModels
{
    public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
    {
        #region Properties

        /// <summary>
        /// Baut die Menueinträge für die Farbpaletten und das Theme auf
        /// </summary>
        private void CreateColorPalettes()
        {
            // The selected color depends on the user role: SiBe users read UiColorCustomSiBe and
            // non-SiBe users read UiColorCustom, and an empty custom value falls back to the
            // matching AppDefault color. For example, a non-SiBe user with an empty UiColorCustom
            // gets AppDefault.Default.UiColorNormal. CheckIfIsCurrentColor repeats the same
            // choice, so the two must be changed together.
            var _currentColorName = SessionData.HasUserRoleSiBe
                                        ? string.IsNullOrEmpty(User.Default.UiColorCustomSiBe)
                                            ? AppDefault.Default.UiColorSiBe
                                            : User.Default.UiColorCustomSiBe
                                        : string.IsNullOrEmpty(User.Default.UiColorCustom)
                                            ? AppDefault.Default.UiColorNormal
                                            : User.Default.UiColorCustom;

            // Only themes with an "Else.Name" resource are listed. An item counts as current when
            // either its theme name or its Else name equals the selected color name, so the
            // setting may store either form.
            AllAccentColors = new ObservableCollection<AccentColorMenuData>(
                ThemeManager.Current.Themes.Where(a => a.Resources["Else.Name"] != null).Select(
                    a => new AccentColorMenuData(a.Name,
                                                 a.Resources["Else.Name"] as string,
                                                 a.Resources["MahApps.Brushes.Accent"] as System.Windows.Media.Brush,
                                                 isCurrentColor: a.Name == _currentColorName ||
                                                                 a.Resources["Else.Name"].Equals(_currentColorName)
                        )).ToList());
            // The sub-menus split AllAccentColors by the prefix of the Else name, e.g. a theme
            // whose Else name starts with "Metro" lands in MetroAccentColors. A theme whose Else
            // name matches none of the prefixes appears only in AllAccentColors.
            MahAppsAccentColors = new ObservableCollection<AccentColorMenuData>(
                AllAccentColors.Where(a => a.ElseName.StartsWith(@"MahApps")).ToList());
            MetroAccentColors = new ObservableCollection<AccentColorMenuData>(
                AllAccentColors.Where(a => a.ElseName.StartsWith(@"Metro")).ToList());
            Win8CharmAccentColors = new ObservableCollection<AccentColorMenuData>(
                AllAccentColors.Where(a => a.ElseName.StartsWith(@"Win8 Charms")).ToList());
            Win8StartAccentColors = new ObservableCollection<AccentColorMenuData>(
                AllAccentColors.Where(a => a.ElseName.StartsWith(@"Win8 Start")).ToList());
            MaterialAccentColors = new ObservableCollection<AccentColorMenuData>(
                AllAccentColors.Where(a => a.ElseName.StartsWith(@"Material")).ToList());
            FlatUIAccentColors = new ObservableCollection<AccentColorMenuData>(
                AllAccentColors.Where(a => a.ElseName.StartsWith(@"FlatUI")).ToList());
            // The first item matching by theme name or Else name becomes the current color; if
            // none matches, CurrentAccentColor is null.
            CurrentAccentColor = AllAccentColors.Where(a => a.Name == _currentColorName || a.ElseName == _currentColorName).FirstOrDefault();
            // App themes come from the same filtered theme set. The white brush is used as the
            // fill, and the accent brush is passed in the border slot. Because no isCurrentColor
            // is passed, each item's constructor works out its flag from the user settings.
            AppThemes = new ObservableCollection<AppThemeMenuData>(
                ThemeManager.Current.Themes.Where(a => a.Resources["Else.Name"] != null)
                        .Select(a => new AppThemeMenuData(
                                         a.Name,
                                         a.Resources["Else.Name"] as string,
                                         a.Resources["WhiteColorBrush"] as System.Windows.Media.Brush,
                                         a.Resources["MahApps.Brushes.Accent"] as System.Windows.Media.Brush)).ToList<AppThemeMenuData>());
        }

        /// <summary>
        /// This constant false gates ShowStatusInfo.
        /// </summary>
        public bool IsDebug
        {
            get { return false; }
        }

        /// <summary>
        /// The getter ANDs the stored flag with IsDebug, so while IsDebug returns false it reads
        /// false whatever value was set. The setter still stores the value and notifies only when
        /// it actually changes.
        /// </summary>
        public bool ShowStatusInfo
        {
            get { return IsDebug && showStatusInfo; }
            set
            {
                if (!Equals(showStatusInfo, value))
                {
                    showStatusInfo = value;
                    NotifyOfPropertyChange(() => ShowStatusInfo);
                }
            }
        }

        /// <summary>
        /// The toggle reads through the IsDebug-gated getter, so with IsDebug false every call
        /// stores true.
        /// </summary>
        public void SwitchStatusInfo()
        {
            ShowStatusInfo = !ShowStatusInfo;
        }

        /// <summary>
        /// Change notification is raised only when the new text differs under ordinal string
        /// comparison.
        /// </summary>
        public string StatusInfo
        {
            get { return statusInfo; }
            set
            {
                if (!string.Equals(statusInfo, value))
                {
                    statusInfo = value;
                    NotifyOfPropertyChange(() => StatusInfo);
                }
            }
        }

        public string BuildInfo
        {
            get { return buildInfo; }
        }

        #endregion Properties

        #region Disposing

        /// <summary>
        /// Gibt alle Ressourcen frei
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Gibt den nicht verwalteten und wahlweise (disposing == true) auch den verwalteten Speicher des Objektes frei
        /// </summary>
        /// <param name="disposing">True, wenn alle Ressourcen (verwaltete und nicht-verwaltete) freigegeben werden sollen. 
        /// False, wenn nur die nicht-verwalteten freigegeben werden sollen</param>
        protected virtual void Dispose(bool disposing)
        {
            // All cleanup runs inside a single try. An exception from any step skips the steps
            // after it and is swallowed.
            try
            {
                // Each UI state object is disposed only if it was created, so a shell that never
                // set some of them up can still be disposed.
                if (uiStateVisibleWhenDocumentOpened != null) uiStateVisibleWhenDocumentOpened.Dispose();
                if (uiStateNewDocument != null) uiStateNewDocument.Dispose();
                if (uiStateOpenDocument != null) uiStateOpenDocument.Dispose();
                if (uiStateSave != null) uiStateSave.Dispose();
                if (uiStateSaveAs != null) uiStateSaveAs.Dispose();
                if (uiStateSaveAsUnprotected != null) uiStateSaveAsUnprotected.Dispose();
                if (uiStateSaveAsProtected != null) uiStateSaveAsProtected.Dispose();
                if (uiStateCanSaveProtectedOnly != null) uiStateCanSaveProtectedOnly.Dispose();
                if (uiStateSaveSiBe != null) uiStateSaveSiBe.Dispose();
                if (uiStateSaveAsSiBe != null) uiStateSaveAsSiBe.Dispose();
                if (uiStatePrint != null) uiStatePrint.Dispose();
                if (uiStatePrintDraft != null) uiStatePrintDraft.Dispose();
                if (uiStatePrintBlank != null) uiStatePrintBlank.Dispose();
                if (uiStateCheck != null) uiStateCheck.Dispose();
                if (uiStateCreate != null) uiStateCreate.Dispose();
                if (uiStateCreateAndSend != null) uiStateCreateAndSend.Dispose();
                if (uiStateCreateAndSendByMail != null) uiStateCreateAndSendByMail.Dispose();
                if (uiStateCreatePrintOnly != null) uiStateCreatePrintOnly.Dispose();
                if (uiStateHelpBPCreateAndSend != null) uiStateHelpBPCreateAndSend.Dispose();
                if (uiStateHelpSiBeCreateAndSend != null) uiStateHelpSiBeCreateAndSend.Dispose();
                if (uiStateHelpSiBeCreatePrintOnlyWithDeclaration != null) uiStateHelpSiBeCreatePrintOnlyWithDeclaration.Dispose();
                if (uiStateHelpSiBeCreatePrintOnlyWithoutDeclaration != null) uiStateHelpSiBeCreatePrintOnlyWithoutDeclaration.Dispose();
                if (uiStateMovePrev != null) uiStateMovePrev.Dispose();
                if (uiStateMoveNext != null) uiStateMoveNext.Dispose();
                if (uiStateExit != null) uiStateExit.Dispose();
                if (uiStateHelp != null) uiStateHelp.Dispose();
                if (uiStateHelpAsPdf != null) uiStateHelpAsPdf.Dispose();
                if (uiStateTerminate != null) uiStateTerminate.Dispose();
                if (uiStateSettings != null) uiStateSettings.Dispose();
                if (uiStateAbout != null) uiStateAbout.Dispose();

                // Clearing the static provider and ValidatableScreen.ShellBase stops shared static
                // state from still pointing at this shell after it is disposed.
                ValidationResultOrderUtils.ValidationResultOrderProvider = null;

                DocumentModel = null;
                ValidatableScreen.ShellBase = null;

                // The timer is stopped before it is disposed so that no further ticks run during
                // teardown.
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                }

                // A running auto-update is cancelled as the last step.
                AutoUpdater.Cancel();
            }
            catch
            {
                // Beim Shutdown kann hier eine nicht fatale Exception auftreten ("Es gab nicht übereinstimmende Debug
                // und Release-Builds von Log4Net"); diese wird schlicht ignoriert.
            }
        }

        #endregion Disposing

        #region Tools

        private static void TraceLog(Func<string> getMsgAction, bool noCrLF = false)
        {
        }

        #endregion Tools

        #region IValidationResultOrderProvider Members

        /// <summary>
        /// When no display-order table is loaded, every type/property pair gets order 0. Otherwise
        /// the lookup is delegated to the table.
        /// </summary>
        public int GetValidationResultOrder(Type type, string propertyName)
        {
            if (validationResultDisplayOrder == null)
            {
                return 0;
            }

            return validationResultDisplayOrder.GetOrder(type, propertyName);
        }

        #endregion IValidationResultOrderProvider Members

        #region Themes

        /// <summary>
        /// A menu entry for one theme. It derives from DependencyObject so that IsCurrentColor can
        /// be a bindable dependency property that updates the menu's check mark.
        /// </summary>
        public class AccentColorMenuData : DependencyObject
        {
            /// <summary>
            /// Name is the ThemeManager theme name and ElseName is the theme's "Else.Name"
            /// resource; both are compared against the stored color setting.
            /// </summary>
            public AccentColorMenuData(string name = null, string elseName = null, System.Windows.Media.Brush colorBrush = null, System.Windows.Media.Brush borderColorBrush = null, bool? isCurrentColor = null)
            {
                Name = name;
                ElseName = elseName;
                ColorBrush = colorBrush;
                BorderColorBrush = borderColorBrush;
                // An explicit isCurrentColor is taken as given. When it is null, the flag is
                // computed from the current user settings.
                if (isCurrentColor.HasValue)
                {
                    IsCurrentColor = isCurrentColor.Value;
                }
                else
                {
                    CheckIfIsCurrentColor();
                }
                // Every instance subscribes to the shared User.Default settings object, so a saved
                // color change reaches all menu items at once.
                User.Default.PropertyChanged += UserSettingsPropertyChanged;
            }

            protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
            {
                base.OnPropertyChanged(e);
            }

            /// <summary>
            /// Only the two custom color settings trigger a recheck; changes to AppDefault values
            /// are not observed here.
            /// </summary>
            private void UserSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                //Check ob sich eine aktuelle Farbe geändert hat!
                if (e.PropertyName == "UiColorCustomSiBe" || e.PropertyName == "UiColorCustom")
                {
                    CheckIfIsCurrentColor();
                }
            }

            /// <summary>
            /// Applies the same role-based selection as CreateColorPalettes. For example, if a SiBe
            /// user's UiColorCustomSiBe is "Red", only items whose Name or ElseName is "Red" end up
            /// with the flag true, and all others with false.
            /// </summary>
            private void CheckIfIsCurrentColor()
            {
                if (SessionData.HasUserRoleSiBe)
                {
                    var _currentColorName = string.IsNullOrEmpty(User.Default.UiColorCustomSiBe)
                                                ? AppDefault.Default.UiColorSiBe
                                                : User.Default.UiColorCustomSiBe;
                    IsCurrentColor = Name == _currentColorName || ElseName == _currentColorName;
                }
                else
                {
                    var _currentColorName = string.IsNullOrEmpty(User.Default.UiColorCustom)
                                                ? AppDefault.Default.UiColorNormal
                                                : User.Default.UiColorCustom;
                    IsCurrentColor = Name == _currentColorName || ElseName == _currentColorName;
                }
            }
            /// <summary>
            /// Sagt aus, ob die Farbe ausgewählt ist, also die gespeicherte Primäre Farbe der User.Settings ist.
            /// </summary>
            public bool IsCurrentColor
            {
                get { return (bool)GetValue(IsCurrentColorProperty); }
                set { SetValue(IsCurrentColorProperty, value); }
            }

            // Using a DependencyProperty as the backing store for IsCurrentColor.  This enables animation, styling, binding, etc...
            public static readonly DependencyProperty IsCurrentColorProperty =
            DependencyProperty.Register("IsCurrentColor",
                                        typeof(bool),
                                        typeof(AccentColorMenuData),
                                        new UIPropertyMetadata(false));


            public string Name { get; private set; }
            public string ElseName { get; private set; }
            public System.Windows.Media.Brush BorderColorBrush { get; private set; }
            public System.Windows.Media.Brush ColorBrush { get; private set; }

            private System.Windows.Input.ICommand changeAccentCommand;

            /// <summary>
            /// The command is created on first access and cached per item; CanExecute always
            /// returns true.
            /// </summary>
            public System.Windows.Input.ICommand ChangeAccentCommand
            {
                get
                {
                    return this.changeAccentCommand ?? (this.changeAccentCommand =
                        new SimpleCommand
                        {
                            CanExecuteDelegate = x => true,
                            ExecuteDelegate = x => DoChangeTheme(x)
                        });
                }
            }

            /// <summary>
            /// Shows a progress dialog when a ShellView window exists, then applies the accent via
            /// ElseThemeManager.ChangeTheme(Name:) and persists the theme name. Exceptions are
            /// collected and rethrown only after the dialog has been dealt with.
            /// </summary>
            protected async virtual void DoChangeTheme(object sender)
            {
                Exception exception = null;
                MahApps.Metro.Controls.Dialogs.ProgressDialogController progressDialog = null;
                var ShellViewWindow = Application.Current.Windows.OfType<ShellView>().First();

                try
                {
                    // The progress dialog is only requested when a shell window was found;
                    // otherwise progressDialog stays null.
                    progressDialog = ShellViewWindow == null
                        ? null
                        : await ElseDialogManager.ShowProgressDialog(
                            ResourceLib.Properties.Resources.dlg_ShellViewModel_ChangingColorThemeTitle,
                            ResourceLib.Properties.Resources.dlg_ShellViewModel_ChangingColorThemeMessage, 500, false);

                    // The inner try captures a failing theme change so that execution still
                    // reaches the dialog-hiding step below.
                    try
                    {
                        ElseThemeManager.ChangeTheme(Name: Name);

                        // Storing the name in the role-specific setting raises PropertyChanged on
                        // User.Default, which makes every AccentColorMenuData recompute
                        // IsCurrentColor.
                        if (SessionData.HasUserRoleSiBe)
                        {
                            User.Default.UiColorCustomSiBe = Name;
                        }
                        else
                        {
                            User.Default.UiColorCustom = Name;
                        }
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }

                    // Setting progressDialog to null after hiding tells the finally block that no
                    // second hide is needed.
                    await ElseDialogManager.HideProgressDialogAsync(progressDialog);
                    progressDialog = null;
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                finally
                {
                    // The dialog is still set here only if an exception was thrown before the
                    // asynchronous hide completed. In that case it is closed synchronously if it
                    // is still open.
                    if (ShellViewWindow != null && progressDialog != null && progressDialog.IsOpen)
                        ElseDialogManager.HideProgressDialog(progressDialog);
                }

                // The captured exception is rethrown after the dialog has been closed, so a
                // failure never leaves the progress dialog on screen.
                if (exception != null)
                {
                    throw exception;
                }
            }
        }

        /// <summary>
        /// A menu entry for a whole application theme. It shares its constructor, current-flag
        /// logic and command with AccentColorMenuData and differs only in how the theme is applied.
        /// </summary>
        public class AppThemeMenuData : AccentColorMenuData
        {

            public AppThemeMenuData(string name = null, string elseName = null, System.Windows.Media.Brush colorBrush = null, System.Windows.Media.Brush borderColorBrush = null, bool? isCurrentColor = null) : base(name, elseName, colorBrush, borderColorBrush, isCurrentColor)
            {
            }

            /// <summary>
            /// Follows the same dialog and exception flow as the base method, but passes the name
            /// as Theme: instead of Name:. It writes nothing to the user settings, so the
            /// IsCurrentColor flags are not recomputed by this change.
            /// </summary>
            protected override async void DoChangeTheme(object sender)
            {
                Exception exception = null;
                MahApps.Metro.Controls.Dialogs.ProgressDialogController progressDialog = null;
                var ShellViewWindow = Application.Current.Windows.OfType<ShellView>().First();

                try
                {
                    progressDialog = ShellViewWindow == null
                                         ? null
                                         : await ElseDialogManager.ShowProgressDialog("Farbschema wird geändert.", "Bitte warten...",
                                                 500, false);
                    try
                    {
                        ElseThemeManager.ChangeTheme(Theme: Name);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }

                    await ElseDialogManager.HideProgressDialogAsync(progressDialog);
                    progressDialog = null;
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                finally
                {
                    if (ShellViewWindow != null && progressDialog != null && progressDialog.IsOpen)
                        ElseDialogManager.HideProgressDialog(progressDialog);
                }

                if (exception != null)
                {
                    throw exception;
                }
            }
        }
        /// <summary>
        /// Represents a Simple Command class, we use this to fire commands to interact with the ViewModes
        /// </summary>
        public class SimpleCommand : System.Windows.Input.ICommand
        {

            /// <summary>
            /// When either delegate is null, the command behaves as always executable and executing
            /// it does nothing.
            /// </summary>
            public Predicate<Object> CanExecuteDelegate { get; set; }
            public Action<Object> ExecuteDelegate { get; set; }

            public Boolean CanExecute(Object parameter)
            {
                if (CanExecuteDelegate != null)
                    return CanExecuteDelegate(parameter);

                return true; // if there is no can execute default to true
            }

            /// <summary>
            /// Handlers are forwarded to CommandManager.RequerySuggested, so WPF re-queries
            /// CanExecute whenever it suggests a requery rather than on an explicit raise.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add
                {
                    System.Windows.Input.CommandManager.RequerySuggested += value;
                }
                remove
                {
                    System.Windows.Input.CommandManager.RequerySuggested -= value;
                }
            }

            public void Execute(Object parameter)
            {
                if (ExecuteDelegate != null)
                    ExecuteDelegate(parameter);
            }
        }

        #endregion

        #region NAvigationTree
        #region Helpers

        /// <summary>
        /// Validiert einen Navigator-Item rekursiv.
        /// </summary>
        /// <param name="item">Navigator-Item.</param>
        /// <param name="onlyIfUndefined">Im Validierungsergebnis unbestimmte noch nicht validierte Items validieren.</param>
        /// <param name="validateChildren">Kinder validieren.</param>
        /// <param name="skipSelf">Nicht das Navigator-Item selbst validieren (nur rekursive Kinder)</param>
        public void ValidateItem(INavigatorItem item, bool onlyIfUndefined, bool validateChildren, bool skipSelf = false, NavigatorLevel? navigatorLevel = null, bool callSync = false, Action<INavigatorItem> action = null)
        {
            // Children are handled before the item itself, so a parent is validated after its
            // subtree. Recursive calls always include the child itself; navigatorLevel and action
            // are not passed on.
            if (validateChildren && item.Children != null && item.Children.Count > 0)
            {
                foreach (var child in item.Children)
                {
                    // With onlyIfUndefined set, only children still in the Undefined state are
                    // revisited; otherwise every child is revalidated.
                    if ((child.State == ValidationState.Undefined) || (!onlyIfUndefined))
                    {
                        ValidateItem(child, onlyIfUndefined, validateChildren, false, callSync: callSync);
                    }
                }
            }

            // skipSelf lets a caller refresh only the subtree and leave this item's own state
            // unchanged.
            if (!skipSelf)
            {
                if ((item.State == ValidationState.Undefined) || (!onlyIfUndefined))
                {
                    // Items without a validation model for the current DocumentModel keep their
                    // state and do not trigger a parent revalidation.
                    var validationModel = item.GetValidationModel(DocumentModel);
                    if (validationModel != null)
                    {
                        var validator = IoC.Get<IValidator>();
                        ValidationResult result = null;
                        // A property group key restricts validation to that group. The Dummy key
                        // yields a fresh empty ValidationResult instead of running the validator,
                        // and no key at all validates the whole model.
                        if (item.PropertyGroupKey != null)
                        {
                            if (!PropertyGroupKey.Dummy.Equals(item.PropertyGroupKey))
                            {
                                result = validator.ValidateModelProperties(validationModel, item.PropertyGroupKey);
                            }
                            else
                            {
                                result = new ValidationResult();
                            }
                        }
                        else
                        {
                            result = validator.ValidateModel(validationModel, null);
                        }
                        if (result != null)
                        {
                            // The callback passed to SetStateAndValidate revalidates the item it
                            // receives on its own, without children and ignoring its current
                            // state.
                            item.SetStateAndValidate(result.IsValid ? ValidationState.Valid : ValidationState.Invalid, (i) =>
                            {
                                ValidateItem(i, false, false, false, callSync: false);
                            });
                        }
                        // für besonderen Hinweis in MAD-Zahlungsinformationsdetailbereich für Überschreitung von 5 Wohnsitzen bzw. 3 letzten Wohnsitzen
                        CalculateMADWohnsitzeValidationState(item);
                        // A parent with the Dummy key is revalidated after each child. That call
                        // produces an empty result for the parent itself and does not descend into
                        // its children again.
                        if (item.Parent != null && PropertyGroupKey.Dummy.Equals(item.Parent.PropertyGroupKey))
                        {
                            ValidateItem(item.Parent, false, false, false, callSync: false);
                        }
                    }
                }
            }

            // Raised at the end of every call, including each recursive one, so bindings on
            // HasValidTreeValidationResult see the tree's current state.
            NotifyOfPropertyChange(() => HasValidTreeValidationResult);
        }


        #endregion


        #endregion
    }
}
