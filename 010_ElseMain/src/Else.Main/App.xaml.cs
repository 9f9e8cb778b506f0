/*
 * Starts the WPF application and decides whether it may keep running. The constructor installs an
 * early service lookup, reads command-line arguments, and tries to load the session configuration
 * and an encrypted parameter file. It records any failures instead of throwing. OnStartup checks
 * the master data version and those results, and shuts down with a German message box on the first
 * failure. Otherwise it applies colors and icons, restores the main window and loads the
 * recently-used file list for the user role; OnExit saves that list and the user settings.
 */
using Else.Base.Cryptography;
using Else.Base.Email;
using Else.Base.ImageSelectHandler;
using Else.Base.Logging;
using Else.Base.MasterData;
using Else.Base.MessageBoxHandler;
using Else.Base.Persistence;
using Else.Base.Report;
using Else.Base.Settings;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Base.Zip;
using Else.Controls.Utils;
using Else.Main.Framework;
using Else.Main.Logging;
using Else.Main.Properties;
using Else.Main.Utils;
using Else.Model.Models;
using Else.Model.Persistence;
using Else.Model.Report;
using Else.Model.SessionData;
using Else.Model.WohnsitzRechner;
using Else.ResourceLib.Properties;
using Else.WpfBase.Utils;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Else.Model.Interfaces;


namespace Else.Main
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application
	{
		/// <summary>
		/// File extensions read from resources in the constructor; an argument ending with any of
		/// them, ignoring case, counts as a document path.
		/// </summary>
		private readonly string FileTypeElse;
		private readonly string FileTypeElseErkl;
		private readonly string FileTypeElseAuftrag;
		private readonly Else.Base.Logging.Logger logger = new Else.Base.Logging.Logger(typeof(App));

		/// <summary>
		/// Relative names; the constructor resolves them against the entry assembly's directory,
		/// and "-autotestsibe:" can replace the configuration name first.
		/// </summary>
		private string sessionDataConfigFile = "Config.data";
		private string elseParameterFile = "ElseParameter.data";

		/// <summary>
		/// Set only when SessionData.InitFromConfigFile returns without throwing; OnStartup shuts
		/// down while it is false.
		/// </summary>
		private bool configDataLoaded;
		/// <summary>
		/// Stays null when loading fails; OnStartup then shuts down, and AppBootstrapper.Configure
		/// registers a StandardElseParameterProvider in its place.
		/// </summary>
		public ElseParameterProvider AppElseParameterProvider;
		/// <summary>
		/// Kept so OnStartup can show the real load error when the file exists but could not be
		/// read.
		/// </summary>
		private Exception ElseParameterLoadError;

		/// <summary>
		/// Defaults to true; only a parsable "-pdfview:" argument changes it.
		/// </summary>
		internal bool ViewPdfFileFromCommandArgs = true;
		/// <summary>
		/// Holds the last argument that has a known extension and names an existing file, or null
		/// if there is none.
		/// </summary>
		internal string FilePathFromCommandArgs;

		public App()
		{
			// This lookup answers only ILoggingProvider and ICryptography, created lazily by the
			// static fields below, and returns null for every other service. It serves until
			// AppBootstrapper.Configure calls IoC.Init again with its container.
			IoC.Init(
				(System.Type service, string key) =>
				{
					if (service != null)
					{
						if (service.Equals(typeof(ILoggingProvider)))
						{
							return theVeryEarlyLoggingProvider.Value;
						}

						if (service.Equals(typeof(ICryptography)))
						{
							return theVeryEarlyCryptoProvider.Value;
						}
					}

					return null;
				}
			);

			ApplicationInfoHelper appInfo = ApplicationInfoHelper.Instance;
			if (appInfo != null)
			{
				logger.Info("starting application; version: '{0}', built: '{1}'", appInfo.BuildVersion ?? "", appInfo.BuildTime.HasValue ? appInfo.BuildTime.Value.ToString() : "");
			}

			this.DispatcherUnhandledException += this.App_DispatcherUnhandledException;

			FileTypeElse = Else.ResourceLib.Properties.Resources.const_FileExtension_SichUe;
			FileTypeElseErkl = Else.ResourceLib.Properties.Resources.const_FileExtension_SichUeErkl;
			FileTypeElseAuftrag = Else.ResourceLib.Properties.Resources.const_FileExtension_SichUeAuftrag;

			string[] args = Environment.GetCommandLineArgs();

			if (args != null)
			{
				// Every argument is tested against all three patterns, including args[0], the
				// executable path; if several document paths exist, the last one wins.
				foreach (string arg in args)
				{
					if (
						arg.EndsWith(FileTypeElse, StringComparison.InvariantCultureIgnoreCase) ||
						arg.EndsWith(FileTypeElseErkl, StringComparison.InvariantCultureIgnoreCase) ||
						arg.EndsWith(FileTypeElseAuftrag, StringComparison.InvariantCultureIgnoreCase)
						)
					{
						if (System.IO.File.Exists(arg))
						{
							FilePathFromCommandArgs = arg;
						}
					}

					// "-pdfview:false" becomes "false" and sets false. Unparsable text, or a
					// prefix in other casing such as "-PDFVIEW:false" that the case-sensitive
					// Replace leaves in place, makes Convert.ToBoolean throw. The value is then
					// left unchanged.
					if (arg.StartsWith("-pdfview:", StringComparison.InvariantCultureIgnoreCase))
					{
						string arg2 = arg.Replace("-pdfview:", "");
						try
						{
							ViewPdfFileFromCommandArgs = Convert.ToBoolean(arg2);
						}
						catch (Exception)
						{ }
					}

					// "-autotestsibe:ConfigSiBe1.data" selects "ConfigSiBe1.data". Values not
					// starting with "ConfigSiBe", which is case-sensitive, are ignored, so the
					// name stays relative and is resolved below.
					if (arg.StartsWith("-autotestsibe:", StringComparison.InvariantCultureIgnoreCase))
					{
						string configFile = arg.Replace("-autotestsibe:", "");

						if (!string.IsNullOrEmpty(configFile) && configFile.StartsWith("ConfigSiBe"))
						{
							sessionDataConfigFile = configFile;
						}
					}
				}
			}

			// Resolving against the executable's folder keeps loading independent of the current
			// working directory.
			if (!Path.IsPathRooted(sessionDataConfigFile))
			{
				sessionDataConfigFile = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), sessionDataConfigFile);
			}

			try
			{
				// A failure is only logged here; OnStartup reports it through configDataLoaded.
				SessionData.InitFromConfigFile(sessionDataConfigFile);
				configDataLoaded = true;
			}
			catch (Exception ex)
			{
				logger.Error(ex);
			}

			if (!Path.IsPathRooted(elseParameterFile))
			{
				elseParameterFile = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), elseParameterFile);
			}

			try
			{
				// AppElseParameterProvider is assigned only after LoadEncrypted returns, so it is
				// either a loaded provider or null, never half-loaded.
				ElseParameterProvider parameterProvider = new ElseParameterProvider();
				parameterProvider?.LoadEncrypted(elseParameterFile);

				AppElseParameterProvider = parameterProvider;
			}
			catch (Exception ex)
			{
				ElseParameterLoadError = ex;
				logger.Error(ex);
			}
		}

		/// <summary>
		/// Very Early initialized Logger
		/// </summary>
		private static readonly DelayedInitValue<ILoggingProvider> theVeryEarlyLoggingProvider = new DelayedInitValue<ILoggingProvider>(() => { return new CaliburnLoggingProvider(); });

		/// <summary>
		/// Very Early initialized Cryptography
		/// </summary>
		private static readonly DelayedInitValue<ICryptography> theVeryEarlyCryptoProvider = new DelayedInitValue<ICryptography>(() => { return CryptographyFactory.GetCryptography("Extensions"); });


		/// <summary>
		/// Logs the exception and shows it, and marking it handled keeps the dispatcher from ending
		/// the application.
		/// </summary>
		private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			logger.Error(e.Exception);

			IMessageBoxHandler messageBoxHandler = new MessageBoxHandler();
			if (messageBoxHandler != null)
			{
				messageBoxHandler.ShowError("!!! Unhandled exception !!!", "{0}", e.Exception.ToString());
				e.Handled = true;
			}
		}

		/// <summary>
		/// Checks run in a fixed order: master data, configuration, then parameter file. The first
		/// failure calls Shutdown and returns, so theming, base.OnStartup and the shell never run.
		/// </summary>
		protected override void OnStartup(StartupEventArgs e)
		{
			IMasterData masterData = null;

			try
			{
				// If IoC.Get itself throws, masterData stays null and the generic message below is
				// used.
				masterData = IoC.Get<Else.Model.MasterData.IModelMasterData>();

				// check Version
				masterData.CheckVersion();
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				string message = "";
				if (masterData != null && !string.IsNullOrEmpty(masterData.FileName))
				{
					// "geladen" when the file exists but failed to load, "gefunden" when it is
					// missing.
					message = string.Format("Die Stammdatendatei '{0}' konnte nicht {1} werden. Die Anwendung wird beendet.", masterData.FileName, File.Exists(masterData.FileName) ? "geladen" : "gefunden");
				}
				else
				{
					message = string.Format("Die Stammdatendatei konnte nicht geladen werden. Die Anwendung wird beendet.");
				}
				System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.NativeWindow(), message,
					"Unvollständige Installation");
				Shutdown();
				return;
			}

			if (!configDataLoaded)
			{
				string message = string.Format("Die Konfigurationsdatei '{0}' konnte nicht {1} werden. Die Anwendung wird beendet.", SessionData.FileName, File.Exists(SessionData.FileName) ? "geladen" : "gefunden");
				System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.NativeWindow(), message,
					"Unvollständige Installation");
				Shutdown();
				return;
			}

			if (AppElseParameterProvider == null)
			{
				string message = string.Format("Die Parameterdatei '{0}' konnte nicht {1} werden. Die Anwendung wird beendet.", elseParameterFile, File.Exists(elseParameterFile) ? "geladen" : "gefunden");
				// When the file exists and loading threw, the exception's own message replaces the
				// generic text.
				if (File.Exists(elseParameterFile) && ElseParameterLoadError != null)
				{
					message = ElseParameterLoadError.Message;
				}

				System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.NativeWindow(), message,
					"Unvollständige Installation");
				Shutdown();
				return;
			}

			ElseThemeManager.LoadColors();

			// Clearing the flag, which Save in OnExit persists, makes Upgrade run only once after
			// a new settings version.
			if (Else.Base.Settings.User.Default.UpgradeRequired)
			{
				Else.Base.Settings.User.Default.Upgrade();
				Else.Base.Settings.User.Default.UpgradeRequired = false;
			}

			// An empty custom value falls back to the app default; the SiBe role has its own color
			// pair.
			string colorName = string.IsNullOrEmpty(Else.Base.Settings.User.Default.UiColorCustom) ?
					Else.Base.Settings.AppDefault.Default.UiColorNormal
					: Else.Base.Settings.User.Default.UiColorCustom;

			string colorNameSiBe = string.IsNullOrEmpty(Else.Base.Settings.User.Default.UiColorCustomSiBe) ?
					Else.Base.Settings.AppDefault.Default.UiColorSiBe
					: Else.Base.Settings.User.Default.UiColorCustomSiBe;


			if (SessionData.HasUserRoleSiBe)
			{
				// Keeps the currently detected theme's name and changes only the color.
				ElseThemeManager.ChangeTheme(ControlzEx.Theming.ThemeManager.Current.DetectTheme(System.Windows.Application.Current).Name, colorNameSiBe, true);
			}
			else
			{
				ElseThemeManager.ChangeTheme(ControlzEx.Theming.ThemeManager.Current.DetectTheme(System.Windows.Application.Current).Name, colorName, true);
			}

			ElseThemeManager.ChangeIcons(
					string.IsNullOrEmpty(Else.Base.Settings.User.Default.UiIconsCustom) ?
							Else.Base.Settings.AppDefault.Default.UiIconsDefault
							: Else.Base.Settings.User.Default.UiIconsCustom
				);
			// Theme and icons are applied before base.OnStartup raises Startup, which the Caliburn
			// bootstrapper handles by showing the shell.
			base.OnStartup(e);

			WpfUtils.RestoreWindow(System.Windows.Application.Current.MainWindow, SessionData.HasUserRoleSiBe);

			Else.Controls.Utils.AccordionPanelManager.Instance.AutoCollapse = Else.Base.Settings.User.Default.UiAutoCollapse;
			Else.Controls.Utils.AccordionPanelManager.Instance.IndentPanels = Else.Base.Settings.User.Default.UiIndentPanels;

			try
			{
				// Migration runs before loading so moved entries are in the list; a failure is
				// logged and startup continues.
				MRUFileList.Singleton.MigrateDocFolderFiles(Else.Base.Settings.User.Default, SessionData.UserRole.ToString(), FileTypes.ElseUserRoleFileTypes);
				MRUFileList.Singleton.LoadFileData(Else.Base.Settings.User.Default, SessionData.UserRole.ToString());
			}
			catch (Exception ex)
			{
				logger.Error(ex);
			}
		}

		protected override void OnExit(ExitEventArgs e)
		{
			base.OnExit(e);

			try
			{
				// If saving the list throws, the user settings are still saved below.
				MRUFileList.Singleton.SaveFileData(Else.Base.Settings.User.Default, SessionData.UserRole.ToString());
			}
			catch (Exception ex)
			{
				logger.Error(ex);
			}

			Else.Base.Settings.User.Default.Save();
		}
	}
}
