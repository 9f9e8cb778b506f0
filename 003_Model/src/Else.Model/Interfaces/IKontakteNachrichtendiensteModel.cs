/*
 * Defines two nullable answers, one on contacts with intelligence services and one on a
 * conversation about them.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface IKontakteNachrichtendiensteModel : IModel, ICopyProperties
    {
        #region Properties

        bool? Kontakte { get; set; }
        bool? Gespraech { get; set; }

        #endregion

        #region Methods


        #endregion
    }
}
