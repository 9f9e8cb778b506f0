/*
 * Defines one reference person: name, first names, relationship, address, phone, and birth
 * details.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Base.MasterData;

namespace Else.Model.Interfaces
{
    public interface IAuskunftspersonModel : IModel, ICopyProperties
    {
        #region Properties

        string Name { get; set; }
        string Vornamen { get; set; }
        string Beziehung { get; set; }
        string Anschrift { get; set; }
        string Telefon { get; set; }

        Date? GeburtsDatum { get; set; }
        string Geburtsort { get; set; }
        string Geburtskreis { get; set; }
        MDLocalizedText Geburtsbundesland { get; set; }
        /// <summary>
        /// The birth state is held both as a master-data entry and as a separate settable text, so
        /// the two can be set independently.
        /// </summary>
        MDState Geburtsstaat { get; set; }

        string GeburtsstaatText { get; set; }
        #endregion

        #region Methods
        #endregion
    }
}
