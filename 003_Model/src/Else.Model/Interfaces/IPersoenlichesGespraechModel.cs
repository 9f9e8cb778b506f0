/*
 * Defines the personal-conversation section as three nullable answers: no conversation, SiBe, and
 * MAD.
 */
using Else.Base.Model;

namespace Else.Model.Interfaces
{
    public interface IPersoenlichesGespraechModel : IModel, ICopyProperties
    {
        #region Properties

        bool? KeinGespraech { get; set; }
        bool? SiBe { get; set; }
        bool? MAD { get; set; }

        #endregion
    }
}
