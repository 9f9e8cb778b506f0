/*
 * Defines the children section: an "omitted" answer and a settable list of concrete KindModel
 * objects.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.Models;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface IKinderModel : IModel, ICopyProperties
    {
        #region Properties

        bool? Entfaellt { get; set; }
        List<KindModel> Kinder { get; set; }

        #endregion
    }
}
