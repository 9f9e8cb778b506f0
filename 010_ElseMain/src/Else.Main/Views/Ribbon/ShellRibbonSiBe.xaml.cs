/*
 * Code-behind for the shell window's Fluent ribbon. It handles the routed commands that open the
 * backstage file menu on its New, Load, Save As, Print and Create tabs, save directly, save the
 * Dienststellenangaben screen, move through the navigator and expand or collapse accordion panels.
 * Every handler first checks the ribbon's own visibility and enabled state, and most also check
 * UIStateBehavior flags. It follows the ShellViewModel in DataContext to swap the check button
 * icon and to track whether the Dienststellenangaben screen is current. Opening the backstage or
 * changing its tab builds a draft or final PDF report into the Print or Create tab behind a
 * progress dialog, and closing releases it. Focus and default-tab changes run after the menu
 * animation delay.
 */
using Else.Base.MessageBoxHandler;
using Else.Base.Settings;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Controls.Utils;
using Else.Help;
using Else.Main.Utils;
using Else.Main.ViewModels;
using Else.Main.Views.Dialogs;
using Else.Model.Report;
using Else.ResourceLib.Properties;
using Else.ViewModel;
using Else.ViewModel.Navigator;
using Else.ViewModel.ViewModels;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using Fluent;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Else.ViewModel.Framework;

namespace Else.Main.Views.Ribbon
{
    /// <summary>
    /// Ribbon for the shell window
    /// </summary>
    public partial class ShellRibbonSiBe : Fluent.Ribbon, IShellRibbon, INotifyPropertyChanged
    {
        /// <summary>
        /// Enumeration dialog types
        /// </summary>
        public enum DialogType
        {
            New,
            Load,
            Save,
            SaveAs,
            Print,
            Create,
            Close
        }
        #region Properties

        /// <summary>
        /// Set by bsFileMenu_SelectionChanged to the newly selected tab, or null when the added
        /// item is not a BackstageTabItem. SetFocusOnActiveTabItem falls back to it when the
        /// selected-content template part cannot be found.
        /// </summary>
        private BackstageTabItem currentBackstageTab;
        /// <summary>
        /// Shared by UpdatePrintDlgContent and UpdateCreateDlgContent. It is set before their first
        /// await and reset in their finally blocks, so while one report is being generated, any
        /// further call to either method returns at once.
        /// </summary>
        private bool isUpdatingPrintPreview;

        /// <summary>
        /// Returns the viewmodel for the shell.
        /// </summary>
        private ShellViewModel ShellViewModel
        {
            // Re-reads DataContext on every access, so it is null whenever the context is not a
            // ShellViewModel, and it changes as soon as the context is replaced.
            get { return DataContext as ShellViewModel; }
        }

        //- Dienststellenangaben angeklickt
        private DienststellenAngabenViewModel DienststellenAngaben { get; set; }
        /// <summary>
        /// Set together with DienststellenAngaben in ShellViewModel_PropertyChanged. As an
        /// auto-property it raises nothing itself, so that handler raises PropertyChanged for it
        /// explicitly.
        /// </summary>
        public bool IsDienststellenAngabenActive { set; get; }


        //- Prüfbutton
        private string currentBtnCheckIcon;
        /// <summary>
        /// Holds a resource key, not an icon. The setter binds both the small and the large icon of
        /// rbBtnCheck to that key as dynamic resource references, so the icon also follows later
        /// replacement of the resource under the same key.
        /// </summary>
        private string CurrentBtnCheckIcon
        {
            get { return currentBtnCheckIcon; }
            set
            {
                // The references are rebound only when the key changes. The field starts as null,
                // so the first key assigned is always applied.
                if (currentBtnCheckIcon != value)
                {
                    rbBtnCheck.SetResourceReference(Button.IconProperty, value);
                    rbBtnCheck.SetResourceReference(Button.LargeIconProperty, value);
                }
                currentBtnCheckIcon = value;
            }
        }

        #endregion

        #region ctor
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ShellRibbonSiBe()
        {
            // Must run first, because bsFileMenu and the other named elements used below are
            // created here.
            InitializeComponent();

            // Routed commands bubble up from the focused element, so bindings on the ribbon only
            // catch commands raised inside it. Copying the ribbon's command and input bindings to
            // the hosting window lets its commands and key gestures work from anywhere in the
            // window.
            Loaded += (sender, e) =>
            {
                // Null when the ribbon is not hosted in a Window. In that case nothing is copied.
                var parentWindow = Window.GetWindow(this);
                if (parentWindow != null)
                {
                    if (CommandBindings.Count > 0)
                        parentWindow.CommandBindings.AddRange(CommandBindings);

                    if (InputBindings.Count > 0)
                        parentWindow.InputBindings.AddRange(InputBindings);
                }
            };

            // get notified when the datacontext changes
            DataContextChanged += new DependencyPropertyChangedEventHandler(ShellRibbon_DataContextChanged);

            //- Menu-Events
            bsFileMenu.IsOpenChanged += bsFileMenu_IsOpenChanged;
            // The backstage fix is applied once the backstage control itself has loaded.
            bsFileMenu.Loaded += bsFileMenu_Loaded;
        }
        #endregion

        #region Helper
        /// <summary>
        /// Determines if visibility allows execution of specified command. Use this ExecutedRoutedEventHandler first in command handler.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool VisibilityAllowsExecution(ExecutedRoutedEventArgs e)
        {
            // When the ribbon is hidden or disabled, Handled is left false so the routed command
            // keeps travelling to other bindings. The argument may be null, because OpenAppMenu
            // calls the Executed handlers directly.
            if (Visibility != Visibility.Visible
                || IsEnabled == false)
            {
                // Null comes from the OpenAppMenu path, where there is no routed event to mark.
                if (e != null)
                    e.Handled = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if visibility allows execution of specified command. Use this CanExecuteRoutedEventHandler first in predicate.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool VisibilityAllowsExecution(CanExecuteRoutedEventArgs e)
        {
            // Reports that the command cannot run here, but leaves Handled false so another
            // binding further along the route can still decide.
            if (Visibility != Visibility.Visible
                || IsEnabled == false)
            {
                e.CanExecute = false;
                e.Handled = false;
                return false;
            }

            return true;
        }
        #endregion

        #region Command Handling
        #region RibbonCloseAppMenu
        public void RibbonCloseAppMenu_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            CloseAppMenu();
        }

        private void RibbonCloseAppMenu_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // Closing the menu is only offered while the backstage is open.
            e.CanExecute = bsFileMenu.IsOpen;
            e.Handled = true;
        }
        #endregion

        #region RibbonOpenNewDialog
        public void RibbonOpenNewDialog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // The tab is selected before the backstage opens, so the menu appears already showing
            // the New tab.
            amBtnNewDlg.IsSelected = true;
            bsFileMenu.IsOpen = true;
        }

        private void RibbonOpenNewDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            e.CanExecute = true;
            e.Handled = true;
        }
        #endregion

        #region RibbonOpenLoadDialog
        public void RibbonOpenLoadDialog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            bool wasSelected = amBtnOpenDlg.IsSelected;
            amBtnOpenDlg.IsSelected = true;
            bsFileMenu.IsOpen = true;

            // The recent-documents list is refreshed on every call, whether or not the Open tab
            // was already selected.
            UpdateOpenDlgContent();
        }

        private void RibbonOpenLoadDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            e.CanExecute = true;
            e.Handled = true;
        }
        #endregion

        #region RibbonOpenSaveDialog
        public void RibbonOpenSaveDialog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // Both the Enabled and the Visible flag are checked again here, not only in
            // CanExecute, because OpenAppMenu calls this directly without asking CanExecute. A
            // missing UI state counts as false, which blocks saving.
            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveSiBe, UIStateFlag.Enabled, false)
                && UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveSiBe, UIStateFlag.Visible, false))
            {
                // Save needs no backstage tab; it goes straight to the view model.
                if (ShellViewModel != null)
                    ShellViewModel.Save();
            }
        }

        private void RibbonOpenSaveDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveSiBe, UIStateFlag.Enabled, false)
                        && UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveSiBe, UIStateFlag.Visible, false);
            e.Handled = true;
        }
        #endregion

        #region RibbonOpenSaveAsDialog
        public void RibbonOpenSaveAsDialog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveAsSiBe, UIStateFlag.Enabled, false)
                && UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveAsSiBe, UIStateFlag.Visible, false))
            {
                // Save As does not save anything here. It only opens the backstage on the save
                // tab.
                amBtnSaveDlg.IsSelected = true;
                bsFileMenu.IsOpen = true;
            }
        }

        private void RibbonOpenSaveAsDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveAsSiBe, UIStateFlag.Enabled, false)
                        && UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellSaveAsSiBe, UIStateFlag.Visible, false);
            e.Handled = true;
        }
        #endregion

        #region RibbonOpenPrintDialog
        public void RibbonOpenPrintDialog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellPrint, UIStateFlag.Enabled, false))
            {
                // If the tab was not yet selected, the selection change and the opening each reach
                // UpdatePrintDlgContent as well. isUpdatingPrintPreview makes the overlapping
                // calls return early, so only one generation runs at a time.
                bool wasSelected = amBtnPrintDlg.IsSelected;
                amBtnPrintDlg.IsSelected = true;
                bsFileMenu.IsOpen = true;

                if (!wasSelected)
                    UpdatePrintDlgContent();
            }
        }

        private void RibbonOpenPrintDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // Only the Print flag is checked here. Building the preview also needs
            // ShellPrintDraft, which UpdatePrintDlgContent checks itself.
            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellPrint, UIStateFlag.Enabled, false);
            e.Handled = true;
        }
        #endregion

        #region RibbonOpenCreateDialog
        public void RibbonOpenCreateDialog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellCreate, UIStateFlag.Enabled, false))
            {
                // Same pattern as the print tab, but for the final report built by
                // UpdateCreateDlgContent.
                bool wasSelected = amBtnCreateDlg.IsSelected;
                amBtnCreateDlg.IsSelected = true;
                bsFileMenu.IsOpen = true;

                if (!wasSelected)
                    UpdateCreateDlgContent();
            }
        }

        private void RibbonOpenCreateDialog_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellCreate, UIStateFlag.Enabled, false);
            e.Handled = true;
        }
        #endregion

        #region RibbonSaveDienststelle
        public void RibbonSaveDienststelle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // Does nothing unless the current navigator item is the Dienststellenangaben screen;
            // see ShellViewModel_PropertyChanged.
            if (DienststellenAngaben != null)
                DienststellenAngaben.SaveData();
        }

        private void RibbonSaveDienststelle_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // Enabled only while that screen is current and reports unsaved changes.
            // CommandManager.InvalidateRequerySuggested in ShellViewModel_PropertyChanged makes
            // this be re-queried when the screen changes.
            e.CanExecute = DienststellenAngaben != null && DienststellenAngaben.IsChanged;
            e.Handled = true;
        }
        #endregion

        #region RibbonNavigationMoveNext
        private void RibbonNavigationMoveNext_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // The flag is checked again because Execute can be reached without CanExecute having
            // been asked.
            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellMoveNext, UIStateFlag.Enabled, false))
            {
                if (ShellViewModel != null)
                    ShellViewModel.MoveNext();
            }
        }

        private void RibbonNavigationMoveNext_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellMoveNext, UIStateFlag.Enabled, false);
            e.Handled = true;
        }
        #endregion

        #region RibbonNavigationMovePrev
        private void RibbonNavigationMovePrev_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // Mirrors MoveNext for the previous item.
            if (UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellMovePrev, UIStateFlag.Enabled, false))
            {
                if (ShellViewModel != null)
                    ShellViewModel.MovePrev();
            }
        }

        private void RibbonNavigationMovePrev_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            e.CanExecute = UIStateBehavior.GetUIStateOrDefault(UIStateKeysShell.ShellMovePrev, UIStateFlag.Enabled, false);
            e.Handled = true;
        }
        #endregion
        #endregion

        #region bsFileMenu Changed
        /// <summary>
        /// Only the first added and the first removed item are looked at. Tabs are matched by Name,
        /// not by reference.
        /// </summary>
        private void bsFileMenu_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                BackstageTabItem selectedItem = e.AddedItems[0] as BackstageTabItem;
                this.currentBackstageTab = selectedItem;
                // currentBackstageTab is already cleared at this point. Returning skips the
                // dialog-state update and the focus step below.
                if (selectedItem == null)
                    return;
                // Leaving the Print or Create tab calls ClosePdf on that tab's content. Entering
                // either tab builds its report again.
                var removedItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] as BackstageTabItem : null;

                //-- check for PrintTab
                if (this.amBtnPrintDlg.Name == selectedItem.Name)
                    UpdatePrintDlgContent();
                // Leaving the Print tab closes its loaded PDF.
                if (removedItem != null && this.amBtnPrintDlg.Name == removedItem.Name)
                    appMenuContentPrint.ClosePdf();

                //-- check for CreateTab
                if (this.amBtnCreateDlg.Name == selectedItem.Name)
                    UpdateCreateDlgContent();
                // Leaving the Create tab closes its loaded PDF.
                if (removedItem != null && this.amBtnCreateDlg.Name == removedItem.Name)
                    appMenuContentCreate.ClosePdf();

                //-- Check for OpenTab
                if (this.amBtnOpenDlg.Name == selectedItem.Name)
                    UpdateOpenDlgContent();
            }

            // Runs even when no item was added, so IsCreateDlgActive also follows a pure
            // deselection.
            UpdateCreateDialogState();

            // Focus moves only when a tab was actually selected.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
                SetFocusOnActiveTabItem();
        }

        private void btnChangeIconsColor_Click(object sender, RoutedEventArgs e)
        {
            // Switches the icon set and stores the chosen name in the user settings under
            // UiIconsCustom.
            ElseThemeManager.ChangeIcons("Color");
            User.Default.UiIconsCustom = "Color";
        }

        private void btnChangeIconsWin8_Click(object sender, RoutedEventArgs e)
        {
            // Same as the Color handler, but for the "Win8" icon set.
            ElseThemeManager.ChangeIcons("Win8");
            User.Default.UiIconsCustom = "Win8";
        }

        private void btnChangeIconsWin10_Click(object sender, RoutedEventArgs e)
        {
            // Same as the Color handler, but for the "Win10" icon set.
            ElseThemeManager.ChangeIcons("Win10");
            User.Default.UiIconsCustom = "Win10";
        }

        private void bsFileMenu_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once the backstage is loaded, because the fix is applied to that control.
            FluentRibbonHelper.ApplyFluentRibbonBackstageFix(this, bsFileMenu);
        }

        private void bsFileMenu_IsOpenChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // While the backstage is open the help provider keeps its current help, and it stops
            // doing so once the backstage closes.
            HelpProvider.KeepCurrentHelp = (bool)e.NewValue;

            //Update the print preview

            if (amBtnPrintDlg.IsSelected)
            {
                // The print preview is rebuilt on every opening while its tab is selected, and its
                // PDF is closed on every closing.
                if (bsFileMenu.IsOpen)
                    UpdatePrintDlgContent();
                else
                    appMenuContentPrint.ClosePdf();
            }

            if (amBtnCreateDlg.IsSelected)
            {
                // Same rule for the Create tab's final report.
                if (bsFileMenu.IsOpen)
                    UpdateCreateDlgContent();
                else
                    appMenuContentCreate.ClosePdf();
            }

            // IsOpen has just toggled, so the old value is reported as the negation of the new
            // one.
            IsAppMenuOpenChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(Backstage.IsOpenProperty, !bsFileMenu.IsOpen, bsFileMenu.IsOpen));
            // After the listeners run, the order is: dialog state, default tab, navigator focus,
            // tab focus. The last three are delayed past the menu animation. The default-tab reset
            // and the navigator refocus act only once the menu is closed, and tab focus acts only
            // while it is open, so each toggle triggers just the steps that fit.
            UpdateCreateDialogState();
            SetDefaultAppMenuTab();
            ResetFocusOnActiveNavItem();
            SetFocusOnActiveTabItem();
        }
        #endregion

        #region AccordionPanel
        private void AccordionExpandAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // Expanding or collapsing all panels is offered only when the accordion does not
            // collapse panels automatically.
            e.CanExecute = !AccordionPanelManager.Instance.AutoCollapse;
        }
        private async void AccordionExpandAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // The current navigator item is captured before the panels change and selected again
            // afterwards.
            var activeItem = ShellViewModel.CurrentNavigatorItem;
            AccordionPanelManager.Instance.ExpandAllPanels();
            await ShellViewModel.SelectItemAsync(activeItem, true);
        }
        private void AccordionCollapseAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            e.CanExecute = !AccordionPanelManager.Instance.AutoCollapse;
        }
        private async void AccordionCollapseAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!VisibilityAllowsExecution(e))
                return;

            // Same steps as ExpandAll, but collapsing the panels.
            var activeItem = ShellViewModel.CurrentNavigatorItem;
            AccordionPanelManager.Instance.CollapseAllPanels();
            await ShellViewModel.SelectItemAsync(activeItem, true);
        }

        #endregion

        #region ShellRibbon
        private void ShellRibbon_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Subscribes to the new view model. SetDefaultAppMenuTab(true) then selects the About
            // tab at once, whether or not the backstage is open.
            if (ShellViewModel != null)
                ShellViewModel.PropertyChanged += ShellViewModel_PropertyChanged;
            SetDefaultAppMenuTab(true);
        }

        private void ShellViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //- Prüfung durchgeführt & DataModel mit Fehler
            if (e.PropertyName == CSUtils.PN(() => ShellViewModel.HasValidTreeValidationResult)
                || e.PropertyName == CSUtils.PN(() => ShellViewModel.HasValidDocumentModelValidationResult)
                || e.PropertyName == CSUtils.PN(() => ShellViewModel.HasCurrentDocumentModelValidationResult))
            {
                // Icon choice. If the tree is invalid, the error icon is shown. If there is no
                // current document-model result, the plain check icon is shown. Otherwise the icon
                // is OK or error according to validity. For example, a valid tree with a current
                // but invalid document-model result gives IconDocumentCheckError.
                if (ShellViewModel.HasValidTreeValidationResult == false)
                    CurrentBtnCheckIcon = "IconDocumentCheckError";
                else if (ShellViewModel.HasCurrentDocumentModelValidationResult == false)
                    CurrentBtnCheckIcon = "IconDocumentCheck";
                else
                    CurrentBtnCheckIcon = ShellViewModel.HasValidDocumentModelValidationResult ? "IconDocumentCheckOK" : "IconDocumentCheckError";
            }

            //- Die Dienststellenangaben wurden geöffnet
            if (e.PropertyName == CSUtils.PN(() => ShellViewModel.CurrentItemIndex))
            {
                // When the current item is the SiBe_Dienstelle entry, its cached screen is kept so
                // the Dienststelle save command can reach it. For any other item, the reference is
                // dropped.
                var currentItem = ShellViewModel.CurrentNavigatorItem;
                if (currentItem != null && currentItem.ItemId == NavigatorItemId.SiBe_Dienstelle)
                    DienststellenAngaben = currentItem.GetCachedScreen() as DienststellenAngabenViewModel;
                else
                    DienststellenAngaben = null;
                // Both properties are raised, and the command requery is forced, so that
                // RibbonSaveDienststelle_CanExecute is asked again.
                IsDienststellenAngabenActive = DienststellenAngaben != null;
                OnPropertyChanged(CSUtils.PN(() => DienststellenAngaben));
                OnPropertyChanged(CSUtils.PN(() => IsDienststellenAngabenActive));
                CommandManager.InvalidateRequerySuggested();
            }
        }

        #endregion

        #region IShellRibbon
        #region IsAppMenuOpen
        /// <summary>
        /// Read straight from the backstage, so it has no cached state of its own.
        /// </summary>
        public bool IsAppMenuOpen { get { return bsFileMenu.IsOpen; } }

        public event DependencyPropertyChangedEventHandler IsAppMenuOpenChanged;
        #endregion

        #region OpenAppMenu
        /// <summary>
        /// Each case calls the matching Executed handler with a null argument. Those handlers check
        /// their UI state flags themselves, so opening the menu this way follows the same rules as
        /// a command. Save runs the save directly rather than opening a tab.
        /// </summary>
        public void OpenAppMenu(DialogType dialogType)
        {
            switch (dialogType)
            {
                case DialogType.New:
                    RibbonOpenNewDialog_Executed(this, null);
                    break;

                case DialogType.Load:
                    RibbonOpenLoadDialog_Executed(this, null);
                    break;

                case DialogType.Save:
                    RibbonOpenSaveDialog_Executed(this, null);
                    break;

                case DialogType.SaveAs:
                    RibbonOpenSaveAsDialog_Executed(this, null);
                    break;

                case DialogType.Print:
                    RibbonOpenPrintDialog_Executed(this, null);
                    break;

                case DialogType.Create:
                    RibbonOpenCreateDialog_Executed(this, null);
                    break;

                case DialogType.Close:
                    CloseAppMenu();
                    break;
            }
        }
        #endregion

        #region CloseAppMenu
        /// <summary>
        /// Does nothing when the backstage is already closed.
        /// </summary>
        public void CloseAppMenu()
        {
            if (bsFileMenu.IsOpen)
                bsFileMenu.IsOpen = false;
        }
        #endregion
        #endregion

        #region Private
        private async Task<bool> ValidateDocumentModelFinally()
        {
            // Refreshes the validation result before reading DocumentModelValidationResult, so the
            // check uses the current state of the model.
            await ShellViewModel.UpdateValidationResult(false, true);
            var result = ShellViewModel.DocumentModelValidationResult;

            // Show a message for an incomplete or invalid document model
            if (result.IsValid == false || result.HasUnconfirmedWarnings)
            {
                if (result.IsValid == false || result.HasUnconfirmedWarnings)
                {
                    IMessageBoxHandler messageBoxHandler = IoC.Get<IMessageBoxHandler>();

                    var message = Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_Message;
                    message += System.Environment.NewLine;

                    if (result.IsValid == false)
                    {
                        message += System.Environment.NewLine + Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_MessageCauseIncomplete;
                        message += System.Environment.NewLine + Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_MessageCauseErrors;
                    }

                    if (result.HasUnconfirmedWarnings)
                    {
                        message += System.Environment.NewLine + Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_MessageCauseWarnings;
                    }

                    message += System.Environment.NewLine + System.Environment.NewLine + Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_MessageActionRequest;

                    await messageBoxHandler.ShowMessage(Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_Caption, message);

                    // After the message, the validation result is shown and false is returned, so
                    // no final report is built.
                    ShellViewModel.ShowValidationResult();

                    return false;
                }
            }

            return true;
        }

        #region AppMenu Switch
        /// <summary>
        /// Builds the draft report as a PDF into the Print tab. Being async void, it catches every
        /// exception itself and passes it to the view model afterwards.
        /// </summary>
        private async void UpdatePrintDlgContent()
        {
            //-- Don't continue if backstage is closed
            //-- Or if we are currently updating the preview
            if (bsFileMenu.IsOpen == false || this.isUpdatingPrintPreview == true)
                return;

            // A closed backstage, a running generation or a disabled ShellPrintDraft flag ends the
            // call before any UI is shown.
            if (!UIStateBehavior.GetUIStateOrDefault(
                UIStateKeysShell.ShellPrintDraft,
                UIStateFlag.Enabled, false))
                return;

            //-- Prepare data & UI
            ProgressDialogController controller = null;
            Exception innerException = null;

            try
            {
                isUpdatingPrintPreview = true;
                // Awaited before the progress dialog appears.
                await ShellViewModel.ShowMADPlaceSwitch();
                controller = await ElseDialogManager.ShowProgressDialog(
                    Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_UpdatePrintDlgTitle,
                    Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_UpdatePrintDlgMessage,
                    500, false);

                //-- Generating & Loading print preview
                try
                {
                    // Errors from building or loading the report are caught here, so the progress
                    // dialog is still hidden by the await below.
                    IModelReport modelReport = IoC.Get<IModelReport>();

                    // The report stream is disposed as soon as LoadPdfFromStream returns.
                    using (var resultStream = modelReport.CreateReport(ShellViewModel.DocumentModel, Mode.Draft))
                    {
                        appMenuContentPrint.LoadPdfFromStream(resultStream);
                    }
                }
                catch (Exception e)
                {
                    innerException = e;
                }

                await ElseDialogManager.HideProgressDialogAsync(controller);
                // Cleared so the finally block does not hide the dialog a second time.
                controller = null;
            }
            catch (Exception e)
            {
                innerException = e;
            }
            finally
            {
                // If an exception skipped the awaited hide, the dialog is still open here and is
                // closed synchronously.
                isUpdatingPrintPreview = false;

                if (controller != null && controller.IsOpen)
                    ElseDialogManager.HideProgressDialog(controller);
            }

            //-- handle inner exception
            if (innerException != null && ShellViewModel != null)
                await ShellViewModel.HandleInnerException(innerException, Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_UpdatePrintDlgError);
        }

        /// <summary>
        /// Works like UpdatePrintDlgContent, but validates the model first and builds the final
        /// report into the Create tab.
        /// </summary>
        private async void UpdateCreateDlgContent()
        {
            //-- Don't continue if backstage is closed
            //-- Or if we are currently updating the preview
            if (bsFileMenu.IsOpen == false || this.isUpdatingPrintPreview == true)
                return;
            
            //-- Prepare data & UI
            ProgressDialogController controller = null;
            Exception innerException = null;

            try
            {
                isUpdatingPrintPreview = true;

                // If validation fails, the method returns before any progress dialog exists. The
                // finally block still clears isUpdatingPrintPreview.
                bool validateModel = await ValidateDocumentModelFinally();
                if (!validateModel)
                    return;

                await ShellViewModel.ShowMADPlaceSwitch();
                controller = await ElseDialogManager.ShowProgressDialog(
                    Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_UpdateCreateDlgTitle,
                    Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_UpdateCreateDlgMessage,
                    500, false);

                //-- Generating & Loading print preview
                try
                {
                    IModelReport modelReport = IoC.Get<IModelReport>();

                    // Mode.Final here, where the print preview uses Mode.Draft.
                    using (var resultStream = modelReport.CreateReport(ShellViewModel.DocumentModel, Mode.Final))
                    {
                        appMenuContentCreate.LoadPdfFromStream(resultStream);
                    }
                }
                catch (Exception e)
                {
                    innerException = e;
                }

                await ElseDialogManager.HideProgressDialogAsync(controller);
                controller = null;
            }
            catch (Exception e)
            {
                innerException = e;
            }
            finally
            {
                // Clears the shared flag on every exit path, including the early return after
                // failed validation.
                isUpdatingPrintPreview = false;

                if (controller != null && controller.IsOpen)
                    ElseDialogManager.HideProgressDialog(controller);
            }

            //-- handle inner exception
            if (innerException != null && ShellViewModel != null)
                await ShellViewModel.HandleInnerException(innerException, Else.ResourceLib.Properties.Resources.dlg_ShellRibbonSiBe_UpdateCreateDlgError);
        }

        /// <summary>
        /// Updates the open dialog tab content
        /// </summary>
        private void UpdateOpenDlgContent()
        {
            // Reloads the recent-documents list shown on the Open tab.
            this.appMenuContentOpen.RefreshRecentDocsList();
        }

        /// <summary>
        /// Updates the IsCreateDlgActive indicator in ShellViewModel
        /// </summary>
        private void UpdateCreateDialogState()
        {
            // True only while the backstage is open and the Create tab is selected.
            if (ShellViewModel != null)
                ShellViewModel.IsCreateDlgActive = bsFileMenu.IsOpen == true && amBtnCreateDlg.IsSelected == true;
        }

        /// <summary>
        /// Sets focus on active tab
        /// </summary>
        private void SetFocusOnActiveTabItem()
        {
            // Waits for the menu animation on a background task, then runs the rest on the
            // dispatcher. It checks again that the menu is still open.
            Task.Delay(ControlsHelper.RecommendedDelayForAppMenuStoryboards).ContinueWith(t =>
            {
                WpfUtils.InvokeDelayed(() =>
                {
                    if (bsFileMenu.IsOpen == false)
                        return;

                    Action focusAction = () =>
                    {
                        // The selected-content host from the tab control template is preferred,
                        // and the current tab is the fallback. If the target cannot take focus,
                        // its first focusable visual child is searched for, then its logical
                        // child.
                        var fe = btcFileMenu.Template?.FindName("PART_SelectedContentHost", btcFileMenu) as FrameworkElement
                                 ?? currentBackstageTab;
                        if (fe != null)
                        {
                            if (!fe.Focusable)
                                fe = ControlsHelper.FindVisualFocusableChild(fe, false, true, false)
                                     ?? ControlsHelper.FindLogicalFocusableChild(fe, false, true, false);
                            if (fe != null && fe.Focusable)
                            {
                                fe.Focus();
                                Keyboard.Focus(fe);
                            }
                        }
                    };

                    // While a dialog is shown, focusing is postponed until the dialog closes.
                    if (ElseDialogManager.IsDialogShown)
                    {
                        // Declared as null first so the lambda can refer to itself and
                        // unsubscribe, which makes the deferred focus run only once.
                        Action<bool> onDialogClosed = null;
                        onDialogClosed = isShown =>
                        {
                            if (!isShown)
                            {
                                ElseDialogManager.DialogIsShownChanged -= onDialogClosed;
                                focusAction();
                            }
                        };
                        ElseDialogManager.DialogIsShownChanged += onDialogClosed;
                    }
                    else
                    {
                        focusAction();
                    }
                }, DispatcherPriority.Normal);
            });
        }

        //Setzt Standard-Seite im FileMenu
        private void SetDefaultAppMenuTab(bool ignoreOpenState = false)
        {
            // Selects the About tab when the menu is closed, or unconditionally when
            // ignoreOpenState is set.
            Action resetTabAction = () =>
            {
                if ((bsFileMenu.IsOpen == false) | ignoreOpenState)
                    amBtnAboutDlg.IsSelected = true;
            };

            // The forced path runs synchronously; it is used when the DataContext changes.
            if (ignoreOpenState)
            {
                resetTabAction();
                return;
            }

            // The unforced path waits for the animation and then checks the open state again, so a
            // menu reopened in the meantime keeps its selected tab.
            Task.Delay(ControlsHelper.RecommendedDelayForAppMenuStoryboards).ContinueWith(t =>
            {
                WpfUtils.InvokeDelayed(() =>
                {
                    resetTabAction();
                }, DispatcherPriority.Normal);
            });
        }

        //Setzt Fokus auf aktiven  Navigationseintrag zurück
        private void ResetFocusOnActiveNavItem()
        {
            Task.Delay(ControlsHelper.RecommendedDelayForAppMenuStoryboards).ContinueWith(t =>
            {
                WpfUtils.InvokeDelayed(() =>
                {
                    // Reselects the current navigator item only when the menu is closed and a
                    // document model exists. The returned task is not awaited.
                    if ((bsFileMenu.IsOpen == false
                        & ShellViewModel != null)
                        && ShellViewModel.HasDocumentModel == true)
                        ShellViewModel.SelectItemAsync(ShellViewModel.CurrentNavigatorItem, true);
                }, DispatcherPriority.Normal);
            });
        }
        #endregion


        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name, and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        }
        #endregion
        #endregion
    }

}
