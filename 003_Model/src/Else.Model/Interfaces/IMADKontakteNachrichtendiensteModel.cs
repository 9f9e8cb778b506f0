/*
 * Extends the intelligence-contact section with a settable list of contact items and keeps the two
 * inherited answers.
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
    public interface IMADKontakteNachrichtendiensteModel : IKontakteNachrichtendiensteModel
    {
        #region Properties

        List<NachrichtendienstKontaktItem> NachrichtendienstKontakte { get; set; }

        #endregion

        #region Methods


        #endregion
    }
}
