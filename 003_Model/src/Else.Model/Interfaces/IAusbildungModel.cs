/*
 * Defines the education section: the school-leaving month, a list of education items, a read-only
 * confirmation, and read-only gaps as month ranges. The implementation provides the gaps and the
 * confirmation; callers cannot set them.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Items;
using Else.Base.MasterData;

namespace Else.Model.Interfaces
{
    public interface IAusbildungModel : IModel, ICopyProperties
    {
        #region Properties

        YearMonth? Schulentlassung { get; set; }
        List<AusbildungItem> Ausbildungen { get; set; }

        Confirmation AusbildungslueckenConfirmed { get; }

        Else.Base.Types.YearMonthRanges Luecken { get; }

        #endregion

        #region Methods
        #endregion
    }
}
