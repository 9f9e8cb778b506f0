// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Caliburn.Micro
{
    /// <summary>
    /// Starts the program: Initialize hands the container lookup to IoC, runs Configure and,
    /// for useApplication, calls OnStartup when the application starts.
    /// </summary>
    public abstract class BootstrapperBase
    {
        private readonly bool useApplication;
        private bool isInitialized;

        protected BootstrapperBase(bool useApplication = true)
        {
            this.useApplication = useApplication;
        }

        public void Initialize()
        {
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;
            IoC.GetInstance = GetInstance;
            Configure();

            if (useApplication && Application.Current != null)
            {
                Application.Current.Startup += OnStartup;
            }
        }

        protected virtual void Configure()
        {
        }

        /// <summary>Without a container: creates concrete classes, finds nothing else.</summary>
        protected virtual object GetInstance(Type service, string key)
        {
            return service.IsInterface || service.IsAbstract ? null : Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            object instance = GetInstance(service, null);
            return instance == null ? new object[0] : new[] { instance };
        }

        /// <summary>Without a container there is nothing to inject.</summary>
        protected virtual void BuildUp(object instance)
        {
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        /// <summary>
        /// Resolves the view model, shows it in its window as the application's main window and
        /// activates it. The window is the main window before the first await.
        /// </summary>
        protected Task DisplayRootViewFor<TViewModel>()
        {
            object rootModel = IoC.GetInstance(typeof(TViewModel), null);
            WindowManager windowManager = IoC.GetInstance(typeof(IWindowManager), null) as WindowManager ?? new WindowManager();
            return windowManager.ShowMainWindowAsync(rootModel);
        }
    }
}
