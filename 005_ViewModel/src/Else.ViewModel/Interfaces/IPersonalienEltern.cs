/*
 * Caliburn.Micro screen contract for a parent's data. It holds an Unbekannt flag with remarks, a
 * Verstorben flag, nationalities, an address with a state, and the same name and birth fields as
 * the other Personalien contracts. Unlike IPersonalienAuftrag, it has no Familienstand, occupation
 * or employer members.
 */
using Caliburn.Micro;
using Else.ViewModel.Framework;
using Else.Base.Types;
using Else.ViewModel.Interfaces;
using System.Collections.Generic;
using Else.Model.Types;
using Else.Model.Items;
using Else.ViewModel.Items;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Model.MasterData;

namespace Else.ViewModel.Interfaces
{
    public interface IPersonalienEltern : IScreen, IModelContainer, IErgaenzendeAngabenProvider
    {
        bool? Unbekannt { get; set; }
        string BemerkungenZuUnbekannt { get; set; }
        /// <summary>
        /// This is a plain bool placed next to the remark text. Unlike the nullable flags around
        /// it, it has no unset state.
        /// </summary>
        bool BemerkungenZuUnbekanntNachbearbeitungErforderlich { get; set; }

        bool? Verstorben { get; set; }

        ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> Staatsangehoerigkeiten { get; }

        string Strasse { get; set; }
        string Hausnummer { get; set; }
        string Postleitzahl { get; set; }
        string Ort { get; set; }

        /// <summary>
        /// The state is held as an MDState value and as free text. StaatIstDeutschland is
        /// read-only, so callers can query it but not set it.
        /// </summary>
        MDState Staat { get; set; }
        string StaatText { get; set; }
        bool StaatIstDeutschland { get; }

        string Name { get; set; }
        bool? KeineFruehereNamen { get; set; }
        ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>> FruehereNamen { get; }
        string Rufname { get; set; }
        ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> WeitereVornamen { get; }
        bool? KeineWeiterenVornamen { get; set; }
        Date? GeburtsDatum { get; set; }
        bool? WohnhaftInDDR { get; set; }
        string Geburtsort { get; set; }
        string Geburtskreis { get; set; }
        MDLocalizedText Geburtsbundesland { get; set; }
        MDState Geburtsstaat { get; set; }
        string GeburtsstaatText { get; set; }

        string AlleNamen { get; set; }
        string AlleVornamen { get; set; }
        string AlleVornamenFormatiert { get; set; }

        string GeborenIn { get; set; }
        string GeborenAmUndIn { get; set; }

        string DocumentId { get; set; }
    }
}
