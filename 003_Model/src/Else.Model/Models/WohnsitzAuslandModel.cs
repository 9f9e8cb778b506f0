/*
 * Holds foreign residences with a "none" flag and gives the period they are checked against, from
 * the birth month to the document's current month. IstAktiv decides whether the model applies at
 * all: ordinary residences always do, while a partner's residence depends on partner data found in
 * its ancestors.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.ResourceLib.Properties;

namespace Else.Model.Models {
    [ViewModel]
    public class WohnsitzAuslandModel : WohnsitzBaseModel, IWohnsitzAuslandModel {
        public bool IstAktiv {
            get {
                if (IstLebenspartnerWohnsitz) {
                    // The Ue1 model is searched first, and the Ue23 one only if the first has no
                    // partner data. The partner section counts as active unless its Entfaellt flag
                    // is true, so null is active; with neither model present the result is
                    // inactive.
                    var ue1 = ModelUtils.GetItemOrAscendantOf<IUe1SicherheitserklaerungModel>(ParentModel);
                    if (ue1?.LebensPartnerPersonalien != null) {
                        return ue1.LebensPartnerPersonalien.Entfaellt != true;
                    }
                    var ue23 = ModelUtils.GetItemOrAscendantOf<IUe23SicherheitserklaerungModel>(ParentModel);
                    if (ue23?.LebensPartnerPersonalien != null) {
                        return ue23.LebensPartnerPersonalien.Entfaellt != true;
                    }
                    return false;
                }
                return true;
            }
        }

        [DisplayName(ResourceKey = "propname_WohnsitzAuslandModel_Keine")]
        public bool? Keine {
            get;
            set;
        }

        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandModel_Wohnsitze")]
        public List<WohnsitzAuslandItem> Wohnsitze {
            get;
            set;
        }

        /// <summary>
        /// Birthday.
        /// </summary>
        [ViewModelProperty(Ignore = true)]
        public YearMonth? StartDate {
            get {
                Date? birthday = DocumentModel.GetGeburtstag(this);

                // Null when no birthday is known; otherwise only the year and month of the
                // birthday are kept.
                return birthday != null ? (YearMonth?)(new YearMonth(birthday.Value)) : null;
            }
        }

        /// <summary>
        /// Application date (today).
        /// </summary>
        [ViewModelProperty(Ignore = true)]
        public YearMonth? EndDate {
            get {
                Date? today = DocumentModel.GetDocumentHeute(this);

                // Null when the document has no current date; otherwise the year and month of that
                // date.
                return today != null ? (YearMonth?)(new YearMonth(today.Value)) : null;
            }
        }
    }
}
