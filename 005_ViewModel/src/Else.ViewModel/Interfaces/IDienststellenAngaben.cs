/*
 * Declares settable address, contact and identifier strings plus an MDMADPlace for a Dienststelle,
 * as an IModelContainer.
 */
using Else.Base;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
  /// <summary> 
  /// Provides access to IDienststellenAngaben via IDienststellenAngabenView IoC
  /// </summary>
  public interface IDienststellenAngaben : IModelContainer
  {
    /// <summary>
    /// Takes the value explicitly, so the one method both sets and clears the flag.
    /// </summary>
    void SetIsChanged(bool value);

    string DienststelleLotusNotesBW { get; set; }
    string DienststelleTelefon { get; set; }
    string DienststelleKennzahl { get; set; }
    string DienststelleStrasse { get; set; }
    string DienststelleLeitzahlAlt { get; set; }
    string DienststelleOrt { get; set; }
    string DienststellePLZ { get; set; }
    string DienststelleSiBe { get; set; }

    string DienststellenBezeichnung { get; set; }
    string DienststellenNummerSiBe { get; set; }
    /// <summary>
    /// Settable here, while MADStelle is get-only on IAuftragNachbericht and IAuftragsdaten.
    /// </summary>
    MDMADPlace MADStelle { get; set; }
    string ObjektIdDesStrukturelements { get; set; }
    string DocumentId { get; set; }
  }
}
