/*
 * Declares the data of one child that a model container exposes: relation, sex, residence, names
 * with collections for nationalities, earlier names and further first names, and birth data. The
 * three collections and AlleStaatsangehoerigkeiten are get-only. The other members, including the
 * combined AlleNamen, AlleVornamen and GeborenIn strings, are settable.
 */
using System.Collections.Generic;
using Else.Base;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.ViewModel.Items;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to KindViewModel via IKindView IoC
  /// </summary>
  public interface IKind : IModelContainer
  {
    /// <summary>
    /// Its only input is a bool, so any residence text it applies has to come from somewhere other
    /// than the arguments.
    /// </summary>
    void UpdateBPWohnsitz(bool wohnsitzLoeschen);
    bool? Unbekannt { get; set; }

    ChildRelation Beziehung { get; set; }
    bool? WohntBeiBP { get; set; }
    string Wohnsitz { get; set; }
    /// <summary>
    /// Nullable flag beside the Wohnsitz string, matching the wohnsitz and berechnet pair that
    /// IKinder.OnBPWohnsitzChanged receives.
    /// </summary>
    bool? WohnsitzBerechnet { get; set; }
    Sex Geschlecht { get; set; }
    ViewModelItemCollection<NationalityViewItem, Model.Items.NationalityItem, List<Model.Items.NationalityItem>> Staatsangehoerigkeiten { get; }
    string AlleStaatsangehoerigkeiten { get; }
    string Name { get; set; }
    /// <summary>
    /// These flags are separate from their collections; the contract lets a flag be true while its
    /// collection holds entries.
    /// </summary>
    bool? KeineFruehereNamen { get; set; }
    ViewModelItemCollection<FruehererNameViewItem, Model.Items.FruehererNameItem, List<Model.Items.FruehererNameItem>> FruehereNamen { get; }
    string Rufname { get; set; }
    ViewModelItemCollection<VornameViewItem, Model.Items.VornameItem, List<Model.Items.VornameItem>> WeitereVornamen { get; }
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
