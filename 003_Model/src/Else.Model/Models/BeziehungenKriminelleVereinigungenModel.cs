/*
 * Two nullable bool answers, Beziehungen and Gespraech, on a ModelBase view model; each carries a
 * DisplayNameAttribute resource key, and a null value stays distinct from false since neither
 * property sets a default.
 */
using System;
using Else.Base.Model;
using Else.Model.Interfaces;
namespace Else.Model.Models
{
    [ViewModelAttribute()]
    public class BeziehungenKriminelleVereinigungenModel : ModelBase, global::Else.Model.Interfaces.IBeziehungenKriminelleVereinigungenModel
    {
        [DisplayNameAttribute(ResourceKey = "propname_BeziehungenKriminelleVereinigungenModel_Beziehungen", UseParentModelAsDisplayFormatArgument = false)]
        public System.Boolean? Beziehungen { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_BeziehungenKriminelleVereinigungenModel_Gespraech", UseParentModelAsDisplayFormatArgument = false)]
        public System.Boolean? Gespraech { get; set; }
    }
}
