/*
 * Runs the shell's validation, file creation, e-mail sending, printing and help actions. A check
 * builds a ValidatorResultCategory tree from the navigator items on a worker thread and validates
 * DocumentModel there. It then hands the tree to the UI, either at once or at application idle.
 * The flags isCheckingAsync, pendingCheckingRequests and validationRepeated are guarded by
 * checkAsyncLock, so overlapping check requests merge into a few chained reruns. The create
 * actions go in a fixed order: commit unsaved data, ask for a target in a SaveFileDialog, warn
 * about files that would be overwritten, persist the model, print the PDF, then optionally mail
 * it, show the result and close the app menu.
 */
using Caliburn.Micro;
using Else.Model.Report;
using Else.Model.Types;
using Else.Model.Persistence;
using Else.Model.SessionData;
using Else.ResourceLib;
using Else.ViewModel.Navigator;
using Else.ViewModel.Interfaces;
using Else.Base.Validation;
using Else.Base.MessageBoxHandler;
using Else.Base.Email;
using Else.WpfBase.Utils;
using Else.Help;
using Else.Main.Views.Dialogs;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Else.Main.ViewModels
{
    using Properties = Else.ResourceLib.Properties;
    public partial class ShellViewModel
    {
        /// <summary>
        /// zzgl. C19-Drucken
        /// </summary>
        public async void PrintBlankC19()
        {
            // When the template path comes back null or empty, the method ends silently with no
            // message.
            var ModelReport = IoC.Get<IModelReport>();
            var pathBlankC19 = ModelReport.GetTemplatePath(TemplateKind.C19, Mode.Empty);
            if (!string.IsNullOrEmpty(pathBlankC19))
            {
                Exception exOccured = null;
                try
                {
                    // GetTempFileName supplies a unique name in the temp folder, and only that
                    // name is reused. For example, tmpA1B2.tmp becomes Else_C19_tmpA1B2.pdf in the
                    // same folder, and the .pdf ending lets the opened copy be treated as a PDF.
                    var sTempFile = System.IO.Path.GetTempFileName();
                    sTempFile = System.IO.Path.Combine(
                        System.IO.Path.GetDirectoryName(sTempFile),
                        "Else_C19_" + System.IO.Path.GetFileNameWithoutExtension(sTempFile) + ".pdf");
                    // File.Copy is called without the overwrite flag, so it throws if the target
                    // already exists; the catch below reports that like any other failure.
                    File.Copy(pathBlankC19, sTempFile);
                    System.Diagnostics.Process.Start(sTempFile);
                }
                catch (Exception ex)
                {
                    // The exception is only kept here and reported after the try block, together
                    // with the C19-specific message and the generic error title.
                    exOccured = ex;
                }

                if (exOccured != null)
                {
                    var sbMessage = new StringBuilder();
                    sbMessage.AppendLine(Properties.Resources.dlg_ShellViewModel_PrintBlankC19ErrorMessage);
                    await HandleInnerException(exOccured, sbMessage.ToString(),
                        Properties.Resources.dlg_ShellViewModel_GenericError);
                }
            }
        }

        /// <summary>
        /// Walks the navigator tree depth-first and adds a descriptor only for items that return a
        /// validation model. If an item has no model, its whole subtree is skipped, including
        /// children that would have one. Root items get a null parent and depth 0, and each level
        /// down adds one. The two ref descriptors are only passed along in this method.
        /// </summary>
        private void AddResultCategory(ValidatorResultCategory vrc, INavigatorItem item, CategoryDescriptor parent, int depth,
            ref CategoryDescriptor wohnsitzeBP, ref CategoryDescriptor wohnsitzeMbP)
        {
            Else.Base.Model.IModel model = item.GetValidationModel(DocumentModel);
            if (model != null)
            {
                var categoryDescriptor = vrc.AddDescriptor(parent, item.Text, model, item.PropertyGroupKey, depth, item);
                foreach (INavigatorItem childItem in item.Children)
                {
                    AddResultCategory(vrc, childItem, categoryDescriptor, depth + 1, ref wohnsitzeBP, ref wohnsitzeMbP);
                }
            }
        }

        /// <summary>
        /// User-triggered check: it shows the progress dialog, validates, and opens the validation
        /// panel only if the check succeeded.
        /// </summary>
        public async void Check() 
        {
            await UpdateValidationResult(showResult: true);
        }

        internal void UpdateCheck()
        {
            // Background rechecks happen only while a document is loaded, the shell window exists
            // and its validation panel is visible; in any other case the method returns and
            // nothing is validated.
            if (DocumentModel == null || ShellViewWindow == null || !ShellViewWindow.IsValidationShown) return;

            // The returned task is not awaited, so this returns as soon as CheckAsync reaches its
            // first await, and the UI update is later queued at ApplicationIdle.
            CheckAsync(delayUntilIdle: true);
        }

        private async Task CheckAsync(bool delayUntilIdle)
        {
            if (DocumentModel == null)
            {
                return;
            }

            // When a check is already running, this request is only counted and dropped. The
            // running check's finally block reads the count and schedules a rerun if it is above
            // zero.
            lock (checkAsyncLock)
            {
                if (isCheckingAsync)
                {
                    pendingCheckingRequests += 1;
                    TraceLog(() => $"{nameof(ShellViewModel)}.{nameof(CheckAsync)} >> SKIPPING, execution already queued!");
                    return;
                }
            }

            lock (checkAsyncLock)
            {
                // The flag is cleared again either in the catch around the worker task or in the
                // finally of updateUI, so every path out of a started check releases it.
                isCheckingAsync = true;
            }

            ValidatorResultCategory result;
            try
            {
            // Building the category tree and running ValidateModel happen on a thread-pool thread;
            // the results reach the UI only through updateUI below.
            result = await Task.Run(() =>
            {
                long ticks0 = DateTime.Now.Ticks;

                var vrc = new ValidatorResultCategory();
                
                CategoryDescriptor wohnsitzeBP = null;
                CategoryDescriptor wohnsitzeMbP = null;
                foreach (var navigatorItem in this.navigatorItems)
                {
                    AddResultCategory(vrc, navigatorItem, null, 0, ref wohnsitzeBP, ref wohnsitzeMbP);
                }

                lstNavigatorItems[CurrentItemIndex].GetCachedScreen();

                var validator = IoC.Get<IValidator>();

                // The pending count is reset just before ValidateModel. Requests counted before
                // this point are covered by this run, while those that arrive during validation
                // make the finally block schedule a rerun.
                lock (checkAsyncLock)
                {
                    pendingCheckingRequests = 0;
                }

                long ticksValidateModel = DateTime.Now.Ticks;
                var validationResult = validator.ValidateModel(DocumentModel, null);
                // Elapsed ticks are 100-nanosecond units, so for example 12,345,678 ticks is
                // logged as 1234.568ms.
                TraceLog(() => $"{nameof(ShellViewModel)}.{nameof(CheckAsync)} >> ValidateModel duration: {new TimeSpan(DateTime.Now.Ticks - ticksValidateModel).TotalMilliseconds:0.000}ms");

                if (DocumentModel != null)
                {
                    // The failure counter is cleared before it is filled, so it reflects only the
                    // newest validation result and never adds to counts from an earlier run.
                    DocumentModel.FailureCounter.Clear();
                    DocumentModel.FailureCounter.SetFromValidationResult(validationResult);
                }

                // Going through the property setter raises change notification and recomputes the
                // valid and current flags whenever the result is non-null.
                DocumentModelValidationResult = validationResult;

                vrc.AddResult(validationResult, this);

                // The logged total is measured from ticks0, so it includes building the category
                // tree as well as validation and AddResult.
                vrc.ValidateAndCreateDurationTicks = DateTime.Now.Ticks - ticks0;
                TraceLog(() => $"{nameof(ShellViewModel)}.{nameof(CheckAsync)} >> Duration: {new TimeSpan(vrc.ValidateAndCreateDurationTicks).TotalMilliseconds:0.000}ms");

                return vrc;
            });
            }
            catch
            {
                // Without this reset, a worker failure would leave isCheckingAsync true, and every
                // later request would only be counted and skipped. The exception is then rethrown
                // to the caller, such as UpdateValidationResult, which reports it.
                lock (checkAsyncLock)
                {
                    isCheckingAsync = false;
                }
                throw;
            }

            // The UI step is wrapped in an Action so the same code can either run at once or be
            // passed to InvokeDelayed with its two arguments.
            var updateUI = new Action<ShellViewModel, ValidatorResultCategory>((svm, vrc) =>
            {
                try
                {
                    // The IValidationResult holder is created from IoC lazily, on the first check
                    // whose results reach the UI.
                    if (svm.ShellValidationResult == null)
                    {
                        var vr = IoC.Get<IValidationResult>();
                        svm.ShellValidationResult = vr;
                    }

                    svm.ShellValidationResult.Results = vrc;

                    if (ShellViewWindow != null)
                    {
                        ShellViewWindow.UpdateValidationResult();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    lock (checkAsyncLock)
                    {
                        // The running flag is cleared before the rerun is scheduled, so the
                        // scheduled CheckAsync does not find itself already running.
                        isCheckingAsync = false;

                        // Reruns are chained at most three times. For example, if requests keep
                        // arriving, validationRepeated rises 0→1→2→3 with one rerun each time. The
                        // run after that sees 3, takes the else branch, sets the counter back to 0
                        // and schedules nothing, so the next outside request starts a fresh chain.
                        if (this.pendingCheckingRequests > 0 && validationRepeated < 3)
                        {
                            this.validationRepeated += 1;
                            // The rerun is queued at ApplicationIdle and keeps the same
                            // delayUntilIdle choice as the run that scheduled it.
                            WpfUtils.InvokeDelayed(new Action<ShellViewModel, bool>(async (vm1, dui) =>
                            {
                                await vm1.CheckAsync(dui);
                            }), this, delayUntilIdle, DispatcherPriority.ApplicationIdle);
                        }
                        else
                        {
                            this.validationRepeated = 0;
                        }
                    }
                }
            });

            // With delayUntilIdle, the result is applied only after higher-priority dispatcher
            // work has been processed. Otherwise it is applied at once, on whichever thread
            // resumed after the worker task.
            if (delayUntilIdle)
            {
                TraceLog(() => $"{nameof(ShellViewModel)}.{nameof(CheckAsync)} >> Queueing validation until ApplicationIdle");
                await WpfUtils.InvokeDelayed(updateUI, this, result, DispatcherPriority.ApplicationIdle);
            }
            else
            {
                updateUI.Invoke(this, result);
            }
        }

        public void OnConfirmedChanged(ValidationFailure vf, bool value)
        {
            // Confirming or unconfirming any failure marks the document as changed, even when no
            // data field was edited.
            IsChanged = true;
            HandleNoSexSelectedConfirmed(vf, value);
        }

        private void HandleNoSexSelectedConfirmed(ValidationFailure vf, bool value)
        {
            // Only failures on the property named "Geschlecht" are handled further. The navigator
            // item comes from the descriptor's UserData, which AddResultCategory set to that item.
            // Its Number is mapped to a screen index, and the cached screen is notified only if it
            // implements IErgaenzendeAngabenCollector. Any failed lookup quietly does nothing.
            if ("Geschlecht" == vf.PropertyName)
            {
                var navigatorItem = vf.CategoryDescriptor.UserData as INavigatorItem;
                if (navigatorItem != null && this.dictNavigatorItemsNumberIndex.TryGetValue(navigatorItem.Number, out var viewModelIndex) &&
                    lstNavigatorItems[viewModelIndex].GetCachedScreen() is IErgaenzendeAngabenCollector eaCollect)
                {
                    eaCollect.AutomatischeErgaenzendeAngabenChanged();
                }
            }
        }

        public async Task UpdateValidationResult(bool showResult = false, bool isFinalValidation = false)
        {
            Exception exOccured = null;
            ProgressDialogController progressDialogController = null;
            try
            {
                // The progress dialog is opened before validation and hidden below on both the
                // success and failure paths.
                progressDialogController = await ElseDialogManager.ShowProgressDialog(
                    Properties.Resources.dlg_ShellViewModel_ValidatingDataDlgTitle,
                    Properties.Resources.dlg_ShellViewModel_ValidatingDataDlgMessage,
                    500, false);

                // This inner catch lets a failed check still reach the normal dialog hide below,
                // while the outer catch handles failures in showing or hiding the dialog itself.
                try
                {
                    if (isFinalValidation)
                    {
                        // IsFinalCheck is only ever set to true in this method; a validation that
                        // is not final leaves its current value untouched.
                        DocumentModel.IsFinalCheck = true;
                    }
                    await CheckAsync(delayUntilIdle: false);
                }
                catch (Exception ex)
                {
                    exOccured = ex;
                }

                await ElseDialogManager.HideProgressDialogAsync(progressDialogController);
                progressDialogController = null;

                // The document counts as valid only if a result exists, it is valid and it has no
                // unconfirmed warnings. For example, an otherwise valid result with one
                // unconfirmed warning gives false. The result is marked current even when the
                // check failed.
                this.HasValidDocumentModelValidationResult = DocumentModelValidationResult != null &&
                                                             DocumentModelValidationResult.IsValid && !DocumentModelValidationResult.HasUnconfirmedWarnings;
                this.HasCurrentDocumentModelValidationResult = true;
            }
            catch (Exception ex)
            {
                exOccured = ex;
            }
            finally
            {
                // After a normal hide the controller is set to null, so this fallback runs only
                // when an exception left the dialog open.
                if (ShellViewWindow != null && progressDialogController != null && progressDialogController.IsOpen)
                    ElseDialogManager.HideProgressDialog(progressDialogController);
            }

            // Errors are reported only after the progress dialog is gone, and the validation panel
            // opens only when no exception occurred.
            if (exOccured != null)
            {
                await HandleInnerException(exOccured, Properties.Resources.dlg_ShellViewModel_ValidatingDataDlgErrorMessage, null);
            }
            else
            {
                if (showResult)
                {
                    ShowValidationResult();
                }
            }
        }

        public void ShowValidationResult()
        {
            if (ShellViewWindow != null)
            {
                ShellViewWindow.ShowValidation();
            }
        }

        /// <summary>
        /// Change notification is raised only for non-null values; setting null stores it without
        /// notifying.
        /// </summary>
        public IValidationResult ShellValidationResult
        {
            get { return _ShellValidationResult; }
            set
            {
                _ShellValidationResult = value;
                if (_ShellValidationResult != null)
                {
                    NotifyOfPropertyChange(() => ShellValidationResult);
                }
            }
        }

        /// <summary>
        /// A non-null result also recomputes both flags with the same rule as
        /// UpdateValidationResult, so any code that sets this property keeps them in step.
        /// </summary>
        public ValidationResult DocumentModelValidationResult
        {
            get { return _DocumentModelValidationResult; }
            set
            {
                _DocumentModelValidationResult = value;
                if (_DocumentModelValidationResult != null)
                {
                    NotifyOfPropertyChange(() => DocumentModelValidationResult);

                    this.HasValidDocumentModelValidationResult = DocumentModelValidationResult != null &&
                                                                 DocumentModelValidationResult.IsValid && !DocumentModelValidationResult.HasUnconfirmedWarnings;
                    this.HasCurrentDocumentModelValidationResult = true;
                }
            }
        }

        public bool HasValidDocumentModelValidationResult
        {
            get { return hasValidDocumentModelValidationResult; }
            set
            {
                hasValidDocumentModelValidationResult = value;
                NotifyOfPropertyChange(() => HasValidDocumentModelValidationResult);
            }
        }

        public bool HasCurrentDocumentModelValidationResult
        {
            get { return hasCurrentDocumentModelValidationResult; }
            set
            {
                hasCurrentDocumentModelValidationResult = value;
                NotifyOfPropertyChange(() => HasCurrentDocumentModelValidationResult);
            }
        }

        /// <summary>
        /// Returns false as soon as any navigator item is in the Invalid state, and true for an
        /// empty list. The setter stores nothing, so the value is always recomputed.
        /// </summary>
        public bool HasValidTreeValidationResult
        {
            get
            {
                foreach (var item in lstNavigatorItems)
                {
                    if (item.State == ValidationState.Invalid)
                        return false;
                }
                return true;
            }
            set
            {

            }
        }

        #region ShowMADPlaceSwitch

        public async Task ShowMADPlaceSwitch()
        {
            // Nothing is shown unless a document and its AuftragSicherheitserklaerung exist.
            if ((DocumentModel != null) && (DocumentModel.AuftragSicherheitserklaerung != null))
            {
                // The notice is wanted when the Umadressierung flag is enabled in either
                // Auftragsdaten or Nachbericht.
                var bShow = (DocumentModel.Auftragsdaten != null && DocumentModel.Auftragsdaten.SiBeSueFlags.Umadressierung.Enabled) ||
                            (DocumentModel.Nachbericht != null && DocumentModel.Nachbericht.SiBeSueFlags.Umadressierung.Enabled);

                var text = DocumentModel.AuftragSicherheitserklaerung.FromSecurityDeclaration
                    ? Properties.Resources.const_MAD_Stelle_umgeschaltet_1
                    : Properties.Resources.const_MAD_Stelle_umgeschaltet_2;

                // For declarations not taken from a security declaration, a custom EnabledText
                // replaces the second resource text. Auftragsdaten wins when its flag is enabled;
                // in that case, if its text is empty, the default stays and Nachbericht's text is
                // not consulted.
                if (!DocumentModel.AuftragSicherheitserklaerung.FromSecurityDeclaration)
                {
                    if (DocumentModel.Auftragsdaten != null && DocumentModel.Auftragsdaten.SiBeSueFlags.Umadressierung.Enabled)
                    {
                        if (!string.IsNullOrEmpty(DocumentModel.Auftragsdaten.SiBeSueFlags.Umadressierung.EnabledText))
                        {
                            text = DocumentModel.Auftragsdaten.SiBeSueFlags.Umadressierung.EnabledText;
                        }
                    }
                    else if (DocumentModel.Nachbericht != null && DocumentModel.Nachbericht.SiBeSueFlags.Umadressierung.Enabled &&
                        !string.IsNullOrEmpty(DocumentModel.Nachbericht.SiBeSueFlags.Umadressierung.EnabledText))
                    {
                        text = DocumentModel.Nachbericht.SiBeSueFlags.Umadressierung.EnabledText;
                    }
                }

                // The notice is suppressed when the MADStelle is marked as soldier recruitment,
                // whatever the flags say.
                if (bShow && DocumentModel.DienststellenAngaben != null && DocumentModel.DienststellenAngaben.MADStelle != null &&
                    DocumentModel.DienststellenAngaben.MADStelle.IsSoldierRecruitment)
                {
                    bShow = false;
                }

                if (bShow)
                {
                    await IoC.Get<IMessageBoxHandler>().ShowMessage(null, text);
                }
            }
        }

        #endregion ShowMADPlaceSwitch

        #region Create Methods / Events

        public async void Create()
        {
            // CreateAsFile runs as its own async void flow; this method does not wait for it to
            // finish before yielding.
            CreateAsFile();
            await Task.Yield();
        }

        public async void CreateAsMail()
        {
            // Only in UserEnvironment.Other must the user confirm first. Cancel or No ends the
            // method before any file is made, and in that case the app menu is not closed either.
            if (SessionData.UserEnvironment == UserEnvironment.Other)
            {
                var mb_result = await IoC.Get<IMessageBoxHandler>().AskContinueCancel(
                    Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderDlgLoNoTitle,
                    Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderDlgLoNoMessage);

                if (mb_result == MBResult.Cancel || mb_result == MBResult.No)
                { 
                    return;
                }
            }

            string filePath = await CreateFileAsync();
            // Sending and the result dialog happen only when a file was actually created. A null
            // path means the user cancelled or creation failed, and that failure has already been
            // reported.
            if (!string.IsNullOrEmpty(filePath))
            {
                await SendFileAsync(filePath);
                await ShowCreateFileResult(filePath);
            }
            await CloseAppMenuAsync();
        }

        public async void CreateAsFile()
        {
            string filePath = await CreateFileAsync();
            if (!string.IsNullOrEmpty(filePath))
            {
                await ShowCreateFileResult(filePath);
            }
            await CloseAppMenuAsync();
        }

        public async void CreatePrintOnly()
        {
            // In PDF-only mode the returned path is the PDF itself, because the save dialog is
            // filtered to .pdf.
            string filePath = await CreateFileAsync(pdfOnly: true);
            if (!string.IsNullOrEmpty(filePath))
            {
                await ShowCreatePrintOnlyResult(filePath);
            }
            await CloseAppMenuAsync();
        }

        public async void CreateShowHelp()
        {
            // This help file is always looked up without the SiBe variant, unlike the HelpFilePath
            // properties below.
            string helpFilePath = HelpProvider.GetHelpFilePath(HelpProvider.HelpCategory.AppHelp, "AbschlussInfo", useSiBeFilesIfAppropriate: false);
            await RtfInfoDialog.ShowDialog(this, helpFilePath,
                captionText: Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderDlgClosingNoteTitle,
                buttonText: Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderDlgClosingNoteButtonCaption);
        }

        private async Task<string> CreateFileAsync(bool pdfOnly = false)
        {
            // The file extension depends on the user's role. The default name is built only when
            // no earlier save name exists. For example, with CurrentCheckKind Undefined and IsMad
            // false, it is SichUeb__ followed by the timestamp and the extension, with two
            // underscores because both fields are empty.
            var extension = SessionData.HasUserRoleSiBe ? FileTypeElseAuftrag : FileTypeElseErkl;
            string saveFilePath = !string.IsNullOrEmpty(LastSaveFileName) ? LastSaveFileName :
                Path.Combine(ElseDocsFolder, string.Format("SichUeb_{0}{1}_{2:yyyyMMdd_HHmmss}" + (pdfOnly ? ".pdf" : extension),
                    (this.CurrentCheckKind == DeclarationCheckKind.Undefined ? "" : this.CurrentCheckKind.ToString()),
                    (IsMad ? "_MAD" : ""), DateTime.Now));

            // Maps an older known ending to the current extension. The current extension is
            // checked first, then the Erkl, Auftrag and plain ELSE types in that order. Any other
            // name is returned unchanged.
            Func<string, string> mkFileName = new Func<string, string>(sfp1 =>
                {
                    var tmp = sfp1;

                    // for ELSE files with file extensions old before .else
                    // check if file name doesnt end with currently used file extensions and replace filenames accordingly
                    if (!sfp1.EndsWith(extension))
                    {
                        if (sfp1.EndsWith(FileTypeElseErkl))
                        {
                            tmp = sfp1.Replace(FileTypeElseErkl, extension);
                        }
                        else if (sfp1.EndsWith(FileTypeElseAuftrag))
                        {
                            tmp = sfp1.Replace(FileTypeElseAuftrag, extension);
                        }
                        else if (sfp1.EndsWith(FileTypeElse))
                        {
                            tmp = sfp1.Replace(FileTypeElse, extension);
                        }
                    }

                    return tmp;
                });

            saveFilePath = mkFileName(saveFilePath);
            string pdfFilePath = Path.Combine(
                Path.GetDirectoryName(saveFilePath), Path.GetFileNameWithoutExtension(saveFilePath) + ".pdf");

            // The old save name is kept so the code can tell whether CheckUnsavedData changed
            // LastSaveFileName. If it did, the new name is suggested in the dialog instead of the
            // old default.
            string backupLastSaveFileName = LastSaveFileName;

            // Aktuelle Screen-Daten in DocumentModel übernehmen
            if (!await CheckUnsavedData(Properties.Resources.dlg_ShellViewModel_CreateOrderDlgUnsavedDataDlgTitle,
                Properties.Resources.dlg_ShellViewModel_CreateOrderDlgUnsavedDataDlgMessage))
            {
                return null;
            }

            if (!string.Equals(backupLastSaveFileName, LastSaveFileName))
            {
                saveFilePath = mkFileName(LastSaveFileName);
            }

            SaveFileDialog sfdlg = new SaveFileDialog();
            // Overwrite confirmation is left to WarnIfFileExists below, which also checks the
            // companion PDF and not just the chosen file.
            sfdlg.OverwritePrompt = false;

            sfdlg.InitialDirectory = System.IO.Path.GetDirectoryName(saveFilePath);
            sfdlg.FileName = Path.GetFileName(saveFilePath);
            sfdlg.Filter = pdfOnly ? $"PDF-Auftrag|*.pdf" : $"ELSE-Auftrag|*{extension}";

            // ShowDialog returns a nullable bool; both null and false count as a cancel.
            if (!(sfdlg.ShowDialog() ?? false))
            {
                return null;
            }

            saveFilePath = sfdlg.FileName;
            // The PDF path is derived again from the name the user chose, so it always sits beside
            // the order file with the same base name.
            pdfFilePath = Path.Combine(
                Path.GetDirectoryName(saveFilePath), Path.GetFileNameWithoutExtension(saveFilePath) + ".pdf");

            // zu überschreibende Dateien anzeigen
            if (!await WarnIfFileExists(System.IO.Path.GetDirectoryName(saveFilePath),
                System.IO.Path.GetFileNameWithoutExtension(saveFilePath),
                (pdfOnly ? new string[] { ".pdf" } : new string[] { extension, ".pdf" })))
            {
                return null;
            }

            // PDF-only mode skips persisting the model entirely; only the PDF is printed.
            if (!pdfOnly)
            {
                Exception exOccured = null;
                ProgressDialogController progressDialogController = null;
                try
                {
                    progressDialogController = await ElseDialogManager.ShowProgressDialog(
                            Properties.Resources.dlg_ShellViewModel_CreateOrderDlgGeneratingTitle,
                            Properties.Resources.dlg_ShellViewModel_CreateOrderDlgGeneratingMessage,
                            500, false);

                    try
                    {
                        // An existing PDF is removed before the model is persisted. If it cannot
                        // be deleted, a FileNotFoundException carrying the file name is raised
                        // instead, so the catch below reports it and no file is written.
                        if (File.Exists(pdfFilePath))
                        {
                            try
                            {
                                File.Delete(pdfFilePath);
                            }
                            catch
                            {
                                throw new FileNotFoundException(
                                    string.Format(Properties.Resources.error_PdfFileDeleteFailed,
                                    Path.GetFileName(pdfFilePath)));
                            }
                        }

                        // The model is persisted with the session's user role and the
                        // EncryptNetData setting.
                        IoC.Get<IModelPersistence>().Create(DocumentModel, saveFilePath, SessionData.UserRole, SessionData.EncryptNetData);
                    }
                    catch (Exception ex)
                    {
                        exOccured = ex;
                    }

                    await ElseDialogManager.HideProgressDialogAsync(progressDialogController);
                    progressDialogController = null;
                }
                catch (Exception ex)
                {
                    exOccured = ex;
                }
                finally
                {
                    if (ShellViewWindow != null && progressDialogController != null && progressDialogController.IsOpen)
                        ElseDialogManager.HideProgressDialog(progressDialogController);
                }

                if (exOccured != null)
                {
                    // On failure the method returns null, so the callers skip sending and the
                    // result dialog.
                    await HandleInnerException(exOccured, Properties.Resources.dlg_ShellViewModel_CreateOrderDlgGeneratingErrorMessage);
                    return null;
                }
            }

            // The PDF is printed in final mode after persisting. In PDF-only mode, pdfFilePath
            // equals the chosen .pdf path.
            await PrintDocumentAsync(false, Mode.Final, pdfFilePath);

            return saveFilePath;
        }
        public string DebugText
        {
            get { return _DebugText; }
            set
            {
                // Notification is raised only when the text actually changes.
                if (!string.Equals(value, _DebugText))
                {
                    _DebugText = value;
                    NotifyOfPropertyChange(() => DebugText);
                }
            }
        }

        #endregion Create Methods / Events

        #region Send / Show Create Result Methods / Events

        private async Task SendFileAsync(string filePath)
        {

            Exception exOccured = null;
            ProgressDialogController progressDialogController = null;
            EmailStatusEventArgs emailStatus = null;
            try
            {
                // The dialog wording depends on the user's role; the rest of sending is shared by
                // both roles.
                if (SessionData.HasUserRoleSiBe)
                {
                    progressDialogController = await ElseDialogManager.ShowProgressDialog(
                        Properties.Resources.dlg_ShellViewModel_CreateOrderDlgSendingEmailSiBeTitle,
                        Properties.Resources.dlg_ShellViewModel_CreateOrderDlgSendingEmailSiBeMessage,
                        500, false);
                }
                else
                {
                    progressDialogController = await ElseDialogManager.ShowProgressDialog(
                        Properties.Resources.dlg_ShellViewModel_CreateOrderDlgSendingEmailTitle,
                        Properties.Resources.dlg_ShellViewModel_CreateOrderDlgSendingEmailMessage,
                        500, false);
                }

                try
                {
                    var eMail = IoC.Get<IEmail>();
                    string defaultMailTemplateText = IsSiBe ? Properties.Resources.const_email_Standardtext_SiBe : Properties.Resources.const_email_Standardtext_bP;
                    // The {Dateiname} placeholder in both the body and the subject is replaced
                    // with the file name only, without its folder.
                    if (defaultMailTemplateText.Contains("{Dateiname}"))
                    {
                        defaultMailTemplateText = defaultMailTemplateText.Replace("{Dateiname}", Path.GetFileName(filePath));
                    }

                    string defaultMailSubject = IsSiBe ? Properties.Resources.const_email_Standardbetreff_SiBe : Properties.Resources.const_email_Standardbetreff_bP;
                    if (defaultMailSubject.Contains("{Dateiname}"))
                    {
                        defaultMailSubject = defaultMailSubject.Replace("{Dateiname}", Path.GetFileName(filePath));
                    }

                    string mailAdress = null;
                    // A SiBe user sends to DefaultMailTo whenever it is set. Any other user gets
                    // that default only in the Other, MAD or EVVATO environments, and only when
                    // the inspection person is Other. In every other case a null address is
                    // passed.
                    if (IsSiBe)
                    {
                        if (!string.IsNullOrEmpty(SessionData.DefaultMailTo))
                        {
                            mailAdress = SessionData.DefaultMailTo;
                        }
                    }
                    else
                    {
                        bool Einsichtsbogen = DocumentModel != null && DocumentModel.VorgangsInformationen != null && DocumentModel.VorgangsInformationen.InspectionPerson == DeclarationPersonKind.Other;
                        if ((UserEnvironment.Other.Equals(SessionData.UserEnvironment) || UserEnvironment.MAD.Equals(SessionData.UserEnvironment) ||
                            UserEnvironment.EVVATO.Equals(SessionData.UserEnvironment)) && Einsichtsbogen && !string.IsNullOrEmpty(SessionData.DefaultMailTo))
                        {
                            mailAdress = SessionData.DefaultMailTo;
                        }
                    }

                    emailStatus = await eMail.SendFileAsync(filePath,defaultMailSubject, defaultMailTemplateText, mailAdress);
                }
                catch (Exception ex)
                {
                    exOccured = ex;
                }

                await ElseDialogManager.HideProgressDialogAsync(progressDialogController);
                progressDialogController = null;
            }
            catch (Exception ex)
            {
                exOccured = ex;
            }
            finally
            {
                if (ShellViewWindow != null && progressDialogController != null && progressDialogController.IsOpen)
                    ElseDialogManager.HideProgressDialog(progressDialogController);
            }

            if (exOccured != null)
            {
                await HandleInnerException(exOccured, Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderDlgSendingEmailGenericErrorMessage);
            }
            else if (emailStatus != null && emailStatus.StatusCode != 1 && emailStatus.StatusCode != 0)
            {
                await IoC.Get<IMessageBoxHandler>().ShowError(
                    Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderDlgSendingEmailErrorCodeTitle,
                    string.Format(Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderDlgSendingEmailErrorCodeMessage,
                        emailStatus.StatusCode, emailStatus.StatusMessage));
            }
        }

        private async Task ShowCreateFileResult(string filePath)
        {
            // The keys are placeholders in the dialog document. datei2 is the PDF file name,
            // derived from the order file's base name.
            Dictionary<string, string> p = new Dictionary<string, string>()
            {
                { "#{ordner}#", System.IO.Path.GetDirectoryName(filePath) },
                { "#{datei1}#", System.IO.Path.GetFileName(filePath) },
                { "#{datei2}#", System.IO.Path.GetFileNameWithoutExtension(filePath) + ".pdf" }
            };

            // The dialog document differs by role, but the placeholders are the same.
            var rtf = IsSiBe ? ResourceManager.GetDialogFlowDocument("dialogAuftragsDateienErstellt", p) : ResourceManager.GetDialogFlowDocument("dialogSichErklDateienErstellt", p);

            if (await FlowDocumentInfoDialog.ShowDialog(this, rtf,
                Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderFilesDlgConfirmationTitle,
                Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderFilesDlgConfirmationButtonCaptionOK,
                true, Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderFilesDlgConfirmationButtonCaptionFolder) == FlowDocumentInfoDialog.FlowDocumentInfoDialogResult.Cancel)
            {
                // A Cancel result, the outcome this code links to the folder caption, opens the
                // containing folder in Explorer.
                OpenFolderOrFile(Path.GetDirectoryName(filePath));
            }
        }

        private async Task ShowCreatePrintOnlyResult(string filePath)
        {
            Dictionary<string, string> p = new Dictionary<string, string>()
            {
                { "#{ordner}#", System.IO.Path.GetDirectoryName(filePath) },
                { "#{datei1}#", System.IO.Path.GetFileName(filePath) },
            };

            // Only folder and file placeholders are filled here, because in print-only mode there
            // is no separate order file.
            var rtf = ResourceManager.GetDialogFlowDocument("dialogAuftragsdruckErstellt", p);

            if (await FlowDocumentInfoDialog.ShowDialog(this, rtf,
                Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderPrintDlgConfirmationTitle,
                Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderPrintDlgConfirmationButtonCaptionOK,
                true, Else.ResourceLib.Properties.Resources.dlg_ShellViewModel_CreateOrderPrintDlgConfirmationButtonCaptionFolder) == FlowDocumentInfoDialog.FlowDocumentInfoDialogResult.Cancel)
            {
                OpenFolderOrFile(Path.GetDirectoryName(filePath));
            }

        }

        private void OpenFolderOrFile(string currentFolder)
        {
            // Explorer is started with the folder path as its argument.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                Arguments = currentFolder,
                FileName = "explorer.exe",
                UseShellExecute = true
            };

            Process.Start(startInfo);
        }

        #endregion Send / Show Create Result Methods / Events

        #region Help Methods and Events

        public void ShowHelp()
        {
            if (ShellViewWindow != null)
            {
                ShellViewWindow.ShowHelp(true);
            }
        }

        /// <summary>
        /// Each help path is resolved again on every read. Only the license info ignores the SiBe
        /// variant.
        /// </summary>
        public string HelpFilePathIntro => HelpProvider.GetHelpFilePath(HelpProvider.HelpCategory.AppHelp, HelpProvider.FileNameIntro, useSiBeFilesIfAppropriate: IsSiBe);
        public string HelpFilePathUsage => HelpProvider.GetHelpFilePath(HelpProvider.HelpCategory.AppHelp, HelpProvider.FileNameUsage, useSiBeFilesIfAppropriate: IsSiBe);
        public string HelpFilePathInstructions => HelpProvider.GetHelpFilePath(HelpProvider.HelpCategory.AppHelp, HelpProvider.FileNameInstructions, useSiBeFilesIfAppropriate: IsSiBe);
        public string HelpFilePathLicenseInfo => HelpProvider.GetHelpFilePath(HelpProvider.HelpCategory.AppHelp, HelpProvider.FileNameLicenseInfo, useSiBeFilesIfAppropriate: false);

        #endregion Help Methods and Events

        public async void Exit()
        {
            // Closing goes through the screen's own TryCloseAsync rather than closing the window
            // directly.
            await TryCloseAsync();
        }

        public void Terminate()
        {
            // Closes the shell window directly when it exists; without a window it does nothing.
            if (ShellViewWindow != null) ShellViewWindow.Close();
        }
    }
}
