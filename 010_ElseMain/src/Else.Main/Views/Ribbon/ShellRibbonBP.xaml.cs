/*
 * Connects ribbon commands to a Fluent backstage file menu and to the shell view model. Each
 * CanExecute/Executed pair first calls VisibilityAllowsExecution, then checks a UIStateBehavior
 * flag, and then either calls the view model or selects a backstage tab and opens the menu. Tab
 * selection changes and open-state changes drive the preview content: the print tab loads a draft
 * report PDF, and the create tab first runs ValidateDocumentModelFinally and then loads a final
 * report. Both preview updaters share the isUpdatingPrintPreview guard. The focus and default-tab
 * helpers wait for the storyboard delay and then dispatch back to the UI, and the check button's
 * icon follows the view model's validation properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Else.Base.Utils;
using Else.Controls.Utils;
using Else.Main.ViewModels;
using Else.Main.Views.Dialogs;
using Else.Model.Items;
using Else.ResourceLib;
using Else.ViewModel;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using Fluent;
using MahApps.Metro.Controls.Dialogs;
using Navigator = Else.ViewModel.Navigator;

namespace Else.Main.Views.Ribbon {

    public partial class ShellRibbonBP : Fluent.Ribbon, IShellRibbon {

        #region Nested Types

        /// <summary>
        /// Passed to OpenAppMenu. Each value except Close selects a backstage tab and opens the
        /// menu; Close only closes it.
        /// </summary>
        public enum DialogType {
            New,
            Load,
            Save,
            SaveAs,
            Print,
            Create,
            Close
        }

        #endregion

        #region Fields

        /// <summary>
        /// Resource key currently applied to both icons of rbBtnCheck. The setter compares against
        /// it so an unchanged key does not reset the resource references.
        /// </summary>
        private string currentBtnCheckIcon;
        /// <summary>
        /// Tab taken from the first added item of the last backstage selection change. It is set to
        /// null when that item is not a BackstageTabItem, and SetFocusOnActiveTabItem uses it as
        /// the fallback focus target.
        /// </summary>
        private BackstageTabItem currentBackstageTab;
        /// <summary>
        /// Re-entrancy guard shared by UpdatePrintDlgContent and UpdateCreateDlgContent. It is set
        /// inside try and cleared in finally, so a call arriving while either updater is awaiting
        /// returns at once instead of building a second report.
        /// </summary>
        private bool isUpdatingPrintPreview;

        #endregion

        #region Constructor

        public ShellRibbonBP() {
            InitializeComponent();
            // Copies the ribbon's command and input bindings to the host window on Loaded.
            // Commands raised from elements outside the ribbon route up to the window, not into
            // the ribbon, so they reach these handlers only this way.
            this.Loaded += (sender, e) => {
                Window window = Window.GetWindow(this);
                if (window != null) {
                    if (this.CommandBindings.Count > 0) {
                        window.CommandBindings.AddRange(this.CommandBindings);
                    }
                    if (this.InputBindings.Count > 0) {
                        window.InputBindings.AddRange(this.InputBindings);
                    }
                }
            };
            // The DataContext handler wires up PropertyChanged for the check icon. The backstage
            // handlers keep previews, focus and the default tab in step with the menu.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(ShellRibbon_DataContextChanged);
            this.bsFileMenu.IsOpenChanged += new DependencyPropertyChangedEventHandler(bsFileMenu_IsOpenChanged);
            this.bsFileMenu.Loaded += new RoutedEventHandler(bsFileMenu_Loaded);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns null whenever DataContext is not a ShellViewModel. Several handlers test for
        /// null before using it.
        /// </summary>
        private ShellViewModel ShellViewModel {
            get {
                return this.DataContext as ShellViewModel;
            }
        }

        private string CurrentBtnCheckIcon {
            get {
                return this.currentBtnCheckIcon;
            }
            // SetResourceReference binds the icon to the resource key rather than to a fixed
            // image, so the icon follows later changes to that resource, such as an icon theme
            // switch.
            set {
                if (this.currentBtnCheckIcon != value) {
                    this.rbBtnCheck.SetResourceReference(Fluent.Button.IconProperty, value);
                    this.rbBtnCheck.SetResourceReference(Fluent.Button.LargeIconProperty, value);
                }
                this.currentBtnCheckIcon = value;
            }
        }

        /// <summary>
        /// Reads the backstage open state directly. Changes are reported through
        /// IsAppMenuOpenChanged, which bsFileMenu_IsOpenChanged raises.
        /// </summary>
        public bool IsAppMenuOpen {
            get { return this.bsFileMenu.IsOpen; }
        }
        #endregion

        #region Methods
        #region IShellRibbon
        /// <summary>
        /// Tritt auf, wenn der Wert der IsAppMenuOpen-Eigenschaft geändert wurde.
        /// </summary>
        public event DependencyPropertyChangedEventHandler IsAppMenuOpenChanged;
        /// <summary>
        /// Calls the Executed handlers with null event args. VisibilityAllowsExecution accepts a
        /// null argument, so a hidden or disabled ribbon still blocks these calls. Unknown values
        /// do nothing.
        /// </summary>
        public void OpenAppMenu(DialogType dialogType) {
            switch (dialogType) {
                case DialogType.New:
                this.RibbonOpenNewDialog_Executed(this, null);
                break;
                case DialogType.Load:
                this.RibbonOpenLoadDialog_Executed(this, null);
                break;
                case DialogType.Save:
                this.RibbonOpenSaveDialog_Executed(this, null);
                break;
                case DialogType.SaveAs:
                this.RibbonOpenSaveAsDialog_Executed(this, null);
                break;
                case DialogType.Print:
                this.RibbonOpenPrintDialog_Executed(this, null);
                break;
                case DialogType.Create:
                this.RibbonOpenCreateDialog_Executed(this, null);
                break;
                case DialogType.Close:
                this.CloseAppMenu();
                break;
                default:
                break;
            }
        }
        /// <summary>
        /// Writes IsOpen only when the menu is open. Closing then triggers
        /// bsFileMenu_IsOpenChanged, which closes any open PDF preview.
        /// </summary>
        public void CloseAppMenu() {
            if (this.bsFileMenu.IsOpen) { this.bsFileMenu.IsOpen = false; }
        }
        #endregion

        /// <summary>
        /// Returns false when the ribbon is hidden or disabled. It leaves the event unhandled so
        /// the routed command can keep travelling to other bindings. A null argument comes from
        /// OpenAppMenu.
        /// </summary>
        private bool VisibilityAllowsExecution(ExecutedRoutedEventArgs e) {
            if (this.Visibility != Visibility.Visible || !this.IsEnabled) {
                if (e != null) { e.Handled = false; }
                return false;
            }
            return true;
        }

        /// <summary>
        /// For the same hidden or disabled case, reports CanExecute false but leaves Handled false,
        /// so a binding further along the route can still enable the command. Unlike the Executed
        /// variant, it needs non-null args.
        /// </summary>
        private bool VisibilityAllowsExecution(CanExecuteRoutedEventArgs e) {
            if (this.Visibility != Visibility.Visible || !this.IsEnabled) {
                e.CanExecute = false;
                e.Handled = false;
                return false;
            }
            return true;
        }

        public void RibbonCloseAppMenu_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            this.CloseAppMenu();
        }

        /// <summary>
        /// Enabled only while the backstage is open.
        /// </summary>
        private void RibbonCloseAppMenu_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = this.bsFileMenu.IsOpen;
            e.Handled = true;
        }

        /// <summary>
        /// Selects the tab before opening the menu, so the backstage opens on the New tab rather
        /// than flashing the previous one.
        /// </summary>
        public void RibbonOpenNewDialog_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            this.amBtnNewDlg.IsSelected = true;
            this.bsFileMenu.IsOpen = true;
        }

        private void RibbonOpenNewDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Calls UpdateOpenDlgContent directly because, when the Open tab is already selected, no
        /// selection change fires and the recent-documents list would otherwise stay stale.
        /// </summary>
        public void RibbonOpenLoadDialog_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            bool bBackupSelected = this.amBtnOpenDlg.IsSelected;
            this.amBtnOpenDlg.IsSelected = true;
            this.bsFileMenu.IsOpen = true;
            this.UpdateOpenDlgContent();
        }

        private void RibbonOpenLoadDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Save does not open the backstage. It calls the view model only when the ShellSave UI
        /// state is Enabled, and a missing state counts as false.
        /// </summary>
        public void RibbonOpenSaveDialog_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSave, UIStateFlag.Enabled, false)) {
                if (this.ShellViewModel != null) {
                    this.ShellViewModel.Save();
                }
            }
        }

        private void RibbonOpenSaveDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSave, UIStateFlag.Enabled, false);
            e.Handled = true;
        }

        /// <summary>
        /// Opens the Save tab only when ShellSaveAs is enabled. Like every CanExecute here, its
        /// partner reads the same flag with default false.
        /// </summary>
        public void RibbonOpenSaveAsDialog_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveAs, UIStateFlag.Enabled, false)) {
                bool isDlgSelected = this.amBtnSaveDlg.IsSelected;
                this.amBtnSaveDlg.IsSelected = true;
                this.bsFileMenu.IsOpen = true;
            }
        }

        private void RibbonOpenSaveAsDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveAs, UIStateFlag.Enabled, false);
            e.Handled = true;
        }

        /// <summary>
        /// Selecting the tab and opening the menu can each start a preview refresh through the
        /// selection and open-state handlers. isUpdatingPrintPreview makes any overlapping call
        /// return while one refresh is awaiting.
        /// </summary>
        public void RibbonOpenPrintDialog_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellPrint, UIStateFlag.Enabled, false)) {
                // The selection state is captured before IsSelected is set, so the explicit
                // refresh below runs only when the Print tab was not already the current tab.
                bool isDlgSelected = this.amBtnPrintDlg.IsSelected;
                this.amBtnPrintDlg.IsSelected = true;
                this.bsFileMenu.IsOpen = true;
                if (!isDlgSelected) { //Nur bei EInstieg 
                    this.UpdatePrintDlgContent();
                }
            }
        }

        private void RibbonOpenPrintDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellPrint, UIStateFlag.Enabled, false);
            e.Handled = true;
        }

        /// <summary>
        /// Same flow as Print, but the refresh goes through UpdateCreateDlgContent, which validates
        /// the document before building the final report.
        /// </summary>
        public void RibbonOpenCreateDialog_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellCreate, UIStateFlag.Enabled, false)) {
                bool isDlgSelected = this.amBtnCreateDlg.IsSelected;
                this.amBtnCreateDlg.IsSelected = true;
                this.bsFileMenu.IsOpen = true;
                if (!isDlgSelected) { //Nur bei EInstieg
                    this.UpdateCreateDlgContent();
                }
            }
        }

        private void RibbonOpenCreateDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellCreate, UIStateFlag.Enabled, false);
            e.Handled = true;
        }

        /// <summary>
        /// Moves the view model to the next item only when ShellMoveNext is enabled and a
        /// ShellViewModel is present.
        /// </summary>
        private void RibbonNavigationMoveNext_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellMoveNext, UIStateFlag.Enabled, false)) {
                if (this.ShellViewModel != null) {
                    this.ShellViewModel.MoveNext();
                }
            }
        }

        private void RibbonNavigationMoveNext_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellMoveNext, UIStateFlag.Enabled, false);
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of MoveNext for ShellMovePrev.
        /// </summary>
        private void RibbonNavigationMovePrev_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellMovePrev, UIStateFlag.Enabled, false)) {
                if (this.ShellViewModel != null) {
                    this.ShellViewModel.MovePrev();
                }
            }
        }

        private void RibbonNavigationMovePrev_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellMovePrev, UIStateFlag.Enabled, false);
            e.Handled = true;
        }

        /// <summary>
        /// Only the first added item and the first removed item are considered. For example,
        /// switching from the Print tab to the Create tab closes the print PDF and then starts the
        /// create refresh with its validation.
        /// </summary>
        private void bsFileMenu_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.AddedItems != null && e.AddedItems.Count > 0) {
                BackstageTabItem addedTab = e.AddedItems[0] as BackstageTabItem;
                this.currentBackstageTab = addedTab;
                if (addedTab == null) { return; }
                // RemovedItems is read without a null check, whereas AddedItems is checked.
                BackstageTabItem removedTab = e.RemovedItems.Count > 0 ? e.RemovedItems[0] as BackstageTabItem : null;
                if (this.amBtnPrintDlg.Name == addedTab.Name) {
                    this.UpdatePrintDlgContent();
                }
                if (removedTab != null && this.amBtnPrintDlg.Name == removedTab.Name) {
                    this.appMenuContentPrint.ClosePdf();
                }
                if (this.amBtnCreateDlg.Name == addedTab.Name) {
                    this.UpdateCreateDlgContent();
                }
                if (removedTab != null && this.amBtnCreateDlg.Name == removedTab.Name) {
                    this.appMenuContentCreate.ClosePdf();
                }
                if (this.amBtnOpenDlg.Name == addedTab.Name) {
                    this.UpdateOpenDlgContent();
                }
            }
            // Runs on every selection change, even when nothing was added, so IsCreateDlgActive
            // follows the current tab.
            this.UpdateCreateDialogState();
            //Focus on TabItem Header while having no dialog shown (prevent deadlock because of focus changes while dialog showing)
            //Else (opened by keyboard) set focus on TabItem content
            if (e.AddedItems != null && e.AddedItems.Count > 0) {
                this.SetFocusOnActiveTabItem();
            }
        }

        /// <summary>
        /// Each icon button applies an icon set by name through ElseThemeManager and stores the
        /// same name in the UiIconsCustom user setting.
        /// </summary>
        private void btnChangeIconsColor_Click(object sender, RoutedEventArgs e) {
            ElseThemeManager.ChangeIcons("Color");
            Else.Base.Settings.User.Default.UiIconsCustom = "Color";
        }
        private void btnChangeIconsWin8_Click(object sender, RoutedEventArgs e) {
            ElseThemeManager.ChangeIcons("Win8");
            Else.Base.Settings.User.Default.UiIconsCustom = "Win8";
        }
        private void btnChangeIconsWin10_Click(object sender, RoutedEventArgs e) {
            ElseThemeManager.ChangeIcons("Win10");
            Else.Base.Settings.User.Default.UiIconsCustom = "Win10";
        }

        #region Appmenu Helper
        /// <summary>
        /// Applies the FluentRibbonHelper backstage adjustment once the backstage is loaded.
        /// </summary>
        private void bsFileMenu_Loaded(object sender, RoutedEventArgs e) {
            Else.Main.Utils.FluentRibbonHelper.ApplyFluentRibbonBackstageFix(this, this.bsFileMenu);
        }

        /// <summary>
        /// Filled by ValidateDocumentModelFinally with one entry per nationality failure and passed
        /// to NationalitaetAbweichungDialog. It is reset to null at the start of each validation.
        /// </summary>
        private List<NationalitaetAbweichung> lstNationalitaetAbweichung;

        /// <summary>
        /// Keeps HelpProvider.KeepCurrentHelp equal to the new open state. Opening refreshes the
        /// preview of the selected Print or Create tab; closing releases its PDF.
        /// </summary>
        private void bsFileMenu_IsOpenChanged(object sender, DependencyPropertyChangedEventArgs e) {
            Else.Help.HelpProvider.KeepCurrentHelp = (bool)e.NewValue;
            if (this.amBtnPrintDlg.IsSelected) {
                if (this.bsFileMenu.IsOpen) {
                    this.UpdatePrintDlgContent();
                } else {
                    this.appMenuContentPrint.ClosePdf();
                }
            }
            if (this.amBtnCreateDlg.IsSelected) {
                if (this.bsFileMenu.IsOpen) {
                    this.UpdateCreateDlgContent();
                } else {
                    this.appMenuContentCreate.ClosePdf();
                }
            }
            if (this.IsAppMenuOpenChanged != null) {
                // The old value is derived as the negation of the current state, because IsOpen is
                // a bool that has just toggled.
                this.IsAppMenuOpenChanged(this, new DependencyPropertyChangedEventArgs(Fluent.Backstage.IsOpenProperty, !this.bsFileMenu.IsOpen, this.bsFileMenu.IsOpen));
            }
            // This order matters: the create state is set first, then the About tab is restored
            // after the close animation, then navigator focus and tab focus are each rescheduled
            // after the same delay.
            this.UpdateCreateDialogState();
            this.SetDefaultAppMenuTab();
            this.ResetFocusOnActiveNavItem();
            this.SetFocusOnActiveTabItem();
        }

        /// <summary>
        /// Number of ErgaenzendeAngaben items listed in the dialog text before the rest are folded
        /// into a single count entry.
        /// </summary>
        private const Int32 MaxErganzendeAngaben = 3;
        /// <summary>
        /// Returns true when the final report may be built and false when validation stops it. A
        /// false result leaves the validation view shown or a navigator target selected. Dialogs
        /// are awaited in turn: the blocking message box, then WohnsitzeFehlerDialog, then
        /// NationalitaetAbweichungDialog.
        /// </summary>
        async private System.Threading.Tasks.Task<Boolean> ValidateDocumentModelFinally() {
            this.lstNationalitaetAbweichung = null;
            await this.ShellViewModel.UpdateValidationResult(false, true);
            var validationResult = this.ShellViewModel.DocumentModelValidationResult;
            var lstWohnsitzErrors = validationResult.AllErrorsAndWarningsWithFailureInfo ?? new List<Base.Validation.ValidationFailure>();
            // Keeps every entry whose ValidationInfo kind is Warning, not only residence-related
            // ones. Entries with a null ValidationInfo are dropped.
            lstWohnsitzErrors = lstWohnsitzErrors.Where(fi => fi.ValidationInfo != null && fi.ValidationInfo.Kind == Base.Validation.ValidationKind.Warning).ToList();
            // Example: the result is valid with no unconfirmed warnings, 2 warning entries, and
            // AllErrors plus AllWarningsWithoutConfirmed totalling 0. Then 2 != 0, so the block is
            // entered but the message box is skipped. With 0 warnings and 0 + 0, the method
            // returns true at once.
            if (!validationResult.IsValid || validationResult.HasUnconfirmedWarnings || lstWohnsitzErrors.Count != (validationResult.AllErrors.Count + validationResult.AllWarningsWithoutConfirmed.Count)) {
                // Invalid results or unconfirmed warnings always stop here. The message text is
                // assembled from resource lines, one cause line per condition, followed by the
                // action request.
                if (!validationResult.IsValid || validationResult.HasUnconfirmedWarnings) {
                    Base.MessageBoxHandler.IMessageBoxHandler messageBoxHandler = Base.Utils.IoC.Get<Base.MessageBoxHandler.IMessageBoxHandler>();
                    string sCaption = Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_Caption;
                    string sMessage = Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_Message;
                    sMessage += Environment.NewLine;
                    if (!validationResult.IsValid) {
                        sMessage += Environment.NewLine + Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_MessageCauseIncomplete;
                        sMessage += Environment.NewLine + Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_MessageCauseErrors;
                    }
                    if (validationResult.HasUnconfirmedWarnings) {
                        sMessage += Environment.NewLine + Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_MessageCauseWarnings;
                    }
                    sMessage += Environment.NewLine + Environment.NewLine + Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_MessageActionRequest;
                    await messageBoxHandler.ShowMessage(sCaption, sMessage);
                    // IsFinalCheck is cleared before the second UpdateValidationResult call, so
                    // the result shown afterwards is computed with the flag off.
                    this.ShellViewModel.DocumentModel.IsFinalCheck = false;
                    await this.ShellViewModel.UpdateValidationResult(false, false);
                    this.ShellViewModel.ShowValidationResult();
                    return false;
                }
                // Entries whose FailureInfo implements IFailureInfoProvider go to
                // WohnsitzeFehlerDialog. The query is lazy and is enumerated again by Count() and
                // by the foreach.
                if (lstWohnsitzErrors.Count > 0) {
                    var wohnsitzFailures = lstWohnsitzErrors.Where((err) => {
                        return (err.ValidationInfo != null &&
                                err.ValidationInfo.FailureInfo != null &&
                                err.ValidationInfo.FailureInfo is Else.Model.WohnsitzRechner.IFailureInfoProvider);
                    });
                    if (wohnsitzFailures.Count() > 0) {
                        var lstWohnsitzFehler = new List<WohnsitzFehler>();
                        // Becomes true only when the dialog returns Acknowlegded. Execution then
                        // continues to the nationality check instead of returning false.
                        Boolean wsfRestart = false;
                        foreach (var wohnsitzFailure in wohnsitzFailures) {
                            var failureInfo = wohnsitzFailure.ValidationInfo.FailureInfo as Else.Model.WohnsitzRechner.IFailureInfoProvider;
                            // Up to three edit targets, one for each area for which
                            // ContainsWohnsitzBereich returns true. Each out caption has its dots
                            // replaced to form a resource key: caption "a.b" looks up
                            // dlg_ShellRibbonBP_ButtonEditCaption_ID_a_b, and the raw caption is
                            // used when that lookup returns null.
                            if (failureInfo is Else.Model.WohnsitzRechner.LueckenPruefErgebnis) {
                                var WsfError = (Else.Model.WohnsitzRechner.LueckenPruefErgebnis)failureInfo;
                                var isBP = WsfError.IsBP;
                                var buttonHint = Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_MessageButtonEditCaption;
                                String buttonCaptionSource = null;
                                String buttonCaptionTarget = null;
                                String buttonCaptionForeign = null;
                                Boolean isWohnsitzeDEOK = WsfError.ContainsWohnsitzBereich(Else.Model.WohnsitzRechner.WohnsitzBereich.Deutschland, out buttonCaptionSource);
                                Boolean isWohnsitzeAUSOK = WsfError.ContainsWohnsitzBereich(Else.Model.WohnsitzRechner.WohnsitzBereich.Ausland, out buttonCaptionTarget);
                                Boolean isErgaenzendeAngabenOK = WsfError.ContainsWohnsitzBereich(Else.Model.WohnsitzRechner.WohnsitzBereich.SMBS, out buttonCaptionForeign);
                                var ButtonCaptionSourceOverride = ResourceManager.GetString("dlg_ShellRibbonBP_ButtonEditCaption_ID_" + buttonCaptionSource.Replace(".", "_"));
                                var ButtonCaptionTargetOverride = ResourceManager.GetString("dlg_ShellRibbonBP_ButtonEditCaption_ID_" + buttonCaptionTarget.Replace(".", "_"));
                                var ButtonCaptionForeignOverride = ResourceManager.GetString("dlg_ShellRibbonBP_ButtonEditCaption_ID_" + buttonCaptionForeign.Replace(".", "_"));
                                // Entries are built only when at least one area matched. An area
                                // that did not match gets WohnsitzTargetType.Undefined but keeps
                                // its caption text.
                                if (isWohnsitzeDEOK || isWohnsitzeAUSOK || isErgaenzendeAngabenOK) {
                                    var wf = new WohnsitzFehler(wohnsitzFailure.Kind, failureInfo,
                                                                (isWohnsitzeDEOK ? WohnsitzTargetType.WohnsitzeDeutschland : WohnsitzTargetType.Undefined), buttonHint + buttonCaptionSource, buttonHint + (ButtonCaptionSourceOverride ?? buttonCaptionSource),
                                                                (isWohnsitzeAUSOK ? WohnsitzTargetType.WohnsitzeAusland : WohnsitzTargetType.Undefined), buttonHint + buttonCaptionTarget, buttonHint + (ButtonCaptionTargetOverride ?? buttonCaptionTarget),
                                                                (isErgaenzendeAngabenOK ? WohnsitzTargetType.ErgaenzendeAngaben : WohnsitzTargetType.Undefined), buttonHint + buttonCaptionForeign, buttonHint + (ButtonCaptionForeignOverride ?? buttonCaptionForeign), failureInfo.SortKey, WsfError.Title, wohnsitzFailure.ErrorMessage, null);
                                    // Different failures can produce entries with equal Hash. Only
                                    // the first of these is kept.
                                    if (lstWohnsitzFehler.Count(we => we.Hash == wf.Hash) == 0) {
                                        lstWohnsitzFehler.Add(wf);
                                    }
                                }
                            }
                            // Only one target, the WohnsitzeDeutschland area. Its caption id is
                            // one of two literals chosen by IsBP and goes through the same
                            // resource-key override.
                            if (failureInfo is Else.Model.WohnsitzRechner.UeberlappendeHaupwohnsitzeFailureInfo) {
                                var buttonHint = Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_MessageButtonEditCaption;
                                String buttonCaptionSource = failureInfo.IsBP ? "1.2" : "2.2";
                                var ButtonCaptionSourceOverride = ResourceManager.GetString("dlg_ShellRibbonBP_ButtonEditCaption_ID_" + buttonCaptionSource.Replace(".", "_"));
                                var wf = new WohnsitzFehler(wohnsitzFailure.Kind, failureInfo,
                                                            WohnsitzTargetType.WohnsitzeDeutschland, buttonHint + buttonCaptionSource, buttonHint + (ButtonCaptionSourceOverride ?? buttonCaptionSource),
                                                            WohnsitzTargetType.Undefined, "", "",
                                                            WohnsitzTargetType.Undefined, "", "",
                                                            failureInfo.SortKey, failureInfo.Title, wohnsitzFailure.ErrorMessage, null);
                                if (lstWohnsitzFehler.Count(we => we.Hash == wf.Hash) == 0) {
                                    lstWohnsitzFehler.Add(wf);
                                }
                            }
                            // Both types target ErgaenzendeAngaben. The caption id is the
                            // document's ErgaenzendeAngaben.DocumentId, or the literal default
                            // when the view model, document or section is null. Only an
                            // ErgaenzendeAngabenSammler supplies item remarks.
                            if (failureInfo is Else.Model.WohnsitzRechner.AusgleichsMoeglichkeit || failureInfo is Else.Model.WohnsitzRechner.ErgaenzendeAngabenSammler) {
                                var docID = "13";
                                if (this.ShellViewModel != null && this.ShellViewModel.DocumentModel != null && this.ShellViewModel.DocumentModel.ErgaenzendeAngaben != null) {
                                    docID = this.ShellViewModel.DocumentModel.ErgaenzendeAngaben.DocumentId;
                                }
                                var cea = failureInfo as Else.Model.WohnsitzRechner.ErgaenzendeAngabenSammler;
                                var isBP = failureInfo.IsBP;
                                var lstEA = new List<ErgaenzendeAngabenItem>();
                                var addRemark = (cea != null);
                                if (addRemark) {
                                    lstEA = new List<ErgaenzendeAngabenItem>(cea.ErgaenzendeAngaben);
                                    // Example: 6 items exceeds 3 + 1, so the first 3 are kept and
                                    // a fourth item is appended whose Bemerkung formats 6 - 3 = 3
                                    // more. Exactly 4 items are shown unchanged.
                                    if (lstEA.Count > MaxErganzendeAngaben + 1) { //Max Items in DialogText is 4
                                        var moreElement = new ErgaenzendeAngabenItem() { Bemerkung = string.Format(Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_MessageAmountMoreItems, (lstEA.Count - 3)), Nummer = "" };
                                        lstEA = lstEA.Take(3).ToList(); //Max 3 wird im DialogText angezeigt!
                                        lstEA.Add(moreElement);
                                    }
                                }
                                var errorMessage = wohnsitzFailure.ErrorMessage;
                                var missingErrorTitle = failureInfo.Title;
                                var buttonHint = Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_MessageButtonEditCaption;
                                String buttonCaptionSource = docID;
                                var ButtonCaptionSourceOverride = ResourceManager.GetString("dlg_ShellRibbonBP_ButtonEditCaption_ID_" + buttonCaptionSource.Replace(".", "_"));
                                var wfEA = new WohnsitzFehler(wohnsitzFailure.Kind, failureInfo,
                                                            WohnsitzTargetType.ErgaenzendeAngaben, buttonHint + buttonCaptionSource, buttonHint + (ButtonCaptionSourceOverride ?? buttonCaptionSource),
                                                            WohnsitzTargetType.Undefined, "", "",
                                                            WohnsitzTargetType.Undefined, "", "",
                                                            failureInfo.SortKey, missingErrorTitle, errorMessage, (addRemark ? lstEA : null));
                                if (lstWohnsitzFehler.Count(we => we.Hash == wfEA.Hash) == 0) {
                                    lstWohnsitzFehler.Add(wfEA);
                                }
                            }
                        }
                        if (lstWohnsitzFehler.Count > 0) {
                            // Orders entries by SortKey, and breaks ties by ErrorLocation.
                            lstWohnsitzFehler.Sort(Comparer<WohnsitzFehler>.Create((WohnsitzFehler i1, WohnsitzFehler i2) => {
                                var result = i1.SortKey.CompareTo(i2.SortKey);
                                if (result == 0) {
                                    result = i1.ErrorLocation.CompareTo(i2.ErrorLocation);
                                }
                                return result;
                            }));
                            var dlgTitle = Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_DialogTitle;
                            // True when no entry comes from an AusgleichsMoeglichkeit and at least
                            // one comes from an ErgaenzendeAngabenSammler. It is passed unchanged
                            // to the dialog.
                            var abortWnWSFOnly = (lstWohnsitzFehler.Count(err => err.FailureInfoProvider is Else.Model.WohnsitzRechner.AusgleichsMoeglichkeit) == 0 && lstWohnsitzFehler.Count(err => err.FailureInfoProvider is Else.Model.WohnsitzRechner.ErgaenzendeAngabenSammler) > 0);
                            // Item1 is the user's choice and Item2 the entry chosen for a jump,
                            // which can be null.
                            var dlgResult = await WohnsitzeFehlerDialog.ShowDialog(this.DataContext, lstWohnsitzFehler, dlgTitle, abortWnWSFOnly);
                            if (dlgResult.Item1 == WohnsitzeFehlerDialog.WohnsitzeFehlerDialogResult.Acknowlegded) {
                                wsfRestart = true; //Ask for NA
                            }
                            // A jump maps the target area and the IsBP side to a navigator item.
                            // ErgaenzendeAngaben revalidates only its own item; the other areas
                            // revalidate all three residence items of that side.
                            if (!wsfRestart && dlgResult.Item1 == WohnsitzeFehlerDialog.WohnsitzeFehlerDialogResult.JumpToTarget && dlgResult.Item2 != null) {
                                var resultFailure = dlgResult.Item2;
                                var wftTarget = resultFailure.ResultErrorTarget;
                                var selectItem = Navigator.NavigatorItemId.Undefined;
                                var buttonItemsToCheck = new List<Navigator.NavigatorItemId>();
                                if (resultFailure.FailureInfoProvider != null) {
                                    switch (wftTarget) {
                                        case WohnsitzTargetType.WohnsitzeDeutschland:
                                        selectItem = resultFailure.FailureInfoProvider.IsBP ? Navigator.NavigatorItemId.WohnsitzeD_bP : Navigator.NavigatorItemId.WohnsitzeD_mbP;
                                        break;
                                        case WohnsitzTargetType.WohnsitzeAusland:
                                        selectItem = resultFailure.FailureInfoProvider.IsBP ? Navigator.NavigatorItemId.WohnsitzeAus_bP : Navigator.NavigatorItemId.WohnsitzeAus_mbP;
                                        break;
                                        case WohnsitzTargetType.SMBS:
                                        selectItem = resultFailure.FailureInfoProvider.IsBP ? Navigator.NavigatorItemId.P13WohnsitzeBP : Navigator.NavigatorItemId.P13WohnsitzeMbP;
                                        break;
                                        case WohnsitzTargetType.ErgaenzendeAngaben:
                                        selectItem = Navigator.NavigatorItemId.ErgAngaben;
                                        break;
                                        default:
                                        break;
                                    }
                                    if (wftTarget == WohnsitzTargetType.ErgaenzendeAngaben) {
                                        buttonItemsToCheck.Add(Navigator.NavigatorItemId.ErgAngaben);
                                    } else {
                                        buttonItemsToCheck.Add(resultFailure.FailureInfoProvider.IsBP ? Navigator.NavigatorItemId.WohnsitzeD_bP : Navigator.NavigatorItemId.WohnsitzeD_mbP);
                                        buttonItemsToCheck.Add(resultFailure.FailureInfoProvider.IsBP ? Navigator.NavigatorItemId.WohnsitzeAus_bP : Navigator.NavigatorItemId.WohnsitzeAus_mbP);
                                        buttonItemsToCheck.Add(resultFailure.FailureInfoProvider.IsBP ? Navigator.NavigatorItemId.P13WohnsitzeBP : Navigator.NavigatorItemId.P13WohnsitzeMbP);
                                    }
                                }
                                // When no navigator item was chosen (no provider, or an Undefined
                                // target), navigation is skipped, but results are still shown and
                                // false is returned.
                                if (selectItem != Navigator.NavigatorItemId.Undefined) {
                                    await this.ShellViewModel.SelectItemAsync(selectItem);
                                    foreach (var checkItem in buttonItemsToCheck) {
                                        this.ShellViewModel.ValidateItem(checkItem);
                                    }
                                }
                                this.ShellViewModel.ShowValidationResult();
                                return false;
                            }
                        }
                        // Any other dialog result, or an empty entry list, shows the validation
                        // results and stops.
                        if (!wsfRestart) {
                            this.ShellViewModel.ShowValidationResult();
                            return false;
                        }
                    }
                    //Continue showing WSF and check for NA
                    var errorsNA = lstWohnsitzErrors.Where((err) => {
                        return (err.ValidationInfo != null &&
                                err.ValidationInfo.FailureInfo != null &&
                                err.ValidationInfo.FailureInfo is String);
                    });
                    // Nationality failures carry a string FailureInfo equal to one of two resource
                    // texts. They are checked when no residence failure was found, or after the
                    // residence dialog was acknowledged.
                    if (errorsNA.Count() > 0) {
                        var naItemFailures = errorsNA.Where((vf) => {
                            return (((String)vf.ValidationInfo.FailureInfo).ToString().Equals(Else.ResourceLib.Properties.Resources.validation_Anmerkung_abweichende_Nationalitaet) ||
                                  ((String)vf.ValidationInfo.FailureInfo).ToString().Equals(Else.ResourceLib.Properties.Resources.validation_Anmerkung_abweichende_Nationalitaet_mbP));
                        });
                        if (naItemFailures.Count() > 0) {
                            this.lstNationalitaetAbweichung = new List<NationalitaetAbweichung>();
                            foreach (var naFailure in naItemFailures) {
                                // Instance is expected to be a PersonalienbPmbPCommonModel.
                                // Current and former nationalities whose key differs ordinally
                                // from the birth-country key are collected. Example: birth key A,
                                // current A and B, former C gives B and C.
                                var personalien = naFailure.Instance as Else.Model.Models.PersonalienbPmbPCommonModel;
                                var lstNationalitaeten = new List<Else.Model.Items.NationalityItem>();
                                foreach (var personalObject in personalien.Staatsangehoerigkeiten) {
                                    if (!personalObject.Nationality.Key.Equals(personalien.Geburtsstaat.Key, StringComparison.Ordinal)) {
                                        lstNationalitaeten.Add(personalObject);
                                    }
                                }
                                foreach (var personalObject in personalien.FruehereStaatsangehoerigkeiten) {
                                    if (!personalObject.Nationality.Key.Equals(personalien.Geburtsstaat.Key, StringComparison.Ordinal)) {
                                        lstNationalitaeten.Add(personalObject);
                                    }
                                }
                                var nationalitaetAbweichung = new NationalitaetAbweichung(naFailure.ValidationInfo.FailureInfo.ToString(), personalien.GeburtsstaatText, lstNationalitaeten);
                                this.lstNationalitaetAbweichung.Add(nationalitaetAbweichung);
                            }
                            // The dialog result is not inspected. Validation then ends with true.
                            await NationalitaetAbweichungDialog.ShowDialog(this.DataContext, this.lstNationalitaetAbweichung, Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_DialogAttachPapersTitle);
                        }
                    }
                }
            }
            // Also reached when only warnings were present and none of them matched a residence or
            // nationality case.
            return true;
        }
        /// <summary>
        /// Builds the draft report into the print tab. It exits early when the menu is closed, a
        /// refresh is already running, or ShellPrintDraft is disabled. Failures are collected into
        /// exInner rather than thrown, because this is async void and an escaping exception would
        /// not reach a caller.
        /// </summary>
        private async void UpdatePrintDlgContent() {
            if (!this.bsFileMenu.IsOpen) { return; }
            if (this.isUpdatingPrintPreview) { return; }
            if (!UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellPrintDraft, UIStateFlag.Enabled, false)) { return; }
            ProgressDialogController controller = null;
            Exception exInner = null;
            try {
                this.isUpdatingPrintPreview = true;

                // The view model's MAD place switch is awaited before the progress dialog appears,
                // so the two dialogs do not overlap.
                await this.ShellViewModel.ShowMADPlaceSwitch();

                controller = await ElseDialogManager.ShowProgressDialog(Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_UpdatePrintDlgTitle, Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_UpdatePrintDlgMessage);
                try {
                    var mode = Else.Model.Report.Mode.Draft;

                    // The report stream is disposed as soon as LoadPdfFromStream returns.
                    using (System.IO.Stream report = Base.Utils.IoC.Get<Else.Model.Report.IModelReport>().CreateReport(this.ShellViewModel.DocumentModel, mode)) {
                        this.appMenuContentPrint.LoadPdfFromStream(report);
                    }
                } catch (Exception ex) {
                    exInner = ex;
                }
                // After this await, controller is set to null, so finally closes the progress
                // dialog only if an exception skipped this line.
                await ElseDialogManager.HideProgressDialogAsync(controller, 0);
                controller = null;
            } catch (Exception ex) {
                exInner = ex;
            } finally {
                this.isUpdatingPrintPreview = false;
                if (controller != null && controller.IsOpen) { ElseDialogManager.HideProgressDialog(controller, 0); }
            }
            // The error is reported after the guard is cleared and the progress dialog is closed,
            // so the error UI never sits under the progress overlay.
            if (exInner != null && this.ShellViewModel != null) {
                await this.ShellViewModel.HandleInnerException(exInner, Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_UpdatePrintDlgError);
            }
        }

        /// <summary>
        /// Same structure as the print update, with validation first. A false validation returns
        /// from inside try: finally clears the guard, and the closing note and error handling below
        /// are skipped.
        /// </summary>
        private async void UpdateCreateDlgContent() {
            if (!this.bsFileMenu.IsOpen) { return; }
            if (this.isUpdatingPrintPreview) { return; }
            ProgressDialogController controller = null;
            Exception exInner = null;
            try {
                this.isUpdatingPrintPreview = true;
                //Validate DocumentModel...
                if (!await this.ValidateDocumentModelFinally()) { return; }

                await this.ShellViewModel.ShowMADPlaceSwitch();

                // Reached only after validation passed and the MAD place switch completed.
                controller = await ElseDialogManager.ShowProgressDialog(Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_UpdateCreateDlgTitle, Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_UpdateCreateDlgMessage);
                try {
                    if(this.ShellViewModel.DocumentModel != null && this.ShellViewModel.DocumentModel.VorgangsInformationen != null) {
                        // The barcode is cleared before the Final report is generated, when the
                        // document and its VorgangsInformationen exist.
                        this.ShellViewModel.DocumentModel.VorgangsInformationen.ClearBarcode();
                    }
                    var mode = Else.Model.Report.Mode.Final;
                    using(System.IO.Stream report = Base.Utils.IoC.Get<Else.Model.Report.IModelReport>().CreateReport(this.ShellViewModel.DocumentModel, mode)) {
                        this.appMenuContentCreate.LoadPdfFromStream(report);
                    }
                } catch (Exception ex) {
                    exInner = ex;
                }
                await ElseDialogManager.HideProgressDialogAsync(controller, 0);
                controller = null;
            } catch (Exception ex) {
                exInner = ex;
            } finally {
                this.isUpdatingPrintPreview = false;
                if (controller != null && controller.IsOpen) { ElseDialogManager.HideProgressDialog(controller, 0); }
            }
            // Shown whenever validation passed and IsMad is false, including after a failed
            // report, and before any error message.
            if (!this.ShellViewModel.IsMad) {
                var result = Else.Help.HelpProvider.GetHelpFilePath(Else.Help.HelpProvider.HelpCategory.Document, "AbschlussKurzinfo");
                await RtfInfoDialog.ShowDialog(this.ShellViewModel, result, Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_ClosingNoteShortTitle, Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_ClosingNoteButton);
            }
            if (exInner != null && this.ShellViewModel != null) {
                await this.ShellViewModel.HandleInnerException(exInner, Else.ResourceLib.Properties.Resources.dlg_ShellRibbonBP_UpdateCreateDlgError);
            }
        }

        /// <summary>
        /// Refreshes the recent-documents list on the Open tab. It is called on selection and by
        /// the Load command.
        /// </summary>
        private void UpdateOpenDlgContent() {
            appMenuContentOpen.RefreshRecentDocsList();
        }

        /// <summary>
        /// True only while the backstage is open and the Create tab is selected. It is recomputed
        /// after every selection or open-state change.
        /// </summary>
        private void UpdateCreateDialogState() {
            if (this.ShellViewModel != null) {
                this.ShellViewModel.IsCreateDlgActive = this.bsFileMenu.IsOpen && this.amBtnCreateDlg.IsSelected;
            }
        }

        /// <summary>
        /// Set default tab after menu is fully close or directly when set ignoreOpenState true (on init)
        /// </summary>
        private void SetDefaultAppMenuTab(Boolean ignoreOpenState = false) {
            // The open state is re-read when the action runs. If the menu was reopened during the
            // delay, the current tab is kept.
            Action action = () => { if (!this.bsFileMenu.IsOpen || ignoreOpenState) { this.amBtnAboutDlg.IsSelected = true; } };
            if (ignoreOpenState) {
                action();//Initial
            } else {
                // Waits for the menu storyboard delay, then hands the action to
                // WpfUtils.InvokeDelayed. The task is not awaited.
                System.Threading.Tasks.Task.Delay(ControlsHelper.RecommendedDelayForAppMenuStoryboards)
                                                              .ContinueWith(t => {
                                                                  WpfUtils.InvokeDelayed(() => {
                                                                      action();//After close app menu
                                                                  });
                                                              });
            }
        }

        /// <summary>
        /// Focus on menu subitem for ensure no focus or wrong focus (e.g. delayed creation of dialog items)
        /// </summary>
        private void ResetFocusOnActiveNavItem() {
            // After the close animation, reselects the current navigator item when the menu is
            // closed and a document model exists, so focus returns to the document view.
            System.Threading.Tasks.Task.Delay(ControlsHelper.RecommendedDelayForAppMenuStoryboards)
                                                  .ContinueWith(t => {
                                                      WpfUtils.InvokeDelayed(() => {
                                                          if (!this.bsFileMenu.IsOpen && this.ShellViewModel != null && this.ShellViewModel.HasDocumentModel) {
                                                              this.ShellViewModel.SelectItemAsync(this.ShellViewModel.CurrentNavigatorItem, true);
                                                          }
                                                      });
                                                  });
        }

        /// <summary>
        /// Focus on active tab item header while having no dialog shown (prevent deadlock because of focus changes while dialog showing)
        /// Focus on active tab item content (CusomFramework) if opend by keyboard or directly (because e.g. Clicked twice)
        /// </summary>
        private void SetFocusOnActiveTabItem() {
            // Focus goes to the template part PART_SelectedContentHost, or to currentBackstageTab
            // when that part or the template is missing. An unfocusable element is replaced by its
            // first focusable visual child, then its first focusable logical child.
            System.Threading.Tasks.Task.Delay(ControlsHelper.RecommendedDelayForAppMenuStoryboards)
                                                 .ContinueWith(t => {
                                                     WpfUtils.InvokeDelayed(() => {
                                                         if (this.bsFileMenu.IsOpen) {
                                                             Action focusAction = () => {
                                                                 FrameworkElement elementToFocus = null;

                                                                 if (this.btcFileMenu.Template != null) {
                                                                     elementToFocus = this.btcFileMenu.Template.FindName("PART_SelectedContentHost", this.btcFileMenu) as FrameworkElement;
                                                                     if (elementToFocus == null) {
                                                                         elementToFocus = currentBackstageTab;
                                                                     }
                                                                 } else {
                                                                     //as fallback if no template is present
                                                                     elementToFocus = currentBackstageTab;
                                                                 }
                                                                 if (elementToFocus != null) {
                                                                     if (!elementToFocus.Focusable) {
                                                                         elementToFocus = ControlsHelper.FindVisualFocusableChild(elementToFocus) ?? ControlsHelper.FindLogicalFocusableChild(elementToFocus);
                                                                     }
                                                                     if (elementToFocus != null && elementToFocus.Focusable) {
                                                                         elementToFocus.Focus();
                                                                         Keyboard.Focus(elementToFocus);
                                                                     }
                                                                 }
                                                             };
                                                             // While a dialog is shown, focusing is deferred. The
                                                             // handler is declared as null first so the lambda
                                                             // can unsubscribe itself after the first
                                                             // notification that no dialog is shown, which makes
                                                             // it fire once.
                                                             if (Else.Main.Views.Dialogs.ElseDialogManager.IsDialogShown) {
                                                                 Action<Boolean> onDialogClosed = null;
                                                                 onDialogClosed = (isShown) => {
                                                                     if (!isShown) {
                                                                         Else.Main.Views.Dialogs.ElseDialogManager.DialogIsShownChanged -= onDialogClosed;
                                                                         focusAction();
                                                                     }
                                                                 };
                                                                 Else.Main.Views.Dialogs.ElseDialogManager.DialogIsShownChanged += onDialogClosed;
                                                             } else {
                                                                 focusAction();
                                                             }
                                                         }
                                                     });
                                                 });
        }

        #endregion Appmenu Helper

        #region Global AccordionExpand/Collapse Cmd

        /// <summary>
        /// Enabled only when the accordion manager's AutoCollapse is off. Handled is left unset.
        /// </summary>
        private void AccordionExpandAll_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = !Controls.Utils.AccordionPanelManager.Instance.AutoCollapse;
        }

        /// <summary>
        /// The current navigator item is captured before all panels are expanded and is then
        /// selected again with the true flag.
        /// </summary>
        private async void AccordionExpandAll_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            var currentViewModel = this.ShellViewModel.CurrentNavigatorItem;
            Controls.Utils.AccordionPanelManager.Instance.ExpandAllPanels();
            await this.ShellViewModel.SelectItemAsync(currentViewModel, true);
        }

        private void AccordionCollapseAll_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            e.CanExecute = !Controls.Utils.AccordionPanelManager.Instance.AutoCollapse;
        }

        /// <summary>
        /// Mirror of expand-all, collapsing every panel and then reselecting the captured item.
        /// </summary>
        private async void AccordionCollapseAll_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (!this.VisibilityAllowsExecution(e)) { return; }
            var currentViewModel = this.ShellViewModel.CurrentNavigatorItem;
            Controls.Utils.AccordionPanelManager.Instance.CollapseAllPanels();
            await this.ShellViewModel.SelectItemAsync(currentViewModel, true);
        }
        #endregion

        /// <summary>
        /// Subscribes to the new view model's PropertyChanged and selects the default About tab
        /// immediately, ignoring the open state.
        /// </summary>
        private void ShellRibbon_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            this.ShellViewModel.PropertyChanged += ShellViewModel_PropertyChanged;
            this.SetDefaultAppMenuTab(ignoreOpenState: true);
        }

        /// <summary>
        /// Reacts only to the three validation properties, whose names are taken from CSUtils.PN
        /// expressions. An invalid tree shows the error icon. With no current document result, the
        /// plain check icon is shown; otherwise the document result picks the OK or the error icon.
        /// </summary>
        private void ShellViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == CSUtils.PN<Boolean>(() => this.ShellViewModel.HasValidTreeValidationResult) ||
                e.PropertyName == CSUtils.PN<Boolean>(() => this.ShellViewModel.HasValidDocumentModelValidationResult) ||
                e.PropertyName == CSUtils.PN<Boolean>(() => this.ShellViewModel.HasCurrentDocumentModelValidationResult)) {
                if (!this.ShellViewModel.HasValidTreeValidationResult) {
                    this.CurrentBtnCheckIcon = "IconDocumentCheckError";
                } else {
                    if (!this.ShellViewModel.HasCurrentDocumentModelValidationResult) {
                        this.CurrentBtnCheckIcon = "IconDocumentCheck";
                    } else {
                        this.CurrentBtnCheckIcon = this.ShellViewModel.HasValidDocumentModelValidationResult ? "IconDocumentCheckOK" : "IconDocumentCheckError";
                    }
                }
            }
        }

        #endregion
    }
}
