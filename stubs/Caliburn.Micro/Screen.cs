// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    /// <summary>
    /// A view model with a display name, an activation life cycle (run by a conductor or a
    /// window) and the views it is shown in.
    /// </summary>
    public class Screen : PropertyChangedBase, IScreen
    {
        private static readonly object DefaultContext = new object();
        private readonly Dictionary<object, object> views = new Dictionary<object, object>();
        private readonly HashSet<FrameworkElement> viewsWaitingForLoad = new HashSet<FrameworkElement>();
        private string displayName;

        public Screen()
        {
            // The field, not the property: a derived NotifyOfPropertyChange must not run before its constructor.
            displayName = GetType().FullName;
        }

        public event EventHandler<ActivationEventArgs> Activated;

        public event AsyncEventHandler<DeactivationEventArgs> Deactivated;

        public virtual string DisplayName
        {
            get
            {
                return displayName;
            }

            set
            {
                displayName = value;
                NotifyOfPropertyChange(nameof(DisplayName));
            }
        }

        internal bool IsActive { get; private set; }

        /// <summary>The conductor that conducts this screen, if any.</summary>
        internal IItemCloser Parent { get; set; }

        /// <summary>Closes the window that shows this screen, if a window manager shows it.</summary>
        internal Action<bool?> WindowCloser { get; set; }

        async Task IActivate.ActivateAsync(CancellationToken cancellationToken)
        {
            if (IsActive)
            {
                return;
            }

            IsActive = true;
            await OnActivateAsync(cancellationToken);
            await ActivateItemsAsync(cancellationToken);
            Activated?.Invoke(this, new ActivationEventArgs());
        }

        async Task IDeactivate.DeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            if (!IsActive)
            {
                return;
            }

            await DeactivateItemsAsync(close, cancellationToken);
            IsActive = false;
            await OnDeactivateAsync(close, cancellationToken);

            if (Deactivated != null)
            {
                foreach (AsyncEventHandler<DeactivationEventArgs> handler in Deactivated.GetInvocationList())
                {
                    await handler(this, new DeactivationEventArgs());
                }
            }
        }

        public virtual Task<bool> CanCloseAsync(CancellationToken cancellationToken = default)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Asks the owner to close this screen: the conductor, else the window (with the dialog
        /// result); a screen without an owner is deactivated. The close guard is asked first.
        /// </summary>
        public async Task TryCloseAsync(bool? dialogResult = null)
        {
            if (Parent != null)
            {
                await Parent.CloseItemAsync(this);
            }
            else if (WindowCloser != null)
            {
                WindowCloser(dialogResult);
            }
            else if (await CanCloseAsync())
            {
                await ((IDeactivate)this).DeactivateAsync(true);
            }
        }

        protected virtual Task OnActivateAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        protected virtual void OnViewAttached(object view, object context)
        {
        }

        protected virtual void OnViewLoaded(object view)
        {
        }

        protected virtual void OnViewReady(object view)
        {
        }

        /// <summary>Conductors activate their items here, after OnActivateAsync.</summary>
        internal virtual Task ActivateItemsAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        /// <summary>Conductors deactivate their items here, before OnDeactivateAsync.</summary>
        internal virtual Task DeactivateItemsAsync(bool close, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        internal object GetCachedView(object context)
        {
            views.TryGetValue(context ?? DefaultContext, out object view);
            return view;
        }

        /// <summary>
        /// Remembers the view (per context) and calls OnViewAttached, then OnViewLoaded when it is
        /// loaded and OnViewReady once the dispatcher is idle after that.
        /// </summary>
        internal void AttachView(object view, object context)
        {
            views[context ?? DefaultContext] = view;
            OnViewAttached(view, context);

            if (view is FrameworkElement element)
            {
                if (element.IsLoaded)
                {
                    ViewLoaded(element);
                }
                else if (viewsWaitingForLoad.Add(element))
                {
                    RoutedEventHandler handler = null;
                    handler = (sender, e) =>
                    {
                        element.Loaded -= handler;
                        viewsWaitingForLoad.Remove(element);
                        ViewLoaded(element);
                    };
                    element.Loaded += handler;
                }
            }
        }

        private void ViewLoaded(FrameworkElement element)
        {
            OnViewLoaded(element);
            element.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => OnViewReady(element)));
        }
    }
}
