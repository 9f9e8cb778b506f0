/*
 * Supplies the version and configuration strings shown on the About page, working each one out
 * again on every property read rather than storing it. The values come from the app domain setup,
 * static session data and services resolved through IoC. The build version joins the application's
 * build string with a commit hash read from the entry assembly's metadata.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using Else.Base.MasterData;
using Else.Base.Settings;
using Else.Base.Utils;
using Else.Controls;
using Else.Main.Properties;
using Else.Main.ViewModels;
using Else.Main.Views.AppMenu.BP;
using Else.Model.WohnsitzRechner;

namespace Else.Main.Views.AppMenu
{
	public partial class AppMenuContentAbout : AppMenuContentControl
	{
		public AppMenuContentAbout()
		{
			// Setting DefaultStyleKey to the base type makes this page use the shared
			// AppMenuContentControl style instead of looking for a style of its own.
			DefaultStyleKey = typeof(AppMenuContentControl);

			InitializeComponent();
		}

		private ShellViewModel ShellViewModel
		{
			get { return DataContext as ShellViewModel; }
		}

		public bool ShowConfigData
		{
			get { return false; }
		}

		public string ConfigData
		{
			get { return ""; }
		}

		public string FrameworkVersion
		{
			get { return AppDomain.CurrentDomain.SetupInformation.TargetFrameworkName; }
		}

		public string ConfigVersion
		{
			get { return Else.Model.SessionData.SessionData.Version; }
		}

		public string MasterDataVersion
		{
			get { return IoC.Get<IMasterData>().Version; }
		}

		public bool ShowParameterVersion
		{
			get { return true; }
		}

		public string ParameterVersion
		{
			get
			{
				var parameterProvider = IoC.Get<IElseParameterProvider>();
				// If no parameter provider is registered, an empty string is shown instead of
				// reading from null.
				if (parameterProvider == null)
					return "";
				return parameterProvider.Version;
			}
		}

		public string BuildVersion
		{
			get
			{
				// If no "GitHash" metadata attribute exists, the null-conditional yields null,
				// which concatenates as empty: build "1.2.3" with hash "abc123" gives "1.2.3
				// [abc123]", and with no hash it gives "1.2.3 []".
				var gitHash = Assembly.GetEntryAssembly()
					.GetCustomAttributes<AssemblyMetadataAttribute>()
					.FirstOrDefault(attr => attr.Key == "GitHash")?.Value;
				return ApplicationInfoHelper.Instance.BuildVersion + " [" + gitHash + "]";
			}
		}
	}
}
