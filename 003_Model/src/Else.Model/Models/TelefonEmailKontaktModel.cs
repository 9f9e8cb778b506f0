/*
 * Holds nine contact strings: time window, phone, mobile and email for Beruf and for Privat, plus
 * a further private email. It picks its display class-name resource key from the slot it occupies
 * in a parent IErreichbarkeitModel.
 */
using Else.Base.Model;
using Else.Model.Interfaces;
using System;

namespace Else.Model.Models
{
    [ViewModelAttribute()]
    [DisplayName(ResourceKey = "classname_TelefonEmailKontaktModel")]
    public class TelefonEmailKontaktModel : ModelBase, global::Else.Model.Interfaces.ITelefonEmailKontaktModel, IDynamicDisplayClassNameProvider
    {
        /// <summary>
        /// The Beruf and Privat properties reuse the same resource keys pairwise, so the display
        /// name alone does not tell the two sides apart.
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_TelefonEmailKontaktModel_UhrzeitVonBis", UseParentModelAsDisplayFormatArgument = false)]
        public System.String UhrzeitVonBisBeruf { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_TelefonEmailKontaktModel_Telefonnummer", UseParentModelAsDisplayFormatArgument = false)]
        public System.String TelefonnummerBeruf { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_TelefonEmailKontaktModel_Mobilfunk", UseParentModelAsDisplayFormatArgument = false)]
        public System.String MobilfunknummerBeruf { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_TelefonEmailKontaktModel_Email", UseParentModelAsDisplayFormatArgument = false)]
        public System.String EmailBeruf { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_TelefonEmailKontaktModel_UhrzeitVonBis", UseParentModelAsDisplayFormatArgument = false)]
        public System.String UhrzeitVonBisPrivat { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_TelefonEmailKontaktModel_Telefonnummer", UseParentModelAsDisplayFormatArgument = false)]
        public System.String TelefonnummerPrivat { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_TelefonEmailKontaktModel_Mobilfunk", UseParentModelAsDisplayFormatArgument = false)]
        public System.String MobilfunknummerPrivat { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_TelefonEmailKontaktModel_Email", UseParentModelAsDisplayFormatArgument = false)]
        public System.String EmailPrivat { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_TelefonEmailKontaktModel_WeitereEmail", UseParentModelAsDisplayFormatArgument = false)]
        public System.String WeitereEmailPrivat { get; set; }

        /// <summary>
        /// Compares this instance by reference with the parent's KontaktBp and KontaktMbp and
        /// returns the matching const_ key. KontaktBp is checked first, so it wins if the same
        /// instance sits in both slots. The method returns null when the parent is not an
        /// IErreichbarkeitModel or holds this instance in neither slot. In an ErreichbarkeitModel
        /// fresh from its constructor, the first contact yields const_TelefonEmailKontaktModelBp
        /// and the second const_TelefonEmailKontaktModelMbp.
        /// </summary>
        public string GetDisplayClassNameResourceKey()
        {
            if (ParentModel is IErreichbarkeitModel erreichbarkeitenModel)
            {
                if (this == erreichbarkeitenModel.KontaktBp)
                {
                    return "const_TelefonEmailKontaktModelBp";
                }
                else if (this == erreichbarkeitenModel.KontaktMbp)
                {
                    return "const_TelefonEmailKontaktModelMbp";
                }
            }
            return null;
        }
    }

}
