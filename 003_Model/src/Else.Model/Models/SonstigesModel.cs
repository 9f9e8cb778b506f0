/*
 * Holds answers on ModelBase in two property groups. MiscOthers has two nullable answers.
 * MiscFormers has a nullable answer plus a list of FruehereUeberpruefungItem entries.
 */
using Else.Base.Model;
using Else.Model.Items;
using Else.Model.Types;
using System.Collections.Generic;

namespace Else.Model.Models
{
    [ViewModel]
    public class SonstigesModel : ModelBase, Interfaces.ISonstigesModel
    {
        #region properties

        [PropertyGroup(Key = PropertyGroupKey.MiscOthers)]
        [DisplayName(ResourceKey = "propname_SonstigesModel_SonstigeUmstaende")]
        public bool? SonstigeUmstaende { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.MiscOthers)]
        [DisplayName(ResourceKey = "propname_SonstigesModel_Gespraech")]
        public bool? Gespraech { get; set; }

        /// <summary>
        /// Nullable like the other answers, so it stays null until set.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.MiscFormers)]
        [DisplayName(ResourceKey = "propname_SonstigesModel_VorherigeUeberpruefung")]
        public bool? VorherigeUeberpruefung { get; set; }

        /// <summary>
        /// The list has no initializer, so it is null until assigned; ValidateCollectionOnChange =
        /// true requests validation whenever the collection changes.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.MiscFormers)]
        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_SonstigesModel_FruehereUeberpruefungen")]
        public List<FruehereUeberpruefungItem> FruehereUeberpruefungen { get; set; }

        #endregion
    }
}
