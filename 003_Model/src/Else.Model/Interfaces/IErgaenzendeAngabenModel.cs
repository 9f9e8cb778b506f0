/*
 * Defines the supplementary-information section: a "none" answer, a list of entries, and warning
 * and error results for residence gaps per person. Education gaps are stored as month ranges. Two
 * events, one for residence-gap changes and one for education-gap changes, carry plain EventArgs.
 */
using System;
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Items;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Interfaces
{
    public interface IErgaenzendeAngabenModel : IModel, ICopyProperties
    {
        #region Properties

        bool? Keine { get; set; }
        List<ErgaenzendeAngabenItem> ErgaenzendeAngaben { get; set; }
        LueckenPruefErgebnis WohnsitzLueckenWarnungenBP { get; set; }
        LueckenPruefErgebnis WohnsitzLueckenWarnungenMbP { get; set; }
        LueckenPruefErgebnis WohnsitzLueckenFehlerBP { get; set; }
        LueckenPruefErgebnis WohnsitzLueckenFehlerMbP { get; set; }

        event EventHandler<EventArgs> WohnsitzLueckenChanged;

        Else.Base.Types.YearMonthRanges AusbildungsLuecken { get; set; }

        event EventHandler<EventArgs> AusbildungsLueckenChanged;
        /// <summary>
        /// Read-only; callers cannot switch this section to the MAD kind through this contract.
        /// </summary>
        bool IsMADErgaenzendeAngabe { get; }

        #endregion
    }
}
