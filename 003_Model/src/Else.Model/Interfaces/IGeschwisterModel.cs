/*
 * Defines the siblings section: an "omitted" answer and a settable list of concrete
 * WeiterePersonModel objects rather than interfaces.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface IGeschwisterModel : IModel, ICopyProperties
    {
        #region Properties
        bool? Entfaellt { get; set; }
        List<Else.Model.Models.WeiterePersonModel> WeiterePersonen { get; set; }
        #endregion
    }
}
