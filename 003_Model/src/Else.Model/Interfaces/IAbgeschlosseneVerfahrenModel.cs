/*
 * Model contract that pairs each of two item lists (ErmittlungsStrafVerfahrenItem, VerfahrenItem)
 * with a nullable Keine… flag, on top of IModel and ICopyProperties.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface IAbgeschlosseneVerfahrenModel : IModel, ICopyProperties
    {
        bool? KeineErmittlungsStrafverfahren { get; set; }

        List<ErmittlungsStrafVerfahrenItem> ErmittlungsStrafverfahren { get; set; }

        bool? KeineDisziplinarmassnahmen { get; set; }

        List<VerfahrenItem> Disziplinarmassnahmen { get; set; }
    }
}
