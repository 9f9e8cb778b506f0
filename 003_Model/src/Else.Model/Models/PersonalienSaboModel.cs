/*
 * Extends the shared personal-data model PersonalienbPmbPCommonModel with an identity document
 * number, issuing authority, issue date and child count, all grouped under PersonMisc. It also
 * adds a static copy helper. The helper checks both arguments and then hands the copying to the
 * base class's static CopyToAuftragsDaten, so the base class alone decides which values are
 * copied.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Types;
using System;

namespace Else.Model.Models
{
    [ViewModel]
    public class PersonalienSaboModel : Models.PersonalienbPmbPCommonModel, Interfaces.IPersonalienSaboModel
    {
        #region Construction

        public PersonalienSaboModel()
            : base()
        {
        }

        #endregion Construction

        #region Properties

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienSaboModel_AusweisNummer")]
        public string AusweisNummer { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienSaboModel_AusstellendeBehoerde")]
        public string AusstellendeBehoerde { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienSaboModel_Ausstellungsdatum")]
        public Date? Ausstellungsdatum { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienSaboModel_AnzahlKinder")]
        public int? AnzahlKinder { get; set; }

        #endregion Properties

        /// <summary>
        /// Throws ArgumentNullException for either null argument before anything is written to
        /// auftragsdaten, then delegates the whole copy to the base class.
        /// </summary>
        public static void CopyToAuftragsDaten(Interfaces.IPersonalienSaboModel personalien, Interfaces.IAuftragSicherheitserklaerungModel auftragsdaten)
        {
            if (personalien == null)
            {
                throw new ArgumentNullException(nameof(personalien));
            }
            if (auftragsdaten == null)
            {
                throw new ArgumentNullException("auftragPersonalien");
            }

            PersonalienbPmbPCommonModel.CopyToAuftragsDaten(personalien, auftragsdaten);
        }
    }
}
