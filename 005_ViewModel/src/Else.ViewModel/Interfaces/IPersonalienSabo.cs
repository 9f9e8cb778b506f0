/*
 * Screen contract combining IScreen and IModelContainer, without own members.
 */
using Caliburn.Micro;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
    public interface IPersonalienSabo : IScreen, IModelContainer
    {
    }
}
