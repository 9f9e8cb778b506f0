/*
 * Extends KontakteNachrichtendiensteModel with a NachrichtendienstKontakte list of
 * NachrichtendienstKontaktItem entries; ValidateCollectionOnChange is set on it, and the list
 * starts null because no constructor creates it.
 */
using Else.Base.Model;
using Else.Model.Items;
using System.Collections.Generic;
using Else.Model.Interfaces;
namespace Else.Model.Models
{
    [ViewModelAttribute()]
    public class MADKontakteNachrichtendiensteModel : KontakteNachrichtendiensteModel, global::Else.Model.Interfaces.IMADKontakteNachrichtendiensteModel
    {
        [DisplayNameAttribute(ResourceKey = "propname_MADKontakteNachrichtendiensteModel_NachrichtendienstKontakte", UseParentModelAsDisplayFormatArgument = false)]
        [ViewModelPropertyAttribute(ValidateCollectionOnChange = true)]
        public List<NachrichtendienstKontaktItem> NachrichtendienstKontakte { get; set; }
    }
}
