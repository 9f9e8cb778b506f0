/*
 * Holds two TelefonEmailKontaktModel instances, KontaktBp and KontaktMbp, which the constructor
 * creates with this model as their parent, and exposes the non-null ones as SubModels. IstMbpAktiv
 * decides from the enclosing declaration whether the Mbp side is active.
 */
using Else.Base.Model;
using Else.Model.Interfaces;
using System.Collections.Generic;
using System;
namespace Else.Model.Models
{
    [ViewModelAttribute()]
    public class ErreichbarkeitModel : ModelBase, global::Else.Model.Interfaces.IErreichbarkeitModel
    {
        public ErreichbarkeitModel()
        {
            KontaktBp = new TelefonEmailKontaktModel { ParentModel = this };
            KontaktMbp = new TelefonEmailKontaktModel { ParentModel = this };
        }
        [DisplayNameAttribute(ResourceKey = "propname_ErreichbarkeitenModel_KontaktBp", UseParentModelAsDisplayFormatArgument = false)]
        public ITelefonEmailKontaktModel KontaktBp { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_ErreichbarkeitenModel_KontaktMbp", UseParentModelAsDisplayFormatArgument = false)]
        public ITelefonEmailKontaktModel KontaktMbp { get; set; }
        #region Submodel handling
        [ViewModelPropertyAttribute(Ignore = true)]
        public override IEnumerable<IModel> SubModels
        {
            get
            {
                // Yields KontaktBp before KontaktMbp and skips either one if it has been set to
                // null.
                if (KontaktBp != null)
                {
                    yield return KontaktBp;
                }
                if (KontaktMbp != null)
                {
                    yield return KontaktMbp;
                }
            }
        }
        #endregion

        public Boolean IstMbpAktiv()
        {
            // True when the parent is a Ue1 or Ue23 declaration whose partner's Entfaellt is null
            // or false: Entfaellt null gives true, false gives true, true gives false. Any other
            // parent, or none, gives false.
            if (ParentModel is Ue1SicherheitserklaerungModel ue1Decl)
            {
                return !ue1Decl.LebensPartnerPersonalien.Entfaellt.HasValue || !ue1Decl.LebensPartnerPersonalien.Entfaellt.Value;
            }
            else if (ParentModel is Ue23SicherheitserklaerungModel ue23Decl)
            {
                return !ue23Decl.LebensPartnerPersonalien.Entfaellt.HasValue || !ue23Decl.LebensPartnerPersonalien.Entfaellt.Value;
            }
            return false;
        }
    }
}
