/*
 * Contract that exposes a settable starting OrderKind, plus Cancel and Continue actions that end
 * the choice.
 */
using Else.Model.Types;

namespace Else.ViewModel.Interfaces
{
    public interface INewOrder
    {
        OrderKind InitialOrderKind { get; set; }
        void Cancel();
        void Continue();
    }
}
