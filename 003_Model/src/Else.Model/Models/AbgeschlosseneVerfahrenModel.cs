/*
 * View-model for closed proceedings. It has two property groups, and each pairs a nullable bool
 * flag with a list of entries: KeineErmittlungsStrafverfahren with ErmittlungsStrafverfahren, and
 * KeineDisziplinarmassnahmen with Disziplinarmassnahmen. The attributes give each property its
 * group key and display-name resource key. The class holds only data, and both lists start as null
 * because the empty constructor sets nothing.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Model.Types;
using Else.Model.Interfaces;
using Else.Model.Items;

namespace Else.Model.Models
{
    [ViewModel]
    public class AbgeschlosseneVerfahrenModel : ModelBase, IAbgeschlosseneVerfahrenModel
    {
        public AbgeschlosseneVerfahrenModel()
        {
        }

        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_AbgeschlosseneVerfahrenModel_KeineErmittlungsStrafverfahren")]
        public bool? KeineErmittlungsStrafverfahren { get; set; }

        /// <summary>
        /// The ViewModelProperty attribute marks this list for validation whenever its collection
        /// changes.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_AbgeschlosseneVerfahrenModel_ErmittlungsStrafverfahren")]
        [ViewModelProperty(ValidateCollectionOnChange = true)]
        public List<ErmittlungsStrafVerfahrenItem> ErmittlungsStrafverfahren { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsAction)]
        [DisplayName(ResourceKey = "propname_AbgeschlosseneVerfahrenModel_KeineDisziplinarmassnahmen")]
        public bool? KeineDisziplinarmassnahmen { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsAction)]
        [DisplayName(ResourceKey = "propname_AbgeschlosseneVerfahrenModel_Disziplinarmassnahmen")]
        [ViewModelProperty(ValidateCollectionOnChange = true)]
        public List<VerfahrenItem> Disziplinarmassnahmen { get; set; }
    }
}
