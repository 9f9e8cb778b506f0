// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    /// <summary>An event handler that the sender awaits.</summary>
    public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs e) where TEventArgs : EventArgs;

    /// <summary>Arguments of <see cref="Screen.Activated"/>.</summary>
    public class ActivationEventArgs : EventArgs
    {
    }

    /// <summary>Arguments of <see cref="Screen.Deactivated"/>.</summary>
    public class DeactivationEventArgs : EventArgs
    {
    }
}
