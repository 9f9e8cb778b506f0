/*
 * Screen contract joining IScreen and IModelContainer, with no members.
 */
using Caliburn.Micro;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
    public interface ISabotageSicherheitserklaerung : IScreen, IModelContainer
    {
    }
}
