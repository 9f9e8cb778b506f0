namespace Else.Main.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Text;
	using System.Threading.Tasks;
	using System.Windows;
	using Caliburn.Micro;
	using Else.Base;
	using Else.Base.MessageBoxHandler;
	using Else.Base.Model;
	using Else.Base.Persistence;
	using Else.Base.Report;
	using Else.Base.Validation;
	using Else.Controls;
	using Else.Main.Commands;
	using Else.Main.Utils;
	using Else.Main.Views;
	using Else.Main.Views.Dialogs;
	using Else.Model;
	using Else.Model.Interfaces;
	using Else.Model.Persistence;
	using Else.Model.Report;
	using Else.Model.SessionData;
	using Else.Model.Types;
	using Else.ResourceLib;
	using Else.ResourceLib.Properties;
	using Else.ViewModel;
	using Else.ViewModel.Interfaces;
	using MahApps.Metro.Controls.Dialogs;
	using Microsoft.Win32;

	/// <summary>
	/// Represents the view model class of the Else application window and root view model.
	/// </summary>
	public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
	{
		#region Operations

		#region Document Operations

		/// <summary>
		/// Opens the document.
		/// </summary>
		/// <param name="fileName">The file name - or <c>null</c> if no file has been selected.</param>
		/// <param name="transformer">A <see cref="IDocumentModel"/> transformation delegate.</param>
		/// <param name="password">An optional password to decrypt the document.</param>
		/// <returns>True if the document has been opened successfully; otherwise false.</returns>
		internal async Task<bool> OpenDocumentAsync(string fileName, Func<IDocumentModel, IDocumentModel> transformer = null, string password = null)
		{
			// check unsaved data
			if (!await CheckUnsavedData())
			{
				return false;
			}

			var modelPersistence = IoC.Get<IModelPersistence>();

			// Perform persistence procedure:

			Exception innerException = null;

			var origCheckKind = DeclarationCheckKind.Undefined;
			var origPersonKind = DeclarationPersonKind.Undefined;

			string oldLastSaveFileName = null;
			string oldLastSavePassword = null;
			IDocumentModel oldDocumentModel = null;

			var restoreActions = new List<Action>();

			try
			{
				// Pre-check document type
				if (!SessionData.HasUserRoleSiBe && File.Exists(fileName))
				{
					if (FileTypeElseAuftrag.Equals(Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase) ||
						FileTypeElseErkl.Equals(Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase) ||
						modelPersistence.IsAuftragFile(fileName))
					{
						await IoC.Get<IMessageBoxHandler>().ShowError(Resources.dlg_ShellViewModel_OpenDocumentErrorUnAuthTitle, 
							string.Format(Resources.dlg_ShellViewModel_OpenDocumentErrorUnAuthMessage,
							System.IO.Path.GetFileName(fileName)));
						return false;
					}
				}
			}
			catch (Exception e)
			{
				innerException = new FileLoadException(Resources.dlg_ShellViewModel_OpenDocumentErrorInvalidFileContent, e);
			}

			// The role pre-checks run before any state is changed. An exception here replaces any
			// exception from the previous pre-check.
			try
			{
				// Pre-check document type
				if (SessionData.HasUserRoleSiBe && File.Exists(fileName))
				{
					if (!modelPersistence.IsAuftragFile(fileName))
					{
						await IoC.Get<IMessageBoxHandler>().ShowError(Resources.const_Unzulaessiges_Dateiformat, 
							string.Format(Resources.const_keine_elektronische_SiErkl, System.IO.Path.GetFileName(fileName)));
						return false;
					}
				}
			}
			catch (Exception i)
			{
				innerException = new FileLoadException(string.Format(Resources.const_keine_elektronische_SiErkl, System.IO.Path.GetFileName(fileName)), i);
			}

			if (innerException == null)
			{
				// Check content
				try
				{
					// Every branch records the previous password for restoring before overwriting
					// it.
					if (modelPersistence.HasEncryptedContent(fileName))
					{
						if (string.IsNullOrEmpty(password))
						{
							oldLastSavePassword = LastSavePassword;
							restoreActions.Add(() => LastSavePassword = oldLastSavePassword);

							LastSavePassword = await FilePasswordDialog.ShowDialog(this,
								Resources.dlg_ShellViewModel_OpenDocumentDecryptPasswordMessage,
								null, SessionData.HasUserRoleSiBe);
						}
						else
						{
							oldLastSavePassword = LastSavePassword;
							restoreActions.Add(() => LastSavePassword = oldLastSavePassword);

							LastSavePassword = password;
						}

						// Null means the prompt was cancelled, and opening stops before loading.
						if (LastSavePassword == null)
						{
							// cancelled dialog password prompt
							return false;
						}
					}
					else
					{
						oldLastSavePassword = LastSavePassword;
						restoreActions.Add(() => LastSavePassword = oldLastSavePassword);

						LastSavePassword = null;
					}
				}
				catch (Exception x)
				{
					innerException = x;
				}
			}

			if (innerException == null)
			{
				ProgressDialogController controller = null;

				try
				{
					controller = await ElseDialogManager.ShowProgressDialog(Resources.dlg_ShellViewModel_OpenDocumentLoadingTitle,
						Resources.dlg_ShellViewModel_OpenDocumentLoadingMessage);

					{
						// Nach dem Laden der Datei prüfen, ob die Art der Arbeitsplatzumgebung aufgrund der Vorgangsart in der Datei zum Dateiinhalt passt
						// Event Sicherheitsüberprüfung + Person = AN -> "SiBe" ; Event Sicherheitsüberprüfung + Person = AG/Dritte -> "MAD"

						try
						{
							// The role and environment checks below throw
							// InvalidOperationException, which is reported further down as an
							// invalid file.
							var documentModel = modelPersistence.Load(fileName, LastSavePassword, SessionData.UserRole);

							if (documentModel?.VorgangsInformationen != null)
							{
								origCheckKind = documentModel.VorgangsInformationen.InspectionType;
								origPersonKind = documentModel.VorgangsInformationen.InspectionPerson;
							}

							if ((SessionData.HasUserRoleSiBe &&
								SessionData.UserEnvironment == UserEnvironment.MAD &&
								origPersonKind == DeclarationPersonKind.Other)
							)
							{
								throw new InvalidOperationException(Resources.dlg_ShellViewModel_OpenDocumentInvalidPersonGroupMAD);
							}

							if ((SessionData.HasUserRoleSiBe &&
								SessionData.UserEnvironment == UserEnvironment.Other &&
								origPersonKind != DeclarationPersonKind.Other)
							)
							{
								throw new InvalidOperationException(Resources.dlg_ShellViewModel_OpenDocumentInvalidPersonGroupNotMAD);
							}

							// The restore action is registered before the new model is assigned. A
							// failure after this point puts the previous model back and
							// re-prepares the shell if it was not null.
							oldDocumentModel = DocumentModel;
							restoreActions.Add(async () =>
							{
								DocumentModel = oldDocumentModel;

								if (oldDocumentModel != null)
								{
									await PrepareShellViewModelAsync();
								}
							});

							// The transformer, supplied by ImportDocument, may throw
							// ModelCopyFailedException. That case gets its own source/target
							// message below.
							DocumentModel = transformer == null ? documentModel : transformer(documentModel);

							// Update new sec decl from transformed model
							if (NewSecurityDeclaration != null && DocumentModel.VorgangsInformationen != null)
							{
								NewSecurityDeclaration.PersonKind = DocumentModel.VorgangsInformationen.InspectionPerson;
								NewSecurityDeclaration.CheckKind = DocumentModel.VorgangsInformationen.InspectionType;
							}

							await PrepareShellViewModelAsync();

							// Touch file in recent list.
							MRUFileList.Singleton.Touch(fileName);

							// Kept for save and print operations.
							oldLastSaveFileName = LastSaveFileName;
							restoreActions.Add(() => LastSaveFileName = oldLastSaveFileName);

							LastSaveFileName = fileName;

							if (SessionData.HasUserRoleSiBe)
							{
								// Always reset, as we do not use password-protected files in SiBe environment
								oldLastSavePassword = LastSavePassword;
								LastSavePassword = null;
							}

							// Autofixed Masterdata found? We need to save document to write back values to file...
							if ((DocumentModel != null) && (DocumentModel.FixMasterDataCount > 0))
							{
								// Automatically fixed master data only reaches the file through a
								// save, so the document is marked changed.
								IsChanged = true;
							}
						}
						catch (Exception e)
						{
							innerException = e;
						}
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
					if ((ShellViewWindow != null) && (controller != null) && controller.IsOpen)
					{
						// We expect the dialog to be closed already, but in some rare cases it's not.
						ElseDialogManager.HideProgressDialog(controller);
					}
				}
			}

			// Handle exceptions
			if (innerException != null)
			{
				var errorMessage = new StringBuilder();

				// Handle different exception cases to give the user a hint...

				if ((innerException is ExpiredAppVersionException) || (innerException.InnerException is ExpiredAppVersionException))
				{
					var ex = (innerException is ExpiredAppVersionException) ?
						(ExpiredAppVersionException)innerException :
						(ExpiredAppVersionException)innerException.InnerException;

					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_OpenDocumentExpiredAppVersionMessage1,
						!String.IsNullOrEmpty(ex.OrderFilename) ? Path.GetFileName(ex.OrderFilename) : "???");
					errorMessage.AppendLine();

					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_OpenDocumentExpiredAppVersionMessage2, ex.FoundVersion ?? "???");
					errorMessage.Append(Resources.dlg_ShellViewModel_OpenDocumentExpiredAppVersionMessage3);

					await IoC.Get<IMessageBoxHandler>().ShowError(Resources.dlg_ShellViewModel_OpenDocumentErrorTitle, errorMessage.ToString());
				}
				else if ((innerException is AppVersionTooOldException) || (innerException.InnerException is AppVersionTooOldException))
				{
					var ex = (innerException is AppVersionTooOldException) ?
						(AppVersionTooOldException)innerException :
						(AppVersionTooOldException)innerException.InnerException;

					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_OpenDocumentAppVersionTooOldMessage1,
						!String.IsNullOrEmpty(ex.Filename) ? Path.GetFileName(ex.Filename) : "???");
					errorMessage.AppendLine();

					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_OpenDocumentAppVersionTooOldMessage2,
						!String.IsNullOrEmpty(ex.Filename) ? Path.GetFileName(ex.Filename) : "???");
					errorMessage.AppendLine();

					errorMessage.Append(Resources.dlg_ShellViewModel_OpenDocumentAppVersionTooOldMessage3);

					await IoC.Get<IMessageBoxHandler>().ShowError(Resources.dlg_ShellViewModel_OpenDocumentErrorTitle, errorMessage.ToString());
				}
				else if (innerException is ModelCopyFailedException)
				{
					var ex = (ModelCopyFailedException)innerException;

					logger.Error(ex);
					logger.Debug($">> Source: {origCheckKind} / {origPersonKind}");
					logger.Debug($">> Target: {NewSecurityDeclaration.CheckKind} / {NewSecurityDeclaration.PersonKind}");

					var toCheckKind = ResourceManager.GetEnumValueText<DeclarationCheckKind>(NewSecurityDeclaration.CheckKind, true, "_bp");
					var toPersonKind = ResourceManager.GetEnumValueText<DeclarationPersonKind>(NewSecurityDeclaration.PersonKind);

					var sourceCheckKind = ResourceManager.GetEnumValueText<DeclarationCheckKind>(origCheckKind, true, "_bp");
					var sourcePersonKind = ResourceManager.GetEnumValueText<DeclarationPersonKind>(origPersonKind);

					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_ImportDocumentErrorMessage1, Path.GetFileName(fileName));

					errorMessage.AppendLine();
					errorMessage.AppendLine();

					errorMessage.AppendLine(Resources.dlg_ShellViewModel_ImportDocumentErrorUeArt);
					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_ImportDocumentErrorUeArtSource, sourceCheckKind);
					errorMessage.AppendLine();
					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_ImportDocumentErrorUeArtTarget, toCheckKind);
					errorMessage.AppendLine();

					errorMessage.AppendLine(Resources.dlg_ShellViewModel_ImportDocumentErrorPerson);
					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_ImportDocumentErrorPersonSource, sourcePersonKind);
					errorMessage.AppendLine();
					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_ImportDocumentErrorPersonTarget, toPersonKind);
					errorMessage.AppendLine();

					errorMessage.AppendLine();
					errorMessage.AppendLine(Resources.dlg_ShellViewModel_ImportDocumentErrorMessage2);

					await IoC.Get<IMessageBoxHandler>().ShowError(Resources.dlg_ShellViewModel_ImportDocumentErrorTitle, errorMessage.ToString());
				}
				else if (innerException is FailedToDeserializeException)
				{
					var ex = (FailedToDeserializeException)innerException;

					logger.Error(ex);

					errorMessage.AppendFormat(Resources.dlg_ShellViewModel_OpenDocumentProblemMessage1, !string.IsNullOrEmpty(ex.FileName) ? Path.GetFileName(ex.FileName) : "???");
					errorMessage.AppendLine();

					if (!ex.IsCurrentVersion && !String.IsNullOrEmpty(ex.DocumentVersion))
					{
						errorMessage.AppendFormat(Resources.dlg_ShellViewModel_OpenDocumentProblemMessage2a, ex.DocumentVersion ?? "???");
					}
					else
					{
						errorMessage.Append(Resources.dlg_ShellViewModel_OpenDocumentProblemMessage2b);
					}

					await IoC.Get<IMessageBoxHandler>().ShowError(Resources.dlg_ShellViewModel_OpenDocumentProblemTitle, errorMessage.ToString());
				}
				else if (innerException is InvalidOperationException)
				{
					await HandleInnerException(innerException, string.Format(Resources.dlg_ShellViewModel_OpenDocumentInvalidFileErrorMessage, System.IO.Path.GetFileName(fileName)));
				}
				else
				{
					await HandleInnerException(innerException, string.Format(Resources.dlg_ShellViewModel_OpenDocumentGenericErrorMessage, System.IO.Path.GetFileName(fileName)));
				}

				// Restore state, if any/were modified
				if (restoreActions.Count > 0)
				{
					// Restore actions run in registration order, only after the error message has
					// been shown.
					foreach (var a in restoreActions)
					{
						a();
					}
				}

				// After a failed open the app menu stays open.
				keepAppMenuOpen = true;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Saves the document.
		/// </summary>
		public async void Save()
		{
			await SaveAsync();
		}

		/// <summary>
		/// Saves the document.
		/// </summary>
		/// <returns>A task representing the save operation.</returns>
		// ReSharper disable once MemberCanBePrivate.Global
		internal async Task SaveAsync()
		{
			// Without a file name nothing is saved here. The Save As command runs instead.
			if (string.IsNullOrEmpty(LastSaveFileName))
			{
				if (RibbonCommands.OpenSaveAsDialog.CanExecute(null, ShellViewWindow))
				{
					RibbonCommands.OpenSaveAsDialog.Execute(null, ShellViewWindow);
					keepAppMenuOpen = true;
				}

				return;
			}

			// A non-null password means the document is saved encrypted again.
			var encrypted = LastSavePassword != null;
			await SaveDocument(encrypted);
		}

		/// <summary>
		/// Saves the document with confirmation dialog.
		/// </summary>
		/// <returns>True if the document has been saved; otherwise false.</returns>
		// ReSharper disable once MemberCanBePrivate.Global
		internal async Task<bool> SaveModal()
		{
			// Do not propose: change to unprotected
			if (CanSaveProtectedOnly)
			{
				await SaveDocument(true, false, string.IsNullOrEmpty(LastSaveFileName));
				return !IsChanged;
			}

			if (string.IsNullOrEmpty(LastSaveFileName))
			{
				// Confirm: save new document
				var listDialogSettings = new MetroDialogSettings
				{
					AffirmativeButtonText = Resources.dlg_ShellViewModel_SaveDocumentDlgButtonSave,
					NegativeButtonText = Resources.dlg_ShellViewModel_SaveDocumentDlgButtonSaveProtected,
					FirstAuxiliaryButtonText = Resources.dlg_ShellViewModel_SaveDocumentDlgButtonSaveCancel,
					AnimateShow = true,
					AnimateHide = false,
					DefaultButtonFocus = MessageDialogResult.Affirmative,
					ColorScheme = MetroDialogColorScheme.Theme
				};

				var dialogStyle = MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary;
				var dialogResult = (MessageDialogResult?)MessageDialogResult.FirstAuxiliary;

				if (CanSaveProtectedOnly)
				{
					listDialogSettings.AffirmativeButtonText = Resources.dlg_ShellViewModel_SaveDocumentDlgButtonSave;
					listDialogSettings.NegativeButtonText = Resources.dlg_ShellViewModel_SaveDocumentDlgButtonSaveCancel;
					listDialogSettings.DefaultButtonFocus = MessageDialogResult.Affirmative;
					dialogStyle = MessageDialogStyle.AffirmativeAndNegative;
					dialogResult = null;
				}

				// The last argument, FirstAuxiliary, is the same value the first branch below
				// treats as abort.
				var result = await ElseDialogManager.ShowMessageAsync(
					Resources.dlg_ShellViewModel_SaveDocumentDlgTitle,
					Resources.dlg_ShellViewModel_SaveDocumentDlgMessage, dialogStyle, listDialogSettings, dialogResult);

				bool? success = false;

				if (((dialogStyle == MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary) &&
						(result == MessageDialogResult.FirstAuxiliary))
					||
					((dialogStyle == MessageDialogStyle.AffirmativeAndNegative) &&
						(result == MessageDialogResult.Negative))
				)
				{
					// Abort
					success = false;
				}
				else if ((dialogStyle == MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary) &&
						 (result == MessageDialogResult.Affirmative))
				{
					// Unencrypted
					await SaveAs(false);
					success = !IsChanged;
				}
				else if (((dialogStyle == MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary) &&
							(result == MessageDialogResult.Negative))
					||
						 ((dialogStyle == MessageDialogStyle.AffirmativeAndNegative) &&
							(result == MessageDialogResult.Affirmative))
				)
				{
					// Encrypted
					await SaveEncrypted(false);
					success = !IsChanged;
				}

				// Success means the save cleared IsChanged. A cancelled file or password dialog
				// leaves it set.
				return success == true;
			}

			var encrypted = LastSavePassword != null;
			return await SaveDocument(encrypted, false);
		}

		/// <summary>
		/// Saves the document under a new name.
		/// </summary>
		// ReSharper disable once MemberCanBePrivate.Global
		public async Task SaveAs()
		{
			await SaveAs(true);
		}

		/// <summary>
		/// Saves the document under a new name.
		/// </summary>
		private async Task SaveAs(bool closeAppMenu)
		{
			await SaveDocument(false, closeAppMenu, true);
		}

		/// <summary>
		/// Saves an encrypted document.
		/// </summary>
		// ReSharper disable once MemberCanBePrivate.Global
		public async Task SaveEncrypted()
		{
			await SaveEncrypted(true);
		}

		/// <summary>
		/// Saves an encrypted document.
		/// </summary>
		private async Task SaveEncrypted(bool closeAppMenu)
		{
			await SaveDocument(true, closeAppMenu, true);
		}

		/// <summary>
		/// Saves the document.
		/// </summary>
		/// <param name="encrypted">Flag whether to save encrypted or not.</param>
		/// <param name="closeAppMenu">Flag whether to close the app menu.</param>
		/// <param name="showFileDialog">Flag whether to show the file dialog.</param>
		/// <returns>True in case of success; otherwise false.</returns>
		// ReSharper disable once MemberCanBePrivate.Global
		internal async Task<bool> SaveDocument(bool encrypted, bool closeAppMenu = true, bool showFileDialog = false)
		{
			string saveFileName = LastSaveFileName;

			// The finally block below raises DocumentSaved on every exit, including cancel and
			// failure.
			try
			{
				if (showFileDialog)
				{
					string fileTypeExt = SessionData.HasUserRoleSiBe ? FileTypeElseAuftrag : FileTypeElse;

					// Show save file dialog...
					saveFileName = !string.IsNullOrEmpty(LastSaveFileName) ? LastSaveFileName :
						System.IO.Path.Combine(ElseDocsFolder, $"SichUeb_{CurrentCheckKind.ToString()}{(IsMad ? "_MAD": "")}_{DateTime.Now:yyyyMMdd_HHmmss}" + fileTypeExt );

					var saveFileDialog = new SaveFileDialog
					{
						InitialDirectory = System.IO.Path.GetDirectoryName(saveFileName),
						FileName = Path.GetFileName(saveFileName),
						Filter = SessionData.HasUserRoleSiBe ? "ELSE-Auftrag|*" + FileTypeElseAuftrag : "ELSE|*" + FileTypeElse,
					};

					saveFileDialog.FileOk += (sender, e) =>
					{
						var dlg = sender as SaveFileDialog;
						var dlgFile = dlg.FileName;

						// Note: We only need to check the file extension. 
						//		 As we run in foreign language environments we must not check the file name. All we need to do 
						//		 is to fix the extension... A message box will raise when the specified path does not exist.

						if (!dlgFile.EndsWith(fileTypeExt, StringComparison.OrdinalIgnoreCase))
						{
							dlgFile += fileTypeExt;

							if (System.IO.File.Exists(dlgFile) &&
								(MessageBox.Show(
									$"'{dlgFile}' ist bereits vorhanden.\nMöchten Sie sie ersetzen?",
									"Speichern unter bestätigen", MessageBoxButton.YesNo,
									MessageBoxImage.Warning) == MessageBoxResult.No))

								// Cancel dialog event
								e.Cancel = true;
							else
							{
								// We only need to modify the dialog's file name, if the user has not cancelled the
								// dialog event. Otherwise's it's modified for nothing...
								dlg.FileName = dlgFile;
							}
						}
					};

					var v = saveFileDialog.ShowDialog();

					if (v.GetValueOrDefault(false) == false)
					{
						// User has cancelled file selection...
						return false;
					}

					// File selected, get that and proceed everything as usual
					saveFileName = saveFileDialog.FileName;
				}

				// The previous name and password are kept so a cancelled password prompt or a
				// failed save restores them.
				string oldSaveFilePath = LastSaveFileName;
				string oldSavePassword = LastSavePassword;

				// Set before saving because Save, the MRU touch and the error message all read
				// LastSaveFileName.
				LastSaveFileName = saveFileName;

				// Always reset this in the second part, because otherwise's it's there in
				// case of canceled save attempts...
				if (showFileDialog)
				{
					// Save As starts without a password, so the prompt is not prefilled from the
					// previous file.
					LastSavePassword = null;
				}

				// Do not propose: change to unprotected
				if (CanSaveProtectedOnly)
				{
					// Protected-only mode forces encryption whatever the caller asked for.
					encrypted = true;
				}

				// Check content
				{
					if (encrypted)
					{
						// Use current last save password.
						var pwd = await FilePasswordDialog.ShowDialog(this,
							Resources.dlg_ShellViewModel_SaveDocumentEncryptPasswordMessage,
							LastSavePassword, false, true,
							Resources.dlg_ShellViewModel_SaveDocumentEncryptPasswordMessageConfirm,
							LastSavePassword);

						if (pwd == null)
						{
							// cancelled password prompt
							LastSaveFileName = oldSaveFilePath;
							LastSavePassword = oldSavePassword;
							return false;
						}

						LastSavePassword = pwd;
					}
					else
					{
						LastSavePassword = null;
					}
				}

				Exception innerException = null;
				ProgressDialogController controller = null;

				try
				{
					controller =
						await ElseDialogManager.ShowProgressDialog(
							Resources.dlg_ShellViewModel_SaveDocumentSavingDlgTitle,
							Resources.dlg_ShellViewModel_SaveDocumentSavingDlgMessage);

					// Save model...
					{
						try
						{
							var modelPersistence = IoC.Get<IModelPersistence>();

							modelPersistence.Save(DocumentModel, LastSaveFileName,
								encrypted, LastSavePassword, SessionData.UserRole);

							// Changes are accepted only after the write succeeded. When Save
							// throws, IsChanged stays set, which SaveModal relies on.
							AcceptChanges();

							MRUFileList.Singleton.Touch(LastSaveFileName);
						}
						catch (Exception e)
						{
							innerException = e;
						}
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
					if ((ShellViewWindow != null) && (controller != null) && controller.IsOpen)
					{
						// We expect the dialog to be closed already, but in some rare cases it's not.
						ElseDialogManager.HideProgressDialog(controller);
					}
				}

				if (innerException != null)
				{
					await HandleInnerException(innerException, string.Format(Resources.dlg_ShellViewModel_SaveDocumentSavingErrorMessage, System.IO.Path.GetFileName(LastSaveFileName)));

					// On failure the previous name and password are restored.
					LastSaveFileName = oldSaveFilePath;
					LastSavePassword = oldSavePassword;
					return false;
				}
			}
			finally
			{
				// Always raise DocumentSaved event, needed for proper close...
				DocumentSaved?.Invoke(this, new DocumentSavedEventArgs(DocumentModel, closeAppMenu));
			}

			return true;
		}

		#endregion

		#region Print Operations

		/// <summary>
		/// Prints out a pre-filled document.
		/// </summary>
		public void Print()
		{
			PrintDocument(true, Mode.Draft);
		}

		/// <summary>
		/// Prints out a blank document.
		/// </summary>
		public void PrintBlank()
		{
			PrintDocument(true, Mode.Empty);
		}

		/// <summary>
		/// Prints out the document as PDF.
		/// </summary>
		public void PrintAsPdf()
		{
			Mode mode = Mode.Draft;

			PrintDocument(false, mode);
		}

		/// <summary>
		/// Prints the document.
		/// </summary>
		/// <param name="useTempFile">Specifies whether to use a temp file or not.</param>
		/// <param name="mode">Specifies the report mode.</param>
		/// <param name="fixedFilePath">Specifies an optional (full) file path to use.</param>
		private async void PrintDocument(bool useTempFile, Mode mode, string fixedFilePath = null)
		{
			// Errors are caught and reported inside PrintDocumentAsync.
			await PrintDocumentAsync(useTempFile, mode, fixedFilePath);
		}

		/// <summary>
		/// Prints the document.
		/// </summary>
		/// <param name="useTempFile">Specifies whether to use a temp file or not.</param>
		/// <param name="mode">Specifies the report mode.</param>
		/// <param name="fixedFilePath">Specifies an optional (full) file path to use.</param>
		private async Task PrintDocumentAsync(bool useTempFile, Mode mode, string fixedFilePath = null)
		{
			Exception innerException = null;
			ProgressDialogController controller = null;

			try
			{
				controller =
					await ElseDialogManager.ShowProgressDialog(
						Resources.dlg_ShellViewModel_PrintDocumentDlgTitle,
						Resources.dlg_ShellViewModel_PrintDocumentDlgMessage);

				// Create report...
				{
					try
					{
						var checkKind = CurrentCheckKind;

						// Note: We use SavedFileName by default, if a file has been opened before...
						var printFileName = !string.IsNullOrEmpty(LastSaveFileName) ?
							Path.Combine(Path.GetDirectoryName(LastSaveFileName), $"{Path.GetFileNameWithoutExtension(LastSaveFileName)}_-_Entwurf_{DateTime.Now:yyyyMMdd_HHmmss}.pdf") :
							System.IO.Path.Combine(ElseDocsFolder, $"SichUeb_{(default(DeclarationCheckKind).Equals(checkKind) ? "" : checkKind.ToString())}_{DateTime.Now:yyyyMMdd_HHmmss}.pdf");

						// Priority: temp file, then fixedFilePath, then a save dialog. In the temp
						// case, a temp name like "tmpAB12.tmp" becomes "Else_tmpAB12.pdf" in the
						// same folder.
						if (useTempFile)
						{
							// Generate a temp file name
							var tmpFilename = System.IO.Path.GetTempFileName();
							tmpFilename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(tmpFilename), "Else_" + System.IO.Path.GetFileNameWithoutExtension(tmpFilename) + ".pdf");

							printFileName = tmpFilename;
						}
						else if (!string.IsNullOrEmpty(fixedFilePath))
						{
							printFileName = fixedFilePath;
						}
						else
						{
							// Prepare save dialog...
							var saveDialog = new SaveFileDialog
							{
								InitialDirectory = Path.GetDirectoryName(printFileName),
								FileName = Path.GetFileName(printFileName),
								Filter = "PDF|*.pdf",
								AddExtension = true,
								ValidateNames = true,
								CheckPathExists = true,
								DefaultExt = ".pdf",
							};

							// Ask for save file name first...
							var v = saveDialog.ShowDialog();

							if (v.GetValueOrDefault(false) == false)
							{
								// User has cancelled file selection...
								return;
							}

							printFileName = saveDialog.FileName;

							// Validate path extension...

							if (!System.IO.Path.GetExtension(printFileName).Equals(".pdf", StringComparison.InvariantCultureIgnoreCase))
							{
								// Append ".pdf" to file name...
								printFileName = System.IO.Path.Combine(Path.GetDirectoryName(printFileName), $@"{Path.GetFileNameWithoutExtension(printFileName)}.pdf");
							}
						}

						using (var stream = IoC.Get<IModelReport>().CreateReport(DocumentModel, mode))
						{
							var reportViewer = IoC.Get<IReportViewer>();

							// In case of SiUeb the flag to open the PDF with a viewer from command line parameter (stored in App.ViewPdfFileFromCommandArgs) is not respected in general, in contrast to SiBe
							if (Application.Current is App app && !app.ViewPdfFileFromCommandArgs)
							{
								reportViewer.ShowReport(stream, printFileName);
							}
							else
							{
								reportViewer.ShowReport(stream, printFileName, true);
							}
						}
					}
					catch (Exception e)
					{
						innerException = e;
					}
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
				if ((ShellViewWindow != null) && (controller != null) && controller.IsOpen)
				{
					// We expect the dialog to be closed already, but in some rare cases it's not.
					ElseDialogManager.HideProgressDialog(controller);
				}
			}

			if (innerException != null)
			{
				await HandleInnerException(innerException, Resources.dlg_ShellViewModel_PrintDocumentDlgErrorMessage);
			}
		}

		/// <summary>
		/// Prints a blank BStU document.
		/// </summary>
		public async void PrintBlankBStU()
		{
			var tmpFilePath = IoC.Get<IModelReport>().GetTemplatePath(TemplateKind.C15, Mode.Empty);

			// An empty template path does nothing. Otherwise the template is copied to a temp
			// file, for example "tmpAB12.tmp" becomes "Else_C15_tmpAB12.pdf", and opened through
			// the shell file association.
			if (!string.IsNullOrEmpty(tmpFilePath))
			{
				Exception innerException = null;

				try
				{
					// Generate a temp file name
					var tmpFilename = System.IO.Path.GetTempFileName();
					tmpFilename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(tmpFilename), "Else_C15_" + System.IO.Path.GetFileNameWithoutExtension(tmpFilename) + ".pdf");

					// Copy template to tmp file
					File.Copy(tmpFilePath, tmpFilename);

					// Launch PDF document...
					Process.Start(tmpFilename);
				}
				catch (Exception e)
				{
					innerException = e;
				}

				if (innerException != null)
				{
					var errorMessage = new StringBuilder();
					errorMessage.AppendLine(Resources.dlg_ShellViewModel_PrintBlankBStUErrorMessage);

					await HandleInnerException(innerException, errorMessage.ToString(), Resources.dlg_ShellViewModel_GenericError);
				}
			}
		}

		#endregion

		#endregion
	}
}
