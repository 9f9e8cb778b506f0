/*
 * Paired methods that pause and restart item validation on HasErrors changes.
 */
namespace Else.ViewModel.Interfaces
{
    public interface IShellBase
    {
        void SuspendValidateItemOnHasErrorsChanged();
        void ResumeValidateItemOnHasErrorsChanged();
    }
}
