/*
 * Caliburn.Micro screen contract for one reference person. It holds name, occupation, a nullable
 * Seit value, separate business and private contact details each next to a plain bool, birth data,
 * sex and a document identifier.
 */
using Caliburn.Micro;
using Else.ViewModel.Framework;
using Else.Base.Types;
using Else.ViewModel.Interfaces;
using Else.Model.Types;
using Else.Model.Items;
using Else.Base.MasterData;
using Else.Model.MasterData;

namespace Else.ViewModel.Interfaces
{
    public interface IReferenzPerson : IScreen, IModelContainer, IErgaenzendeAngabenProvider
    {
        string Name { get; set; }
        string Vorname { get; set; }
        string Beruf { get; set; }
        /// <summary>
        /// Seit is a nullable int, so it can stay empty. The two contact bools are independent, so
        /// this contract allows both, one or neither to be true.
        /// </summary>
        int? Seit { get; set; }
        bool BeruflicherKontakt { get; set; }
        bool PrivaterKontakt { get; set; }
        string AnschriftBeruf { get; set; }
        string TelefonBeruf { get; set; }
        string EmailBeruf { get; set; }
        string AnschriftPrivat { get; set; }
        string TelefonPrivat { get; set; }
        string EmailPrivat { get; set; }
        Date? GeburtsDatum { get; set; }
        string Geburtsort { get; set; }
        string Geburtskreis { get; set; }
        MDLocalizedText Geburtsbundesland { get; set; }
        MDState Geburtsstaat { get; set; }
        string GeburtsstaatText { get; set; }
        Sex Geschlecht { get; set; }

        string DocumentId { get; set; }
    }
}
