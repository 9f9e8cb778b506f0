/*
 * Contract that exposes a settable DeclarationPersonKind and DeclarationCheckKind, plus Cancel and
 * Continue actions that end the selection.
 */
using Else.Model.Types;

namespace Else.ViewModel.Interfaces
{
    public interface INewSecurityDeclaration
    {
        DeclarationPersonKind PersonKind { get; set; }
        DeclarationCheckKind CheckKind { get; set; }

        void Cancel();
        void Continue();
    }
}
