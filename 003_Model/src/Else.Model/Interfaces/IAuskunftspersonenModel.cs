/*
 * Defines a group of reference persons with a flag for the partner's set, an "omitted" answer with
 * a remark and a follow-up flag, and exactly two read-only person slots. IstAktiv and
 * EntfaelltBermerkungErforderlich are read-only, so their values come from the implementation.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;

namespace Else.Model.Interfaces
{
    public interface IAuskunftspersonenModel : IModel, ICopyProperties
    {
        #region Properties

        bool IstLebenspartnerAuskunftsperson { get; set; }

        bool IstAktiv { get; }
        bool EntfaelltBermerkungErforderlich { get; }
        bool? Entfaellt { get; set; }
        string EntfaelltBemerkung { get; set; }
        bool EntfaelltBemerkungNachbearbeitungErforderlich { get; set; }

        IAuskunftspersonModel ErsteAuskunftsPerson { get; }
        IAuskunftspersonModel ZweiteAuskunftsPerson { get; }

        #endregion

        #region Methods
        #endregion
    }
}
