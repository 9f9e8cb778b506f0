using Caliburn.Micro;

namespace Else.ViewModel.Interfaces
{
    /// <summary>
    /// Startseite des Shells, solange kein Dokument geöffnet ist.
    /// </summary>
    public interface IIntro : IScreen
    {
    }
}
