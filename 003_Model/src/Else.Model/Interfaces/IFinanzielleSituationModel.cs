/*
 * Defines the financial section: answers on obligations and enforcement, each with a conversation
 * flag, plus one shared remark and its follow-up flag.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface IFinanzielleSituationModel : IModel, ICopyProperties
    {
        #region Properties

        bool? Verpflichtungen { get; set; }
        bool? Gespraech { get; set; }
        bool? Zwangsvollstreckungen { get; set; }
        bool? ZwangsvollstreckungenGespraech { get; set; }
        string Bemerkungen { get; set; }
        bool BemerkungenNachbearbeitungErforderlich { get; set; }

        #endregion

        #region Methods


        #endregion
    }
}
