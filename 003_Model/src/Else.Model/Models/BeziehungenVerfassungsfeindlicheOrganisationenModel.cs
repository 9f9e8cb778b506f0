/*
 * Carries two nullable yes/no answers on ModelBase; unlike most neighbouring models, neither
 * property has a PropertyGroup attribute, only a display-name resource key, and both start as
 * null.
 */
using Else.Base.Model;
using Else.Model.Interfaces;

namespace Else.Model.Models
{
    [ViewModel]
    public class BeziehungenVerfassungsfeindlicheOrganisationenModel : ModelBase, IBeziehungenVerfassungsfeindlicheOrganisationenModel
    {
        #region properties

        [DisplayName(ResourceKey = "propname_BeziehungenVerfassungsfeindlicheOrganisationenModel_Beziehungen")]
        public bool? Beziehungen { get; set; }

        [DisplayName(ResourceKey = "propname_BeziehungenVerfassungsfeindlicheOrganisationenModel_Gespraech")]
        public bool? Gespraech { get; set; }

        #endregion
    }
}
