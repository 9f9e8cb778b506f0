/*
 * Defines the same two nullable answers as the criminal-organisation section, Beziehungen and
 * Gespraech, with property copying.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface IBeziehungenVerfassungsfeindlicheOrganisationenModel : IModel, ICopyProperties
    {
        #region Properties

        bool? Beziehungen { get; set; }
        bool? Gespraech { get; set; }
        
        #endregion

        #region Methods


        #endregion
    }
}
