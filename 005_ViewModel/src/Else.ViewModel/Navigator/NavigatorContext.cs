using Caliburn.Micro;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.ViewModel.Framework;
using System;
using System.ComponentModel;
using System.Reflection;

namespace Else.ViewModel.Navigator

{
    /// <summary>
    /// Tells how to obtain the model and screen for a navigator item, and owns the single screen it
    /// creates. Disposing the context disposes that screen.
    /// </summary>
    public class NavigatorContext : IDisposable
    {
        public NavigatorContext(Func<IDocumentModel, IModel> modelProvider = null, Type screenInterfaceType = null,
            string viewContext = null)
        {
            ModelProvider = modelProvider;
            ScreenInterfaceType = screenInterfaceType;
            ViewContext = viewContext;
        }

        /// <summary>
        /// Model Provider to select the actual model for the NavigatorItem from the document.
        /// </summary>
        public Func<IDocumentModel, IModel> ModelProvider { get; private set; }

        /// <summary>
        /// Type of the Screen (ViewModel) to render for the NavgiatorItem. Note this is an interface type,
        /// the Screen type CreateScreen will create for all instances is deduced from this type utilizing
        /// dependency injection.
        /// </summary>
        public Type ScreenInterfaceType { get; private set; }

        /// <summary>
        /// Get the Model based on the ModelProvider
        /// </summary>
        /// <param name="docModel">Document Model to get the specific model from</param>
        /// <returns></returns>
        public IModel GetModel(IDocumentModel docModel)
        {
            if (ModelProvider == null || docModel == null)
                return null;

            return ModelProvider(docModel);
        }

        /// <summary>
        /// If set to some value, GetScreen() will return this screen.
        /// </summary>
        public IScreen CachedScreen { get; private set; }

        /// <summary>
        /// Get or create a Screen for the context.
        /// </summary>
        /// <param name="docModel">Document Model to initialize the screen with (if create is true)</param>
        /// <param name="create">Create a new screen.</param>
        /// <returns></returns>
        public IScreen GetScreen(IDocumentModel docModel, bool create)
        {
            IScreen screen = null;
            // Once a screen is cached it is returned whatever docModel or create say, so a later
            // call never rebuilds it for another document. With create false and nothing cached,
            // the result is null.
            if (CachedScreen != null)
            {
                screen = CachedScreen;
            }
            else if (create)
            {
                if (ScreenInterfaceType != null)
                {
                    screen = CreateScreen(ScreenInterfaceType, GetModel(docModel));
                }

                // Stored even when null (no ScreenInterfaceType), so the next call with create
                // true tries again.
                CachedScreen = screen;
            }

            return screen;
        }

        public string ViewContext { get; private set; }


        /// <summary>
        /// The interface type is only known at runtime, so the generic IoC.Get with one type
        /// argument is found by reflection and closed over that type.
        /// </summary>
        public static IScreen CreateScreen(Type screenInterfaceType, IModel model)
        {
            IScreen screen = null;

            var tIoC = typeof(IoC);
            MethodInfo miT = null;
            foreach (var m in tIoC.GetMethods(BindingFlags.Static | BindingFlags.Public))
            {
                if (m.Name.Equals("Get"))
                {
                    var p = m.GetGenericArguments();
                    if (p != null && p.Length == 1)
                    {
                        miT = m;
                        break;
                    }
                }
            }

            if (miT != null)
            {
                var miI = miT.MakeGenericMethod(screenInterfaceType);
                // The chosen Get takes one argument, the key, which is passed as null.
                object[] pars = new object[1];
                screen = (IScreen)miI.Invoke(null, pars);
            }

            if (screen is IModelContainer screenModelContainer)
            {
                // set the document model to the (possibly new) screen
                screenModelContainer.Model = model;
            }

            // Called after the model is assigned, so a new screen starts with no pending changes
            // caused by that assignment.
            if (screen is IChangeTracking changeTrackingScreen)
            {
                changeTrackingScreen.AcceptChanges();
            }

            return screen;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (CachedScreen != null)
            {
                if (CachedScreen is IDisposable d)
                    d.Dispose();
                // Cleared so that a second Dispose does nothing and GetScreen can create a new
                // screen afterwards.
                CachedScreen = null;
            }
        }

        #endregion
    }

}
