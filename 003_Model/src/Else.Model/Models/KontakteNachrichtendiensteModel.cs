/*
 * Same shape as the organisation-relations model: two nullable yes/no answers with display-name
 * resource keys, no property groups, and both null on a new instance.
 */
using Else.Base.Model;
using Else.Model.Interfaces;

namespace Else.Model.Models
{
    [ViewModel]
    public class KontakteNachrichtendiensteModel : ModelBase, IKontakteNachrichtendiensteModel
    {
        #region properties

        [DisplayName(ResourceKey = "propname_KontakteNachrichtendiensteModel_Kontakte")]
        public bool? Kontakte { get; set; }

        [DisplayName(ResourceKey = "propname_KontakteNachrichtendiensteModel_Gespraech")]
        public bool? Gespraech { get; set; }

        #endregion
    }
}
