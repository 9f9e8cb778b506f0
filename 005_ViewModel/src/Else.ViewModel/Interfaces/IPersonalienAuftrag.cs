/*
 * Caliburn.Micro screen contract for personal data entry: name parts, birth data, Familienstand
 * flags, nationalities, occupation, employer and a document identifier. Each list is a get-only
 * ViewModelItemCollection, usually sitting next to a separate nullable Keine... flag. Several
 * read-only booleans can be queried but not assigned through this interface.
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
    public interface IPersonalienAuftrag : IScreen, IModelContainer
    {
        /// <summary>
        /// There are eight nullable flags, one for each Familienstand option. The interface places
        /// no constraint linking them to one another.
        /// </summary>
        bool? FamilienstandGetrennt { get; set; }
        bool? FamilienstandLedig { get; set; }
        bool? FamilienstandVerheiratet { get; set; }
        bool? FamilienstandGeschieden { get; set; }
        bool? FamilienstandVerwitwet { get; set; }
        bool? FamilienstandGemeinschaft { get; set; }
        bool? FamilienstandLebenspartnerschaft { get; set; }
        bool? FamilienstandLebenspartnerVerstorben { get; set; }

        /// <summary>
        /// Unlike the flags above, this one is read-only, so callers cannot set it.
        /// FamilienstandGueltig next to it is settable.
        /// </summary>
        bool? PartnerVorhanden { get; }
        bool? FamilienstandGueltig { get; set; }

        Sex Geschlecht { get; set; }

        bool? KeineFruehereVornamen { get; set; }
        /// <summary>
        /// The collection is get-only. KeineFruehereVornamen is a separate nullable flag, and
        /// nothing in this interface stops it from being true while the collection still holds
        /// entries.
        /// </summary>
        ViewModelItemCollection<FruehererVornameViewItem, FruehererVornameItem, List<FruehererVornameItem>> FruehereVornamen { get; }

        /// <summary>
        /// This text form is kept separate from the Date? GeburtsDatum property further down.
        /// </summary>
        string GeburtsDatumPKText { get; set; }

        string PersonalNummer { get; set; }

        /// <summary>
        /// Current and earlier nationalities use the same view and model item types, so the same
        /// code can handle entries from either list. StaatsangehoerigkeitenGueltig is settable,
        /// like FamilienstandGueltig.
        /// </summary>
        ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> Staatsangehoerigkeiten { get; }
        bool? KeineFrueherenStaatsangehoerigkeiten { get; set; }
        ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> FruehereStaatsangehoerigkeiten { get; }
        bool? StaatsangehoerigkeitenGueltig { get; set; }

        string Beruf { get; set; }
        MDLocalizedText MDBeruf { get; set; }
        string Dienstgrad { get; set; }

        string Arbeitgeber { get; set; }
        /// <summary>
        /// The state is held both as an MDState master-data value and as a separate text property.
        /// </summary>
        MDState ArbeitgeberLand { get; set; }
        string ArbeitgeberLandText { get; set; }

        /// <summary>
        /// These three flags are read-only, so their values come only from the implementing screen.
        /// </summary>
        bool IsEinfacheSicherheitserklaerung { get; }

        bool NoNationalityEqualsBirthState { get; }

        bool AtLeastOneNationalityIsNotGerman { get; }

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

        /// <summary>
        /// These combined name and birth texts are settable, so this interface does not force them
        /// to match the individual fields above.
        /// </summary>
        string AlleNamen { get; set; }
        string AlleVornamen { get; set; }
        string AlleVornamenFormatiert { get; set; }

        string GeborenIn { get; set; }
        string GeborenAmUndIn { get; set; }

        string DocumentId { get; set; }
    }
}
