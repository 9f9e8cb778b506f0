/*
 * Defines the data for two yes/no questions about proceedings and convictions abroad. Each
 * question has a free-text remark and a flag that marks the remark for follow-up, and the whole
 * section can be property-copied.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Models;

namespace Else.Model.Interfaces
{
    public interface IAnhaengigeVerfahrenModel : IModel, ICopyProperties
    {
        bool? Verfahren { get; set; }
        string Bemerkungen { get; set; }
        bool BemerkungenNachbearbeitungErforderlich { get; set; }

        bool? AuslandsVerurteilungen { get; set; }
        string BemerkungenZuAuslandsVerurteilungen { get; set; }
        bool BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich { get; set; }
    }
}
