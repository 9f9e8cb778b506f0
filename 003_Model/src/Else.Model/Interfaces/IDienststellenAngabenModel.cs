/*
 * Defines unit details: contact data, address, the SiBe and its unit number, the name, the MAD
 * place, an object ID, and a date. The MAD place can be set here, while the order models expose it
 * read-only.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.MasterData;
using Else.Base.Validation;

namespace Else.Model.Interfaces
{
    public interface IDienststellenAngabenModel : IModel, ICopyProperties
    {   
        #region Properties

        string DienststelleLotusNotesBW { get; set; }
        string DienststelleTelefon { get; set; }
        string DienststelleKennzahl { get; set; }

        string DienststelleStrasse { get; set; }
        string DienststelleLeitzahlAlt { get; set; }
        string DienststelleOrt { get; set; }
        string DienststellePLZ { get; set; }

        string DienststelleSiBe { get; set; }
        string DienststellenNummerSiBe { get; set; }
        string DienststellenBezeichnung { get; set; }
        MDMADPlace MADStelle { get; set; }
        string ObjektIdDesStrukturelements { get; set; }

        #endregion
        /// <summary>
        /// A method, separate from the settable MADStelle property, that returns the MAD place used
        /// for an order.
        /// </summary>
        MDMADPlace GetAuftragsMADStelle();

        Date? Datum { get; set; }
    }
}
