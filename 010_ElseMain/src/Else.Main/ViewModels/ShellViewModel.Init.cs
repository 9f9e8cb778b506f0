/*
 * Gives the shell's commands their enabled and visible rules based on document state. Also handles
 * the unsaved-data and file-overwrite prompts and error dialogs, and picks the start-up content
 * once the view loads. Most rules read IsChanged, HasDocumentModel and document-kind flags, so the
 * IsChanged setter and the PropertyChanged handler feed the same state the rules use. When a
 * screen reports changed errors, the handler validates the current navigator item at once. Between
 * SuspendValidateItemOnHasErrorsChanged and ResumeValidateItemOnHasErrorsChanged it collects those
 * items instead and validates them on resume.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using IoC = Else.Base.Utils.IoC;
using Else.Base.MessageBoxHandler;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Controls.Utils;
using Else.Main.Views;
using Else.Main.Views.Dialogs;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;
using Else.WpfBase.Authorization;
using MahApps.Metro.Controls.Dialogs;

namespace Else.Main.ViewModels
{
	/// <summary>
	///     ViewModel of the main window.
	/// </summary>
	public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
	{
		#region Init

		/// <summary>
		/// Runs in two phases: first it creates one UIStateValue per shell command key, then it
		/// attaches a predicate to each. The second phase depends on the first, because every rule
		/// is set on an object created above. AutoRule passes this view model along with the
		/// predicate, while the few plain Rule assignments give fixed results.
		/// </summary>
		private void InitUIStateRules()
		{
			// ==============================
			// Create state rules

			uiStateVisibleWhenDocumentOpened = new UIStateValue(UIStateKeysShell.ShellVisibleWhenDocumentOpened, UIStateFlag.Visible);
			uiStateNewDocument               = new UIStateValue(UIStateKeysShell.ShellNewDocument);
			uiStateOpenDocument              = new UIStateValue(UIStateKeysShell.ShellOpenDocument);
			uiStateSave                      = new UIStateValue(UIStateKeysShell.ShellSave);
			uiStateSaveAs                    = new UIStateValue(UIStateKeysShell.ShellSaveAs);
			uiStateSaveAsUnprotected         = new UIStateValue(UIStateKeysShell.ShellSaveAsUnprotected, UIStateFlag.Visible);
			uiStateSaveAsProtected           = new UIStateValue(UIStateKeysShell.ShellSaveAsProtected, UIStateFlag.Visible);
			uiStateCanSaveProtectedOnly      = new UIStateValue(UIStateKeysShell.ShellCanSaveProtectedOnly, UIStateFlag.Visible);
			uiStateSaveSiBe                  = new UIStateValue(UIStateKeysShell.ShellSaveSiBe, UIStateFlag.Visible);
			uiStateSaveAsSiBe                = new UIStateValue(UIStateKeysShell.ShellSaveAsSiBe, UIStateFlag.Visible);

			uiStatePrint                                     = new UIStateValue(UIStateKeysShell.ShellPrint);
			uiStatePrintDraft                                = new UIStateValue(UIStateKeysShell.ShellPrintDraft);
			uiStatePrintBlank                                = new UIStateValue(UIStateKeysShell.ShellPrintBlank);
			uiStateCheck                                     = new UIStateValue(UIStateKeysShell.ShellCheck);
			uiStateCreate                                    = new UIStateValue(UIStateKeysShell.ShellCreate);
			uiStateCreateAndSend                             = new UIStateValue(UIStateKeysShell.ShellCreateAndSend, UIStateFlag.Visible);
			uiStateCreateAndSendByMail                       = new UIStateValue(UIStateKeysShell.ShellCreateAndSendByMail, UIStateFlag.Visible);
			uiStateCreatePrintOnly                           = new UIStateValue(UIStateKeysShell.ShellCreatePrintOnly, UIStateFlag.Visible);
			uiStateHelpBPCreateAndSend                       = new UIStateValue(UIStateKeysShell.ShellHelpBPCreateAndSend, UIStateFlag.Visible);
			uiStateHelpSiBeCreateAndSend                     = new UIStateValue(UIStateKeysShell.ShellHelpSiBeCreateAndSend, UIStateFlag.Visible);
			uiStateHelpSiBeCreatePrintOnlyWithDeclaration    = new UIStateValue(UIStateKeysShell.ShellHelpSiBeCreatePrintOnlyWithDeclaration, UIStateFlag.Visible);
			uiStateHelpSiBeCreatePrintOnlyWithoutDeclaration = new UIStateValue(UIStateKeysShell.ShellHelpSiBeCreatePrintOnlyWithoutDeclaration, UIStateFlag.Visible);

			uiStateMovePrev    = new UIStateValue(UIStateKeysShell.ShellMovePrev);
			uiStateMoveNext    = new UIStateValue(UIStateKeysShell.ShellMoveNext);
			uiStateExit        = new UIStateValue(UIStateKeysShell.ShellExit);
			uiStateHelp        = new UIStateValue(UIStateKeysShell.ShellHelp);
			uiStateHelpAsPdf   = new UIStateValue(UIStateKeysShell.ShellHelpAsPdf);
			uiStateTerminate   = new UIStateValue(UIStateKeysShell.ShellTerminate);
			uiStateSettings    = new UIStateValue(UIStateKeysShell.ShellSettings);
			uiStateAbout       = new UIStateValue(UIStateKeysShell.ShellAbout);


			// ==============================
			// Setup state rules

			uiStateVisibleWhenDocumentOpened.AutoRule(this, () => HasDocumentModel);
			// New and Open stay unavailable while the create dialog is active, like most commands
			// that check IsCreateDlgActive.
			uiStateNewDocument.AutoRule(this, () => !IsCreateDlgActive);
			uiStateOpenDocument.AutoRule(this, () => !IsCreateDlgActive);
			// Save needs an open document with unsaved changes, so it turns off again once
			// IsChanged is reset to false.
			uiStateSave.AutoRule(this, () => HasDocumentModel && IsChanged && !IsCreateDlgActive);
			uiStateSaveAs.AutoRule(this, () => HasDocumentModel && !IsSiBe && !IsCreateDlgActive);
			// The unprotected save-as is the only save-as variant dropped when
			// CanSaveProtectedOnly is true; the protected variant stays available in that case.
			uiStateSaveAsUnprotected.AutoRule(this, () => HasDocumentModel && !IsSiBe && !IsCreateDlgActive && !CanSaveProtectedOnly);
			uiStateSaveAsProtected.AutoRule(this, () => HasDocumentModel && !IsSiBe && !IsCreateDlgActive);
			uiStateCanSaveProtectedOnly.AutoRule(this, () => HasDocumentModel && !IsSiBe && CanSaveProtectedOnly);
			// Both SiBe save commands get a constant false predicate, so they never become active.
			uiStateSaveSiBe.Rule                                     = () => false;
			uiStateSaveAsSiBe.Rule                                   = () => false;
			uiStatePrint.AutoRule(this, () => HasPrintableDocumentModel && !IsCreateDlgActive);
			uiStatePrintDraft.AutoRule(this, () => HasDocumentModel);
			uiStatePrintBlank.AutoRule(this, () => true);
			uiStateCheck.AutoRule(this, () => HasDocumentModel);
			uiStateCreate.AutoRule(this, () => HasPrintableDocumentModel);
			// For an Auftrag or Nachbericht, create-and-send also needs Nettodaten; Anschreiben C1
			// and C4 are always excluded.
			uiStateCreateAndSend.AutoRule(this, () => HasDocumentModel && HasValidDocumentModelValidationResult && (!IstAuftragOderNachbericht || HasNettoDaten) && !IstAnschreibenC1 && !IstAnschreibenC4);
			// The mail variant adds one exclusion: a SiBe document while UserEnvironment is still
			// Undefinded.
			uiStateCreateAndSendByMail.AutoRule(this, () => HasDocumentModel && HasValidDocumentModelValidationResult && (!IstAuftragOderNachbericht || IstAuftragOderNachberichtMitNettodaten) && !IstAnschreibenC1 && !IstAnschreibenC4 && !(IsSiBe && UserEnvironment == UserEnvironment.Undefinded));

			// Covers the cases the send rule excludes. Because && binds tighter than ||, the
			// predicate reads as (Auftrag/Nachbericht without Nettodaten) or C1 or C4. For
			// example, a valid Auftrag without NettoDaten gets print-only, while the same Auftrag
			// with NettoDaten gets create-and-send.
			uiStateCreatePrintOnly.AutoRule(this,
				() => HasDocumentModel && HasValidDocumentModelValidationResult &&
					  (IstAuftragOderNachbericht && !HasNettoDaten || IstAnschreibenC1 || IstAnschreibenC4));
			// The help hints below depend on a valid validation result plus SiBe/EVVATO and
			// document-kind conditions, so they appear only after a successful check.
			uiStateHelpBPCreateAndSend.AutoRule(this, () => HasDocumentModel && HasValidDocumentModelValidationResult && !IsSiBe && !IsMad);
			uiStateHelpSiBeCreateAndSend.AutoRule(this,
				() => HasDocumentModel && HasValidDocumentModelValidationResult && IsSiBe && UserEnvironment == UserEnvironment.EVVATO &&
					  (!IstAuftragOderNachbericht || IstAuftragOderNachberichtMitNettodaten) && !IstAnschreibenC1 && !IstAnschreibenC4);
			// The with-declaration hint covers two cases: an Auftrag of form C5_FirstOrRepeated,
			// or an actualized Nachbericht of form C11_Actualized. The next rule covers the same
			// C11 Nachbericht without IstAktualisierung.
			uiStateHelpSiBeCreatePrintOnlyWithDeclaration.AutoRule(this,
				() => HasDocumentModel && HasValidDocumentModelValidationResult && IsSiBe && UserEnvironment == UserEnvironment.EVVATO &&
					  !IstAuftragOderNachberichtMitNettodaten &&
					  (IstAuftrag && AuftragsArt == DeclarationForm.C5_FirstOrRepeated || IstNachbericht && AuftragsArt == DeclarationForm.C11_Actualized && IstAktualisierung));
			uiStateHelpSiBeCreatePrintOnlyWithoutDeclaration.AutoRule(this,
				() => HasDocumentModel && HasValidDocumentModelValidationResult && IsSiBe && UserEnvironment == UserEnvironment.EVVATO &&
					  !IstAuftragOderNachberichtMitNettodaten && (IstNachbericht && AuftragsArt == DeclarationForm.C11_Actualized && !IstAktualisierung));
		  
			// With five navigator items, MovePrev is enabled for indexes 1 to 4 and MoveNext for
			// indexes 0 to 3.
			uiStateMovePrev.AutoRule(this, () => HasDocumentModel && CurrentItemIndex > 0);
			uiStateMoveNext.AutoRule(this, () => HasDocumentModel && CurrentItemIndex < lstNavigatorItems.Count - 1);
			// Exit, Help and Terminate have constant true predicates and are always available.
			uiStateExit.Rule          = () => true;
			uiStateHelp.Rule          = () => true;
			uiStateHelpAsPdf.AutoRule(this, () => HasDocumentModel);
			uiStateTerminate.Rule     = () => true;
			uiStateSettings.AutoRule(this, () => !IsCreateDlgActive);
			uiStateAbout.AutoRule(this, () => !IsCreateDlgActive);
		}
		#endregion

		#region Operations

		/// <summary>
		/// Returns true when the caller may go on and false when it must stop. SiBe documents,
		/// Auftrag/Nachbericht and C1/C4 return true without any prompt. Otherwise the prompt
		/// appears only for an open, changed document. Empty caption, message or button texts fall
		/// back to the resource strings.
		/// </summary>
		internal async Task<bool> CheckUnsavedData(string caption = null, string message = null,
			string buttonTextAffirmative = null, string buttonTextNegative = null)
		{
			if (IsSiBe)
			{
				return true;
			}

			if (IstAuftragOderNachbericht || IstAnschreibenC1 || IstAnschreibenC4)
			{
				return true;
			}

			if (HasDocumentModel && IsChanged)
			{
				// Ask to save file
				var metroOverrideSettings = new MetroDialogSettings
				{
					AffirmativeButtonText = !string.IsNullOrEmpty(buttonTextAffirmative) ? buttonTextAffirmative : Resources.dlg_ShellViewModel_CheckUnsavedDataDlgButtonSave,
					NegativeButtonText    = !string.IsNullOrEmpty(buttonTextNegative) ? buttonTextNegative : Resources.dlg_ShellViewModel_CheckUnsavedDataDlgButtonContinue,
					FirstAuxiliaryButtonText = Resources.dlg_ShellViewModel_CheckUnsavedDataDlgButtonCancel,
					AnimateShow              = true,
					AnimateHide              = false,
					ColorScheme         = MetroDialogColorScheme.Theme,
					DefaultButtonFocus  = MessageDialogResult.Affirmative
				};

				// Three buttons: Affirmative saves, Negative continues without saving (falls
				// through to true), and FirstAuxiliary cancels.
				var dlgRes = await ElseDialogManager.ShowMessageAsync(!string.IsNullOrEmpty(caption) ? caption : Resources.dlg_ShellViewModel_CheckUnsavedDataDlgCaption,
					!string.IsNullOrEmpty(message) ? message : Resources.dlg_ShellViewModel_CheckUnsavedDataDlgMessage,
					MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, metroOverrideSettings, MessageDialogResult.FirstAuxiliary);

				// Cancel?
				if (dlgRes == MessageDialogResult.FirstAuxiliary)
				{
					return false;
				}

				// Save?
				if (dlgRes == MessageDialogResult.Affirmative)
				{
					// A failed save stops the caller. If the document still counts as changed
					// after SaveModal, that also returns false, so unsaved data is never silently
					// dropped.
					var saveRes = await SaveModal();
					if (!saveRes)
					{
						return false;
					}

					if (IsChanged)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Appends each extension in fileTypes to fileName inside folderPath and collects only the
		/// names that already exist. For fileName "a" and types ".pdf" and ".xml", where only a.xml
		/// exists, it lists a.xml with the singular texts. It returns true if nothing exists,
		/// including an empty fileTypes array; otherwise it returns true only when the user picks
		/// Replace.
		/// </summary>
		internal async Task<bool> WarnIfFileExists(string folderPath, string fileName, string[] fileTypes)
		{
			var metroOverrideSettings = new MetroDialogSettings
			{
				AffirmativeButtonText    = Resources.dlg_ShellViewModel_WarnIfFileExistsDlgButtonReplace,
				NegativeButtonText       = Resources.dlg_ShellViewModel_WarnIfFileExistsDlgButtonCancel,
				AnimateShow              = true,
				AnimateHide              = false,
				ColorScheme         = MetroDialogColorScheme.Theme,
				DefaultButtonFocus  = MessageDialogResult.Affirmative
			};

			// Build a message, that includes all existing files that would be created
			var existingFileNames = new List<string>();
			foreach (var fileType in fileTypes)
			{
				var path = Path.Combine(folderPath, fileName + fileType);
				if (File.Exists(path))
				{
					existingFileNames.Add(Path.GetFileName(path));
				}
			}

			if (existingFileNames.Count == 0)
			{
				return true;
			}

			var sbMessage = new StringBuilder();
			// Singular or plural resource texts are chosen from the count, so one existing file
			// and several existing files read differently.
			sbMessage.AppendLine(existingFileNames.Count == 1 ? Resources.dlg_ShellViewModel_WarnIfFileExistsDlgReplaceFileMessage1 : Resources.dlg_ShellViewModel_WarnIfFileExistsDlgReplaceFilesMessage1);
			sbMessage.AppendLine("");
			foreach (var fileInFolder in existingFileNames)
			{
				sbMessage.AppendLine(" - " + fileInFolder);
			}

			sbMessage.AppendLine("");
			sbMessage.AppendLine(existingFileNames.Count == 1 ? Resources.dlg_ShellViewModel_WarnIfFileExistsDlgReplaceFileMessage2 : Resources.dlg_ShellViewModel_WarnIfFileExistsDlgReplaceFilesMessage2);

			var message = sbMessage.ToString();

			return await ElseDialogManager.ShowMessageAsync(Resources.dlg_ShellViewModel_WarnIfFileExistsDlgReplaceTitle, message, MessageDialogStyle.AffirmativeAndNegative,
					       metroOverrideSettings) == MessageDialogResult.Affirmative;
		}

		/// <summary>
		/// A null exception is ignored. Otherwise it is logged, then shown with the generic caption
		/// when none is given. A non-empty message is placed before the exception text with a blank
		/// line between them.
		/// </summary>
		internal async Task HandleInnerException(Exception innerException, string message = null, string caption = null)
		{
			if (innerException == null)
			{
				return;
			}
			logger.Error(innerException);

			// Else info screen error dialog
			await IoC.Get<IMessageBoxHandler>().ShowError(string.IsNullOrEmpty(caption) 
				? Resources.dlg_ShellViewModel_GenericError : caption, (string.IsNullOrEmpty(message) ? "" : (message + Environment.NewLine+Environment.NewLine)) + innerException.Message);
		}

		#endregion

		#region protected methods

		/// <summary>
		/// The color palettes are built only after the base activation has finished.
		/// </summary>
		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			await base.OnActivateAsync(cancellationToken);

			CreateColorPalettes();
		}

		/// <summary>
		/// Keeps a reference to the ShellView when that is the loaded view. If the App received a
		/// file path on the command line and the file exists, the document opens directly; in every
		/// other case the intro is shown.
		/// </summary>
		protected override void OnViewLoaded(object view)
		{
			base.OnViewLoaded(view);

			if (view is ShellView)
			{
				shellWin = view as ShellView;
			}

			var	loadedDocument = false;

			// Start by e.g. opening some file (e.g. from Windows explorer double click)
			if (Application.Current as App is { } application
                    && !string.IsNullOrEmpty(application.FilePathFromCommandArgs)
                    && File.Exists(application.FilePathFromCommandArgs))
			{
				OpenDocument(application.FilePathFromCommandArgs);
				loadedDocument = true;
			}

			if (!loadedDocument)
			{
				ShowIntro();
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Takes the check kind from the open document's VorgangsInformationen if present, else
		/// from NewSecurityDeclaration, else the enum default. CurrentPersonKind below follows the
		/// same order.
		/// </summary>
		internal DeclarationCheckKind CurrentCheckKind =>
			DocumentModel is { VorgangsInformationen: not null } ? DocumentModel.VorgangsInformationen.InspectionType :
				NewSecurityDeclaration is not null ? NewSecurityDeclaration.CheckKind : default(DeclarationCheckKind);

        public DeclarationPersonKind CurrentPersonKind =>
            DocumentModel is { VorgangsInformationen: not null } ? DocumentModel.VorgangsInformationen.InspectionPerson :
                NewSecurityDeclaration is not null ? NewSecurityDeclaration.PersonKind : default(DeclarationPersonKind);

		/// <summary>
		/// Turns on buffering for the PropertyChanged handler and empties the buffer. Every suspend
		/// needs a matching ResumeValidateItemOnHasErrorsChanged, or items whose errors change are
		/// never validated.
		/// </summary>
		public void SuspendValidateItemOnHasErrorsChanged()
		{
			suspendedValidateItemOnHasErrorsChanged = true;
			validatedItemsDuringSuspend.Clear();
		}

		/// <summary>
		/// Clears the flag first, then validates each item collected while suspended with the same
		/// arguments the handler uses, and finally empties the buffer.
		/// </summary>
		public void ResumeValidateItemOnHasErrorsChanged()
		{
			suspendedValidateItemOnHasErrorsChanged = false;
			foreach (NavigatorItem i in validatedItemsDuringSuspend)
			{
				ValidateItem(i, false, false, false, NavigatorLevel.Level0, false);
			}
			validatedItemsDuringSuspend.Clear();
		}

		#endregion

		#region event handling

		/// <summary>
		/// Reacts to three property names. "IsChanging" resets the current validation result and
		/// reruns UpdateCheck. A notification named IsChanged marks the shell as changed through
		/// the setter. "HasErrorsChangedByChange" revalidates or buffers the current item, then
		/// reruns UpdateCheck.
		/// </summary>
		private void ShellViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Get into the loop if the display state of the current item has been modified
			if (e != null && string.Equals(e.PropertyName, "IsChanging", StringComparison.Ordinal))
			{
				HasCurrentDocumentModelValidationResult = false;
				TraceLog(() => $"ShellViewModel.PropertyChanged >> {e.PropertyName}", false);

				UpdateCheck();
			}

			if (e != null && string.Equals(e.PropertyName, CSUtils.PN(() => IsChanged), StringComparison.Ordinal))
			{
				// Going through the setter clears the document's barcode and raises notifications
				// only on a real change from false to true.
				IsChanged = true;
			}

			// Get into the loop if the item has changed its errors
			if (e != null && string.Equals(e.PropertyName, "HasErrorsChangedByChange", StringComparison.Ordinal))
			{
				// The bounds check returns null for an index of -1 or one past the list, so no
				// item is validated then.
				var item = CurrentItemIndex >= 0 && CurrentItemIndex < lstNavigatorItems.Count ? lstNavigatorItems[CurrentItemIndex] : null;
				var valScreen = item?.GetCachedScreen() as ValidatableScreen;
				if (item != null && valScreen != null)
				{
					if (valScreen.HasErrorsChangedByChange)
					{
						if (!suspendedValidateItemOnHasErrorsChanged)
						{
							ValidateItem(item, false, false, false, NavigatorLevel.Level0, false);
						}
						else
						{
							// While validation is suspended, the item is only recorded here;
							// ResumeValidateItemOnHasErrorsChanged validates it later.
							validatedItemsDuringSuspend.Add(item);
						}
					}
				}
				TraceLog(() => $"ShellViewModel.PropertyChanged >> {e.PropertyName}", false);

				UpdateCheck();
			}
		}

		private void AccordionPanelManager_PreviewAutoCollapseFlagChanged(object sender, AccordionAutoCollapseFlagChangeEventArgs e)
		{
		}

		/// <summary>
		/// Only the transition to auto-collapse true reselects the current item, forcing
		/// SelectItemAsync so that content depending on the change end loads again.
		/// </summary>
		private async void AccordionPanelManager_AutoCollapseFlagChanged(object sender, AccordionAutoCollapseFlagChangeEventArgs e)
		{
			// at the end of a change, the current content is reselected in case its form had a load handler that depended on the change end
			if (e.NewAutoCollapseValue)
			{
				if (CurrentItemIndex >= 0)
				{
					var item = lstNavigatorItems[CurrentItemIndex];
					await SelectItemAsync(item, true);
				}
			}
		}

		#endregion

		#region AppliedResources

		/// <summary>
		/// Only the first navigator item's cached screen is asked to accept its changes, and only
		/// when it implements IChangeTracking. The shell's own flag is then cleared, which also
		/// turns off the Save rule.
		/// </summary>
		public void AcceptChanges()
		{
			var firstItem = lstNavigatorItems.Count > 0 ? lstNavigatorItems[0].GetCachedScreen() as IChangeTracking : null;
			if (firstItem != null)
			{
				firstItem.AcceptChanges();
			}

			IsChanged = false;
		}

		/// <summary>
		///     Keeps track of all changes; one screen has been modified.
		/// </summary>
		public bool IsChanged
		{
			get { return isChanged; }
			protected set
			{
				// The barcode is cleared and IsChanged is announced only when the value actually
				// flips. Setting true announces HasCurrentDocumentModelValidationResult on every
				// call, even when the value was already true.
				if (!Equals(isChanged, value))
				{
					isChanged = value;

					if (isChanged && DocumentModel != null && DocumentModel.VorgangsInformationen != null)
					{
						DocumentModel.VorgangsInformationen.ClearBarcode();
					}

					NotifyOfPropertyChange(() => IsChanged);
				}

				if (isChanged)
				{
					NotifyOfPropertyChange(() => HasCurrentDocumentModelValidationResult);
				}
			}
		}

		/// <summary>
		///     Returns, <c>true</c> if a document model is currently opened.
		/// </summary>
		public bool HasDocumentModel => documentModel != null;

		/// <summary>
		///     <c>true</c>, if a document is currently opened and if at least one of the forms can be printed.
		/// </summary>
		public bool HasPrintableDocumentModel => documentModel != null && (documentModel.AnschreibenC1 != null || documentModel.AnschreibenC4 != null || documentModel.Ue1Sicherheitserklaerung != null || documentModel.Ue23Sicherheitserklaerung != null ||
                documentModel.Auftragsdaten != null || documentModel.Nachbericht != null);

		/// <summary>
		///     True if its a Auftrag with Nettodaten.
		/// </summary>
		public bool HasNettoDaten => documentModel != null && documentModel.NettoDaten != null;
	
		#endregion

		#region Accent colors and themes

		/// <summary>
		/// These theme and accent properties are plain auto-properties, so assigning a new
		/// collection raises no property change notification here.
		/// </summary>
		public AccentColorMenuData CurrentAccentColor { get; set; }

		private ObservableCollection<AccentColorMenuData> AllAccentColors { get; set; }

		public ObservableCollection<AccentColorMenuData> MahAppsAccentColors { get; set; }

		public ObservableCollection<AccentColorMenuData> MetroAccentColors { get; set; }

		public ObservableCollection<AccentColorMenuData> Win8CharmAccentColors { get; set; }

		public ObservableCollection<AccentColorMenuData> Win8StartAccentColors { get; set; }

		public ObservableCollection<AccentColorMenuData> MaterialAccentColors { get; set; }

		public ObservableCollection<AccentColorMenuData> FlatUIAccentColors { get; set; }

		public ObservableCollection<AppThemeMenuData> AppThemes { get; set; }

		#endregion

	}
}
