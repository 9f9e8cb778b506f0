/*
 * Manages the open document and its navigator tree in the shell: it handles auto-update progress,
 * keeps a flat item list and lookup tables in step with the navigator tree, moves the selection to
 * focused fields, and creates, opens and imports documents. Assigning NavigatorItems rebuilds the
 * flat list that FollowFocus, SelectionChanged and validation search. Assigning DocumentModel
 * moves the model's ValidateNavigatorItem subscription to the new model, and those events lead
 * back into ValidateItem for the matching item. The inFollowFocus flag is shared by FollowFocus
 * and SelectionChanged. While it is set, a selection change only validates the item that was
 * current before, without running SelectItemAsync. The new, open and import flows close the app
 * menu when they fail or are cancelled.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;
using Else.Base;
using Else.Base.AutoUpdate;
using Else.Base.Logging;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Controls;
using Else.Main.Views;
using Else.Main.Views.Dialogs;
using Else.Model;
using Else.Model.Interfaces;
using Else.Model.Persistence;
using Else.Model.SessionData;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using Else.ResourceLib.Properties;
using Else.ViewModel.Interfaces;
using Else.WpfBase.Utils;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using Screen = Caliburn.Micro.Screen;
using Screens = System.Collections.Generic.IEnumerable<Caliburn.Micro.IScreen>;
using Else.ViewModel.Navigator;
using System.Linq;
using System.Collections.ObjectModel;


namespace Else.Main.ViewModels
{
    public partial class ShellViewModel : Conductor<IScreen>, IShell
    {
        public event EventHandler<DocumentSavedEventArgs> DocumentSaved;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;

        /// <summary>
        /// Unsubscribes itself once a run is done or has failed, so later progress events are
        /// ignored. Every dialog is scheduled through WpfUtils.InvokeDelayed rather than shown
        /// inside the event handler. Only the LastUpdateFailed error exits the application, after
        /// its message is dismissed. An available update exits only when the user confirms the
        /// update dialog and the installer has been launched.
        /// </summary>
        private void autoUpdater_Progress(object sender, AutoUpdateEventArgs e)
        {
            if (e.Done || e.Error != null)
            {
                AutoUpdater.Progress -= autoUpdater_Progress;
            }

            if (e.Error != null)
            {
                if (e.State == AutoUpdateState.LastUpdateFailed)
                {
                    WpfUtils.InvokeDelayed(
                        async () =>
                        {
                            await IoC.Get<IMessageBoxHandler>().ShowError(Resources.const_AutoUpdate_CheckFailedCaption, Resources.const_AutoUpdate_LastUpdateFailed);
                            Exit();
                        });
                }
                else
                {
                    WpfUtils.InvokeDelayed(
                        async () => await IoC.Get<IMessageBoxHandler>().ShowError(Resources.const_AutoUpdate_CheckFailedCaption, Resources.const_AutoUpdate_CheckFailed));
                }
                // A failed event ends here, so it never reaches the update-available branch even
                // if its state were UpdateAvailable.
                return;
            }

            if (e.State == AutoUpdateState.UpdateAvailable)
            {
                WpfUtils.InvokeDelayed(async () =>
                {
                    string filename = AutoUpdater.DownloadInstallerFilename;
                    if (await ElseUpdateDialog.ShowDialog(this, filename))
                    {
                        System.IO.Directory.SetCurrentDirectory("C:\\");

                        AutoUpdater.LaunchElseUpdate(filename);
                        Exit();
                    }
                });
            }
        }

        public bool NavigatorItemsReady => NavigatorItems != null;

        public ObservableCollection<INavigatorItem> NavigatorItems
        {
            get
            {
                return navigatorItems;
            }
            // Replacing the collection disposes every old item and clears both the old collection
            // and the flat list. This requires each item to be IDisposable, or the cast throws.
            // Assigning the same instance skips disposal but still rebuilds everything below.
            // CollectNavigatorNumbers is handed lstNavigatorItems, so BuildLinearItemList has to
            // run before it.
            private set
            {
                if (navigatorItems != null && navigatorItems != value)
                {
                    foreach (INavigatorItem item in navigatorItems)
                    {
                        ((IDisposable)item).Dispose();
                    }
                    navigatorItems.Clear();
                    lstNavigatorItems.Clear();
                }

                navigatorItems = value;
                // -1 marks that no item is current; SelectionChanged's follow-focus branch only
                // validates a previous item when this index is 0 or more.
                currentItemIndex = -1;
                BuildLinearItemList();
                NavigatorFactory.CollectNavigatorNumbers(lstNavigatorItems, VerwendungInEAs.Verwendet, NavigatorFactory.ReferableNavigatorNumbers);
                NavigatorFactory.CollectNavigatorNumbers(lstNavigatorItems, VerwendungInEAs.MADVerwendet, NavigatorFactory.ReferableMADNavigatorNumbers);
                CacheNavigatorItems();
                NotifyOfPropertyChange(() => NavigatorItems);
            }
        }

        public string Header
        {
            get
            {
                return header;
            }
            // Equal strings raise nothing. A real change also raises DisplayName, so bindings to
            // it re-read.
            private set
            {
                if (!string.Equals(header, value))
                {
                    header = value;
                    NotifyOfPropertyChange(() => Header);
                    NotifyOfPropertyChange(() => DisplayName);
                }
            }
        }

        public Visibility NavigatorVisibility
        {
            get
            {
                // The backing field is nullable, so an unset visibility reads as Collapsed here
                // and as not visible in NavigatorIsVisible.
                return navigatorVisibility ?? Visibility.Collapsed;
            }
            private set
            {
                if (navigatorVisibility != value)
                {
                    navigatorVisibility = value;
                    NotifyOfPropertyChange(() => NavigatorVisibility);
                    NotifyOfPropertyChange(() => NavigatorIsVisible);
                }
            }
        }

        public bool NavigatorIsVisible
        {
            get
            {
                return navigatorVisibility == Visibility.Visible;
            }
            // Ignores the assigned value, so a two-way binding cannot change visibility. The value
            // changes only through the NavigatorVisibility setter, which also raises this
            // property.
            set
            {
            }
        }

        public IDocumentModel DocumentModel
        {
            get
            {
                return documentModel;
            }
            // The old model loses the validation handler first. Its DienststellenAngaben is kept
            // in letzteDienststellenAngaben with ParentModel set to null, detaching it from the
            // old model. Reassigning the same model removes and re-adds the handler, so it is
            // never subscribed twice. Assigning null leaves no subscription and sets the parameter
            // provider's document to null when a provider is registered.
            set
            {
                if (documentModel != null)
                {
                    documentModel.ValidateNavigatorItem -= documentModel_ValidateNavigatorItem;
                    letzteDienststellenAngaben = documentModel.DienststellenAngaben;
                    if (letzteDienststellenAngaben != null)
                    {
                        ((IModel)letzteDienststellenAngaben).ParentModel = null;
                    }
                }

                documentModel = value;
                if (documentModel != null)
                {
                    documentModel.ValidateNavigatorItem += documentModel_ValidateNavigatorItem;
                }

                IElseParameterProvider parameterProvider = IoC.Get<IElseParameterProvider>();
                if (parameterProvider != null)
                {
                    parameterProvider.Dokument = value;
                }

                // Each flag derived from the model is raised here, because none of them has its
                // own setter that would notify.
                NotifyOfPropertyChange(() => DocumentModel);
                NotifyOfPropertyChange(() => HasDocumentModel);
                NotifyOfPropertyChange(() => HasPrintableDocumentModel);
                NotifyOfPropertyChange(() => IsMADUe23Erg);
                NotifyOfPropertyChange(() => IsMad);
                NotifyOfPropertyChange(() => IsUe3ie);
            }
        }

        /// <summary>
        /// Validates the first flat-list item whose ItemId equals the event's id, at Level1. While
        /// suspendedValidateItemOnHasErrorsChanged is set, the item is queued in
        /// validatedItemsDuringSuspend instead. Ids that are not a NavigatorItemId, ids with no
        /// matching item, and a null list are ignored.
        /// </summary>
        private void documentModel_ValidateNavigatorItem(object sender, ValidateNavigatorItemEventArgs e)
        {
            if (e.NavigatorItemId is NavigatorItemId itemId && lstNavigatorItems != null)
            {
                foreach (INavigatorItem item in lstNavigatorItems)
                {
                    if (item.ItemId == itemId)
                    {
                        if (!suspendedValidateItemOnHasErrorsChanged)
                        {
                            ValidateItem(item, false, false, false, NavigatorLevel.Level1, false);
                            return;
                        }
                        validatedItemsDuringSuspend.Add(item);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true without acting while already following focus or for an empty id, so nested
        /// calls do nothing. Example: the number maps to index 3, items 3 and 4 are not selectable
        /// and item 5 is. Item 5 is then expanded with its collapsed ancestors and selected.
        /// Returns false for an unknown number, when the walk runs off the end, or when it lands on
        /// index 0.
        /// </summary>
        public bool FollowFocus(string navigatorId)
        {
            if (inFollowFocus || string.IsNullOrEmpty(navigatorId))
            {
                return true;
            }

            int index;
            if (dictNavigatorItemsNumberIndex.TryGetValue(navigatorId, out index) && index >= 0 && index < lstNavigatorItems.Count)
            {
                try
                {
                    inFollowFocus = true;
                    while (index < lstNavigatorItems.Count && !lstNavigatorItems[index].IsSelectable)
                    {
                        index++;
                    }

                    // Index 0 is never a focus target. The finally block still runs on this
                    // return, so the flag reset is scheduled.
                    if (index == 0 || index == lstNavigatorItems.Count)
                    {
                        return false;
                    }

                    INavigatorItem item = lstNavigatorItems[index];
                    if (!item.IsExpanded)
                    {
                        item.IsExpanded = true;
                        // Climbing stops at the first ancestor that is already expanded, so only
                        // the collapsed run directly above the item is opened.
                        for (INavigatorItem parent = item.Parent; parent != null && !parent.IsExpanded; parent = parent.Parent)
                        {
                            parent.IsExpanded = true;
                        }
                    }

                    if (item.IsSelectable)
                    {
                        item.IsSelected = true;
                    }
                }
                finally
                {
                    // The reset is deferred, so a SelectionChanged call raised by setting
                    // IsSelected still sees the flag set and takes its lighter branch.
                    WpfUtils.InvokeDelayed(() => inFollowFocus = false);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tries every contiguous sub-path, longest first from each start. For [A,B,C] the keys
        /// tried are "A,B,C", "A,B", "A", "B,C", "B" and "C". The first key found in
        /// dictNavigatorTargetPathToNumber whose number FollowFocus accepts wins. A key whose
        /// number is rejected lets the search continue. The tuple's second item is not used here.
        /// </summary>
        public bool FollowFocus(List<string> targetPath)
        {
            if (inFollowFocus || targetPath == null || targetPath.Count == 0)
            {
                return true;
            }

            for (int start = 0; start < targetPath.Count; start++)
            {
                for (int length = targetPath.Count - start; length >= 1; length--)
                {
                    string key = string.Join(",", targetPath.ToArray(), start, length);
                    Tuple<string, bool> target;
                    if (dictNavigatorTargetPathToNumber.TryGetValue(key, out target) && FollowFocus(target.Item1))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void MovePrev()
        {
            OffsetIndex(-1);
        }

        public void MoveNext()
        {
            OffsetIndex(1);
        }

        /// <summary>
        /// IndexOf returns -1 for an item outside the flat list, which Math.Max turns into index 0.
        /// Outside follow-focus, only a selected item starts SelectItemAsync. During follow-focus,
        /// the previously current item is validated and the index is moved without a full
        /// selection.
        /// </summary>
        public async void SelectionChanged(INavigatorItem item)
        {
            if (item == null)
            {
                return;
            }

            int index = Math.Max(0, lstNavigatorItems.IndexOf(item));
            if (!inFollowFocus)
            {
                if (item.IsSelected)
                {
                    await SelectItemAsync(index, false, true);
                }
            }
            else if (index != currentItemIndex && currentItemIndex >= 0 && currentItemIndex < lstNavigatorItems.Count)
            {
                INavigatorItem previousItem = lstNavigatorItems[currentItemIndex];
                if (previousItem != null && previousItem != item)
                {
                    ValidateItem(previousItem, false, false, false, NavigatorLevel.Level1, false);
                    currentItemIndex = index;
                }
            }
        }

        public string Context
        {
            get
            {
                return context;
            }
            private set
            {
                if (!string.Equals(value, context))
                {
                    context = value;
                    NotifyOfPropertyChange(() => Context);
                }
            }
        }

        /// <summary>
        /// Cancelling the new-declaration dialog, or a null dialog result, exits the application
        /// instead of leaving the shell without a document.
        /// </summary>
        public async void NewDocument()
        {
            logger.Debug("Starting with a new document");
            INewSecurityDeclaration dialog = NewSecurityDeclaration;
            if ((await wm.ShowDialogAsync(dialog)).GetValueOrDefault(false))
            {
                await CreateNewSecDocAsync();
            }
            else
            {
                Exit();
            }
        }

        public async void CreateNewSecDoc()
        {
            // A declined unsaved-data check or a failed creation closes the app menu.
            if (!await CreateNewSecDocAsync())
            {
                await CloseAppMenuAsync();
            }
        }

        /// <summary>
        /// Returns false when CheckUnsavedData declines, before any dialog opens. The title and the
        /// initialisation path depend on IsSiBe. SiBe initialises an order from NewOrder's kind and
        /// resets the current index and AuftragsArt. Otherwise the person and check kind from
        /// NewSecurityDeclaration are used.
        /// </summary>
        internal async Task<bool> CreateNewSecDocAsync()
        {
            if (!await CheckUnsavedData(null, null, null, null))
            {
                return false;
            }

            Exception innerException = null;
            ProgressDialogController controller = null;
            try
            {
                controller = await ElseDialogManager.ShowProgressDialog(
                    IsSiBe ? Resources.dlg_ShellViewModel_CreateNewSecDocTitleForm : Resources.dlg_ShellViewModel_CreateNewSecDocTitleSichErkl,
                    Resources.dlg_ShellViewModel_CreateNewSecDocMessage,
                    500,
                    false);
                DocumentModel = IoC.Get<IDocumentModel>();
                // Failures during initialisation are caught here, so the progress dialog is still
                // hidden before the error is reported.
                try
                {
                    if (IsSiBe)
                    {
                        OrderKind orderKind = NewOrder.InitialOrderKind;
                        currentItemIndex = -1;
                        AuftragsArt = DeclarationForm.Undefined;
                        DocumentModel.InitAuftrag(orderKind);
                    }
                    else
                    {
                        DeclarationPersonKind personKind = NewSecurityDeclaration.PersonKind;
                        DeclarationCheckKind checkKind = NewSecurityDeclaration.CheckKind;
                        DocumentModel.Init(personKind, checkKind);
                    }

                    await PrepareShellViewModelAsync();
                    NotifyOfPropertyChange(() => HasPrintableDocumentModel);
                    // Cleared, so the new document carries no file name or password over from the
                    // previous one.
                    LastSaveFileName = null;
                    LastSavePassword = null;
                }
                catch (Exception ex)
                {
                    innerException = ex;
                }

                await ElseDialogManager.HideProgressDialogAsync(controller, 0);
                // Nulling the controller after a normal hide means the finally block hides it only
                // when an exception skipped this step.
                controller = null;
            }
            catch (Exception ex)
            {
                innerException = ex;
            }
            finally
            {
                if (ShellViewWindow != null && controller != null && controller.IsOpen)
                {
                    ElseDialogManager.HideProgressDialog(controller, 0);
                }
            }

            // Errors from either try block are reported once, through HandleInnerException, after
            // the progress dialog is gone.
            if (innerException != null)
            {
                await HandleInnerException(innerException, Resources.dlg_ShellViewModel_CreateNewSecDocError, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null when the SiBe_Dienstelle item is missing, when it has no cached screen, or
        /// when that screen is not an IDienststellenAngaben.
        /// </summary>
        private IDienststellenAngaben GetCurrentDienststellenAngabenVieModel()
        {
            IDienststellenAngaben dienststellenAngaben = null;
            INavigatorItem item = GetItem(NavigatorItemId.SiBe_Dienstelle);
            if (item != null)
            {
                dienststellenAngaben = item.GetCachedScreen() as IDienststellenAngaben;
            }
            return dienststellenAngaben;
        }

        public async void OpenDocument()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = ElseDocsFolder;
            // The user role decides the file type offered: SiBe users open FileTypeElseErkl files
            // and everyone else opens FileTypeElse files.
            if (SessionData.HasUserRoleSiBe)
            {
                openFileDialog.Filter = "ELSE-Auftrag|*" + FileTypeElseErkl;
            }
            else
            {
                openFileDialog.Filter = "ELSE|*" + FileTypeElse;
            }

            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                string fileName = openFileDialog.FileName;
                await OpenDocument(fileName, null);
            }
            else
            {
                // Cancelling the file dialog closes the app menu, the same as a failed open.
                await CloseAppMenuAsync();
            }
        }

        /// <summary>
        /// Opens a declaration file converted to the person and check kind chosen on the New page.
        /// </summary>
        public async void ImportDocument()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = ElseDocsFolder;
            openFileDialog.Filter = "ELSE|*" + FileTypeElse;
            // The || short-circuit means OpenDocumentAsync runs only after a file was picked. The
            // transform gets a new DocumentIdMapper for each import.
            if (!openFileDialog.ShowDialog().GetValueOrDefault() ||
                !await OpenDocumentAsync(openFileDialog.FileName, doc => Else.Model.Models.DocumentModel.Transform(doc, NewSecurityDeclaration.PersonKind, NewSecurityDeclaration.CheckKind, new DocumentIdMapper(), null)))
            {
                await CloseAppMenuAsync();
            }
        }

        public async Task OpenDocument(string fileName, string password = null)
        {
            // A failed open closes the app menu. The version and residence checks below run only
            // after a successful open, and only for users without the SiBe role.
            if (!await OpenDocumentAsync(fileName, null, password))
            {
                await CloseAppMenuAsync();
            }
            else if (!SessionData.HasUserRoleSiBe)
            {
                IModelPersistence persistence = IoC.Get<IModelPersistence>();
                if (DocumentModel != null)
                {
                    IMessageBoxHandler messageBoxHandler = IoC.Get<IMessageBoxHandler>();
                    // A file whose OriginalFileVersion differs from
                    // persistence.CurrentDocumentVersion gets a warning and a jump to the first
                    // item. It is then marked changed, so the converted data counts as unsaved.
                    if (!string.Equals(persistence.CurrentDocumentVersion, DocumentModel.OriginalFileVersion))
                    {
                        await messageBoxHandler.ShowMessage(Resources.const_Daten_aus_alter_Version, Resources.const_Daten_aus_alter_Version_pruefen);
                        // Checked again because the model could change while the message box was
                        // awaited.
                        if (DocumentModel != null)
                        {
                            await SelectItemAsync(0, false, true);
                        }
                        IsChanged = true;
                    }
                    else if (DocumentModel.AnzahlVerschobenerSMBS2AuslandsWohnsitze > 0)
                    {
                        await messageBoxHandler.ShowMessage(Resources.const_Wohnsitze_Stammdaten, Resources.const_SMBS_Wohnsitze_verschoben);
                        IsChanged = true;
                    }
                }
            }
        }
    }
}
