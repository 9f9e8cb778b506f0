/*
 * Groups the MAD supplementary sections. Each section is a get-only model; ZusaetzlicheAngaben is
 * the only settable member.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.Models;
using Else.Model.Items;

namespace Else.Model.Interfaces
{
    public interface IMADErgaenzendeAngabenModel: IModel, ICopyProperties
    {
        IKinderModel AngabenZuKindern { get; }
        IGeschwisterModel AngabenZuGeschwistern { get; }
        IAbgeschlosseneVerfahrenModel AbgeschlosseneVerfahren { get; }
        IMADKontakteNachrichtendiensteModel KontakteNachrichtendiensteMAD { get; }
        string ZusaetzlicheAngaben { get; set; }
        /// <summary>
        /// There are two reference-person groups, one for the person themselves and one for the
        /// partner.
        /// </summary>
        IAuskunftspersonenModel EigeneAuskunftsPersonen { get; }
        IAuskunftspersonenModel PartnerAuskunftsPersonen { get; }

        IErgaenzendeAngabenModel ErgaenzendeAngaben { get; }
    }
}
