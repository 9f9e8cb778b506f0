/*
 * Defines contact data as two settable phone and e-mail contact models, one for the Bp and one for
 * the MbP.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface IErreichbarkeitModel : IModel, ICopyProperties
    {
        #region Properties

        ITelefonEmailKontaktModel KontaktBp { get; set; }
        ITelefonEmailKontaktModel KontaktMbp { get; set; }

        #endregion
    }
}
