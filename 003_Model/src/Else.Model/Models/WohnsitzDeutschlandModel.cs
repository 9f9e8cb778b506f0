/*
 * Adds a "none" flag and a list of German residence items to the GDR residence model; the list is
 * marked ValidateCollectionOnChange, like the collections in the other models.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.ResourceLib.Properties;

namespace Else.Model.Models {
    [ViewModel]
    public class WohnsitzDeutschlandModel : WohnsitzeDDRModel, IWohnsitzDeutschlandModel {
        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandModel_Keine")]
        public bool? Keine {
            get;
            set;
        }

        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandModel_Wohnsitze")]
        public List<WohnsitzDeutschlandItem> Wohnsitze {
            get;
            set;
        }
    }
}
