/*
 * Holds the answers of one form section as auto-properties on ModelBase, split into two property
 * groups. PendingProceedingsProceedings holds the first three properties and
 * PendingProceedingsForeignConvictions holds the last three. Each group pairs a nullable yes/no
 * answer with a free-text remark and a non-nullable flag for that remark.
 */
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Types;

namespace Else.Model.Models
{
    [ViewModel]
    public class AnhaengigeVerfahrenModel : ModelBase, IAnhaengigeVerfahrenModel
    {
        #region properties

        /// <summary>
        /// Nullable, so an unset value stays null and is distinct from an explicit false.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.PendingProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_AnhaengigeVerfahrenModel_Verfahren")]
        public bool? Verfahren { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PendingProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_AnhaengigeVerfahrenModel_Bemerkungen")]
        public string Bemerkungen { get; set; }

        /// <summary>
        /// Plain bool, so it starts as false on a new instance, unlike the nullable answer in the
        /// same group.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.PendingProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_AnhaengigeVerfahrenModel_BemerkungenNachbearbeitungErforderlich")]
        public bool BemerkungenNachbearbeitungErforderlich { get; set; }

        /// <summary>
        /// Opens the second group, which repeats the pattern of the first: a nullable answer, its
        /// remark text and the remark's flag.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.PendingProceedingsForeignConvictions)]
        [DisplayName(ResourceKey = "propname_AnhaengigeVerfahrenModel_AuslandsVerurteilungen")]
        public bool? AuslandsVerurteilungen { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PendingProceedingsForeignConvictions)]
        [DisplayName(ResourceKey = "propname_AnhaengigeVerfahrenModel_BemerkungenZuAuslandsVerurteilungen")]
        public string BemerkungenZuAuslandsVerurteilungen { get; set; }

        /// <summary>
        /// Also a plain bool, defaulting to false, and tied to the remark above by group and name
        /// only.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.PendingProceedingsForeignConvictions)]
        [DisplayName(ResourceKey = "propname_AnhaengigeVerfahrenModel_BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich")]
        public bool BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich { get; set; }

        #endregion
    }
}
