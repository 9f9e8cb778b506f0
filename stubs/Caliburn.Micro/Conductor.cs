// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System.Threading;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    /// <summary>What a conducted screen calls to have itself closed.</summary>
    internal interface IItemCloser
    {
        Task CloseItemAsync(object item);
    }

    /// <summary>
    /// A screen that shows one item at a time: activating another item closes the current one
    /// (if its guard allows), and the item is active while the conductor is.
    /// </summary>
    public class Conductor<T> : Screen, IItemCloser where T : class
    {
        private T activeItem;

        public T ActiveItem
        {
            get
            {
                return activeItem;
            }

            private set
            {
                activeItem = value;
                NotifyOfPropertyChange(nameof(ActiveItem));
            }
        }

        public async Task ActivateItemAsync(T item, CancellationToken cancellationToken = default)
        {
            if (item != null && ReferenceEquals(item, activeItem))
            {
                if (IsActive && item is IActivate current)
                {
                    await current.ActivateAsync(cancellationToken);
                }

                return;
            }

            if (activeItem != null)
            {
                if (activeItem is IGuardClose guard && !await guard.CanCloseAsync(cancellationToken))
                {
                    return;
                }

                if (activeItem is IDeactivate previous)
                {
                    await previous.DeactivateAsync(true, cancellationToken);
                }
            }

            if (item is Screen screen)
            {
                screen.Parent = this;
            }

            if (IsActive && item is IActivate next)
            {
                await next.ActivateAsync(cancellationToken);
            }

            ActiveItem = item;
        }

        /// <summary>The conductor can close when its active item can.</summary>
        public override async Task<bool> CanCloseAsync(CancellationToken cancellationToken = default)
        {
            return !(activeItem is IGuardClose guard) || await guard.CanCloseAsync(cancellationToken);
        }

        async Task IItemCloser.CloseItemAsync(object item)
        {
            if (item is IGuardClose guard && !await guard.CanCloseAsync())
            {
                return;
            }

            if (item is IDeactivate deactivate)
            {
                await deactivate.DeactivateAsync(true);
            }

            if (item != null && ReferenceEquals(item, activeItem))
            {
                ActiveItem = null;
            }
        }

        internal override Task ActivateItemsAsync(CancellationToken cancellationToken)
        {
            return activeItem is IActivate activate ? activate.ActivateAsync(cancellationToken) : Task.CompletedTask;
        }

        internal override Task DeactivateItemsAsync(bool close, CancellationToken cancellationToken)
        {
            return activeItem is IDeactivate deactivate ? deactivate.DeactivateAsync(close, cancellationToken) : Task.CompletedTask;
        }
    }
}
