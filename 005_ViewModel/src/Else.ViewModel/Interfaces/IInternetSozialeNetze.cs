/*
 * Screen contract combining IScreen and IModelContainer, adding no members.
 */
using Caliburn.Micro;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
    public interface IInternetSozialeNetze : IScreen, IModelContainer
    {
    }
}
