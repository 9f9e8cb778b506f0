// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System.Threading;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    /// <summary>Has a name to show, e.g. as the window title.</summary>
    public interface IHaveDisplayName
    {
        string DisplayName { get; set; }
    }

    /// <summary>Can be activated by a conductor or a window.</summary>
    public interface IActivate
    {
        Task ActivateAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>Can be deactivated, and closed, by a conductor or a window.</summary>
    public interface IDeactivate
    {
        Task DeactivateAsync(bool close, CancellationToken cancellationToken = default);
    }

    /// <summary>Is asked before it is closed.</summary>
    public interface IGuardClose
    {
        Task<bool> CanCloseAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>Can ask its owner (conductor or window) to close it.</summary>
    public interface IClose
    {
        Task TryCloseAsync(bool? dialogResult = null);
    }

    /// <summary>A screen: named, activated, deactivated, guarded and closed.</summary>
    public interface IScreen : IHaveDisplayName, IActivate, IDeactivate, IGuardClose, IClose, INotifyPropertyChangedEx
    {
    }
}
