/*
 * Adds the partner-specific fields to the shared personal-data base model: a nullable flag,
 * identity document number, issuing authority and issue date. It also carries a Confirmation
 * object for partners without data, created in the constructor and excluded from the view model.
 */
#region Using Directives

using System.ComponentModel;
using DisplayNameAttribute = Else.Base.Model.DisplayNameAttribute;

using Else.Base.Utils;
using Else.Base.Validation;
using Else.Base.Model;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.Types;
using Else.Model.MasterData;
using Else.Model;

#endregion

namespace Else.Model.Models
{
    [ViewModel]
    public class PersonalienLebenspartnerModel : PersonalienbPmbPCommonModel, IPersonalienLebenspartnerModel
    {
        #region Constructors

        public PersonalienLebenspartnerModel() : base()
        {
            // Created after the base constructor has run and only replaceable from inside the
            // class, so the property is never null after construction.
            PartnerOhneDatenConfirmed = new Confirmation();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Nullable, so "not answered" stays distinct from an explicit false.
        /// </summary>
        [DisplayName(ResourceKey = "propname_PersonalienLebenspartnerModel_Entfaellt")]
        public bool? Entfaellt { get; set; }


        /// <summary>
        /// These three identity-document fields are placed together in the PersonMisc property
        /// group.
        /// </summary>
        [DisplayName(ResourceKey = "propname_PersonalienLebenspartnerModel_AusweisNummerText")]
		[PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        public string AusweisNummerText { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienLebenspartnerModel_AusstellendeBehoerde")]
        public string AusstellendeBehoerde { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienLebenspartnerModel_Ausstellungsdatum")]
        public Date? Ausstellungsdatum { get; set; }

        #endregion

        #region Test-Only-Properties

        [ViewModelProperty(Ignore = true)]
        public Confirmation PartnerOhneDatenConfirmed { get; private set; }

        #endregion
    }
}
