/*
 * Holds the children section: an Entfaellt flag and the list of KindModel entries. The constructor
 * starts Kinder as an empty list, but the public setter can still replace it with any list,
 * including null.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.ResourceLib;
using System.Collections.Generic;

namespace Else.Model.Models
{
    [ViewModel]
    public class KinderModel : ModelBase, IKinderModel
    {
        public KinderModel()
        {
            this.Kinder = new List<KindModel>();
        }

        [DisplayName(ResourceKey = "propname_KinderModel_Entfaellt")]
        public bool? Entfaellt { get; set; }

        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_KinderModel_Kinder")]
        public List<KindModel> Kinder { get; set; }
    }
}
