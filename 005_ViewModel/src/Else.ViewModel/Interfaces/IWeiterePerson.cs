/*
 * Declares the screen contract for one further person, with IstGeschwister marking a sibling. The
 * contract covers relationship, residence, sex, nationalities, names, birth data and summary
 * strings. Repeating data (nationalities, earlier names, further given names) is held in get-only
 * ViewModelItemCollection properties. Each one pairs a view item type with a model item type and a
 * List of model items, so the collection object cannot be replaced through this interface, only
 * its contents. Birth-place data mixes master-data types (MDState, MDLocalizedText) with parallel
 * free-text strings.
 */
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
    public interface IWeiterePerson : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, IModelContainer
    {
        bool IstGeschwister { get; set; }
        /// <summary>
        /// Nullable, so null is distinct from an explicit false.
        /// </summary>
        System.Nullable<bool> Unbekannt { get; set; }
        string Beziehung { get; set; }
        string Wohnsitz { get; set; }
        Sex Geschlecht { get; set; }
        ViewModelItemCollection<Else.ViewModel.Items.NationalityViewItem, Else.Model.Items.NationalityItem, System.Collections.Generic.List<Else.Model.Items.NationalityItem>> Staatsangehoerigkeiten { get; }
        /// <summary>
        /// Exposes only a getter, unlike the name and birth summary strings below, which are all
        /// settable.
        /// </summary>
        string AlleStaatsangehoerigkeiten { get; }
        string Name { get; set; }
        /// <summary>
        /// Tri-state flag next to the FruehereNamen collection; null means the question is
        /// unanswered.
        /// </summary>
        System.Nullable<bool> KeineFruehereNamen { get; set; }
        ViewModelItemCollection<Else.ViewModel.Items.FruehererNameViewItem, Else.Model.Items.FruehererNameItem, System.Collections.Generic.List<Else.Model.Items.FruehererNameItem>> FruehereNamen { get; }
        string Rufname { get; set; }
        ViewModelItemCollection<Else.ViewModel.Items.VornameViewItem, Else.Model.Items.VornameItem, System.Collections.Generic.List<Else.Model.Items.VornameItem>> WeitereVornamen { get; }
        System.Nullable<bool> KeineWeiterenVornamen { get; set; }
        //Angaben zur Geburt
        System.Nullable<Date> GeburtsDatum { get; set; }
        System.Nullable<bool> WohnhaftInDDR { get; set; }
        string Geburtsort { get; set; }
        /// <summary>
        /// Der deutsche Kreis des Geburtsortes.
        /// </summary>
        string Geburtskreis { get; set; }
        /// <summary>
        /// Das deutsche Bundesland des Geburtsortes.
        /// </summary>
        MDLocalizedText Geburtsbundesland { get; set; }
        /// <summary>
        /// The state of birth exists twice, as an MDState master-data value and as the free-text
        /// GeburtsstaatText. Both are settable independently, so this interface does not keep them
        /// in step.
        /// </summary>
        MDState Geburtsstaat { get; set; }
        string GeburtsstaatText { get; set; }
        //Bekannte Personalien (Namen, Vornamen, Geburt)
        string AlleNamen { get; set; }
        string AlleVornamen { get; set; }
        string AlleVornamenFormatiert { get; set; }
        string GeborenIn { get; set; }
        string GeborenAmUndIn { get; set; }
        string DocumentId { get; set; }

    }
}
