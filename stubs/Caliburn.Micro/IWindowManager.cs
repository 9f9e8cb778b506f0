// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    /// <summary>Shows view models in windows.</summary>
    public interface IWindowManager
    {
        /// <summary>Shows the model's view as a modal dialog; the result is the window's DialogResult.</summary>
        Task<bool?> ShowDialogAsync(object rootModel, object context = null);
    }
}
