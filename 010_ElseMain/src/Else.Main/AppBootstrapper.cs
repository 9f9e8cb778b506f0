/*
 * Configures Caliburn.Micro under German culture: view-model names map to views, and a
 * SimpleContainer is filled with services, most of them built by factories for the "Extensions"
 * module. Calling IoC.Init with GetInstanceOrNull replaces the early lookup from App, so later
 * code resolves services through this container. Unregistered services yield null there, while
 * GetInstance throws. On startup the view for IShell is shown.
 */
using Caliburn.Micro;
using Else.Base.Cryptography;
using Else.Base.ImageSelectHandler;
using Else.Base.Logging;
using Else.Base.MasterData;
using Else.Base.MessageBoxHandler;
using Else.Base.Persistence;
using Else.Base.Report;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Base.Zip;
using Else.Controls.Utils;
using Else.Main.Framework;
using Else.Main.Logging;
using Else.Main.Utils;
using Else.Main.ViewModels;
using Else.Model.Report;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using Else.Model.Interfaces;

namespace Else.Main
{
	public class AppBootstrapper : BootstrapperBase
	{
		private SimpleContainer container;
		private readonly Else.Base.Logging.Logger logger = new Else.Base.Logging.Logger(typeof(AppBootstrapper));

		public AppBootstrapper() : base(true)
		{
			// Set before Initialize so configuration and resource setup already run under de-DE.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
			Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;

			Initialize();
			ResourceManager.InitDisplayNameResources();
		}

		protected override void Configure()
		{
			try
			{
				base.Configure();

				// "Else.ViewModel.ViewModels.NewOrderViewModel" maps to
				// "Else.Main.Views.NewOrderView" or "Else.Main.Views.Parts.NewOrderView"; a ".Ctx"
				// suffix after "ViewModel" appends Ctx to the view name.
				ElseViewLocator.NameTransformer.AddRule(
					"(?<namespace>(.*\\.)*)(?<basename>[A-Za-z0-9_]*View)Model",
					"Else.Main.Views.${basename}");
				ElseViewLocator.NameTransformer.AddRule(
					"(?<namespace>(.*\\.)*)(?<basename>[A-Za-z0-9_]*View)Model\\.(?<context>[A-Za-z0-9_]*)",
					"Else.Main.Views.${basename}${context}");
				ElseViewLocator.NameTransformer.AddRule(
					"(?<namespace>(.*\\.)*)(?<basename>[A-Za-z0-9_]*View)Model",
					"Else.Main.Views.Parts.${basename}");
				ElseViewLocator.NameTransformer.AddRule(
					"(?<namespace>(.*\\.)*)(?<basename>[A-Za-z0-9_]*View)Model\\.(?<context>[A-Za-z0-9_]*)",
					"Else.Main.Views.Parts.${basename}${context}");


				string appExtensionModulName = "Extensions";

				// The container exists before IoC.Init points at it, so lookups made while the
				// factories below run can find instances already registered.
				container = new SimpleContainer();

				// helps in finding already instanciated objects

				Else.Base.Utils.IoC.Init(this.GetInstanceOrNull);

				// Base-Interface providers
				ILoggingProvider loggingProvider = new CaliburnLoggingProvider();
				container.Instance(loggingProvider);

				IMessageBoxHandler messageBoxHandler = new MetroMessageBoxHandler();
				container.Instance(messageBoxHandler);

				IImageSelectHandler imageSelectHandler = new ImageSelectHandler();
				container.Instance(imageSelectHandler);

				IImageMetadata imageMetadata = new Else.Controls.Utils.ImageMetadata();
				container.Instance(imageMetadata);

				// Each factory receives the same module name so all services come from one
				// extension module.
				Else.Base.Validation.IValidator validator = ValidatorFactory.GetValidator(appExtensionModulName);
				container.Instance(validator);

				Else.Base.Cryptography.ICryptography cryptoProvider = CryptographyFactory.GetCryptography(appExtensionModulName);
				container.Instance<ICryptography>(cryptoProvider);

				IZipProvider zipProvider = ZipFactory.GetZipProvider(appExtensionModulName);
				container.Instance(zipProvider);

				Else.Base.Email.IEmail email = Else.Base.Email.EmailFactory.GetEmail(appExtensionModulName);
				container.Instance(email);

				IModelReport report = (IModelReport)ReportFactory.GetReport(appExtensionModulName);
				container.Instance(report);

				// use the default ReportViewer
				container.Singleton<IReportViewer, DefaultReportViewer>();

				Else.Model.Persistence.IModelPersistence persistence = (Else.Model.Persistence.IModelPersistence)PersistenceFactory.GetPersistence(appExtensionModulName);
				container.Instance<Else.Model.Persistence.IModelPersistence>(persistence);

				Else.Model.MasterData.IModelMasterData masterData = (Else.Model.MasterData.IModelMasterData)Else.Base.MasterData.MasterDataFactory.GetMasterData(appExtensionModulName);
				container.Instance<Else.Model.MasterData.IModelMasterData>(masterData);
				// The same master data object is registered under both interfaces, so both lookups
				// return one instance.
				container.Instance<IMasterData>(masterData);


				// singletons

				container.Singleton<IWindowManager, WindowManager>();
				container.Singleton<IEventAggregator, EventAggregator>();

				// PerRequest builds a new object on every resolve; Singleton shares one.
				container.PerRequest<IDocumentModel, Else.Model.Models.DocumentModel>();
				ViewModelRegistrar.RegisterViewModels(container);

				container.PerRequest<IShell, ShellViewModel>();

				container.PerRequest<Else.ViewModel.Interfaces.INewSecurityDeclaration, ViewModel.ViewModels.NewSecurityDeclarationViewModel>();
				container.PerRequest<Else.ViewModel.Interfaces.INewOrder, ViewModel.ViewModels.NewOrderViewModel>();

				// App's constructor has already run, so the provider is loaded or null; null falls
				// back to StandardElseParameterProvider.
				container.Instance<Else.Model.WohnsitzRechner.IElseParameterProvider>(((Else.Model.WohnsitzRechner.IElseParameterProvider)((App)Application.Current).AppElseParameterProvider) ?? new Else.Model.WohnsitzRechner.StandardElseParameterProvider());

				// Reports measure text widths and render barcode images through WPF.
				Else.Base.Report.ReportUtils.SetTextlengthProvider((t, fs) => WpfBase.Utils.WpfUtils.MeasureDefaultText(t, fs).Width);
				Else.Base.Report.ReportUtils.TextToBarcodeJpegImageStreamProvider = WpfBase.Utils.WpfUtils.TextToJpegBarcodeImageStream;
			}
			catch (Exception ex)
			{
				// Logged and rethrown so a broken configuration is not silently ignored.
				logger.Error(ex);
				throw;
			}
		}

		protected override object GetInstance(Type service, string key)
		{
			object instance = GetInstanceOrNull(service, key);

			if (instance != null)
			{
				return instance;
			}

			// Caliburn's own lookups fail loudly here, whereas IoC uses GetInstanceOrNull
			// directly.
			throw new NotImplementedException(string.Format("Could not locate any instances of service '{0}', key '{1}'", service.FullName, key ?? ""));
		}

		private object GetInstanceOrNull(Type service, string key)
		{
			return container.GetInstance(service, key);
		}

		protected override IEnumerable<object> GetAllInstances(Type service)
		{
			return container.GetAllInstances(service);
		}

		protected override void BuildUp(object instance)
		{
			container.BuildUp(instance);
		}

		/// <summary>
		/// Awaited in an async void handler because this is an event callback with no caller to
		/// return a task to.
		/// </summary>
		protected override async void OnStartup(object sender, StartupEventArgs e)
		{
			await DisplayRootViewFor<IShell>();
		}
	}
}
