/*
 * Defines the read-only person data for a C15 form: barcode, names, earlier names and first names,
 * birth data, current address, and DDR residences. Only Rufname can be set.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Types;

namespace Else.Model.Interfaces
{
    public interface IC15Daten : IModel, ICopyProperties
    {
        #region Properties

        string Barcode { get; }

        string Name { get; }
        string Rufname { get; set; }
        List<VornameItem> WeitereVornamen { get; }
        List<FruehererNameItem> FruehereNamen { get; }
        List<FruehererVornameItem> FruehereVornamen { get; }

        Date? GeburtsDatum { get; }
        string GeburtsOrt { get; }

        string DerzeitigeAnschrift { get; }
        List<WohnsitzDDRItem> WohnsitzeDDR { get; }

        /// <summary>
        /// Read-only, so one contract serves C15 data for either person. See
        /// IDocumentModel.CreateC15Daten and its bP argument.
        /// </summary>
        bool IsPersonBp { get; }
        #endregion
    }
}
