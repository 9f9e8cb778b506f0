/*
 * Defines the follow-up report on an order. It holds the check kinds, the SeTUe selections,
 * reported changes, consents with their dates, weapons training, and what became of the security
 * file. Several members are get-only, so their values come from the implementation and cannot be
 * assigned through this contract. A deviation check reports through caller-owned counters and
 * optional protocol lists. A flag set is refreshed only through UpdateSiBeSueFlags.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Scripting;
using Else.Model.Types;
using System;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
    public interface IAuftragNachberichtModel : IModel, ICopyProperties
    {
        #region Properties

        /// <summary>
        /// Get-only, unlike the two settable check kinds below it, so callers can read this value
        /// but never assign it here.
        /// </summary>
        DeclarationCheckKind UeberpruefungsArt { get; }

        DeclarationCheckKind SiBeUeberpruefungsArt { get; set; }
        DeclarationCheckKind BisherigeUeberpruefungsArt { get; set; }

        bool? SeTUe1 { get; set; }
        bool? SeTUe2 { get; set; }
        bool? SeTUe2Sabo { get; set; }
        bool? SeTUe3 { get; set; }
        bool? SeTUe3IE { get; set; }

        /// <summary>
        /// Get-only; it cannot be set directly like the SeTUe flags above.
        /// </summary>
        bool? SicherheitsempfindlicheTaetigkeit { get; }

        string TaetigkeitFreitext { get; set; }

        bool? SicherheitserheblicheVeraenderungen { get; set; }
        bool? SicherheitserheblicheErkenntnisse { get; set; }

        bool? Eheschliessung { get; set; }
        bool? Scheidung { get; set; }
        bool? AenderungDerPersoenlichenDaten { get; set; }

        bool? AktualisierungDerSicherheitserklaerung { get; set; }
        Date? DatumDerAktualisierungDerSicherheitserklaerung { get; set; }

        bool? AktualisierungErgabKeineVeraenderungen { get; set; }
        bool? AktualisierungErgabBeigelegteVeraenderungen { get; set; }

        bool? SEinstUe { get; set; }
        bool? BeorderungUe { get; set; }
        bool? DirektEinstUe { get; set; }
        bool? FunktionalerSaboSchutz { get; set; }


        bool? AnlageC15Beigefuegt { get; set; }

        bool? BetroffenePersonHatUeberpruefungZugestimmt { get; set; }
        Date? DatumDerZustimmungDerBetroffenenPerson { get; set; }

        bool? MbPHatZugestimmt { get; set; }
        Date? DatumDerMbPZustimmung { get; set; }

        bool? PartnerHatZugestimmt { get; set; }
        Date? DatumDerPartnerZustimmung { get; set; }


        bool? EingeleiteteUeberpruefungEinstellen { get; set; }

        bool? HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt { get; set; }
        bool? HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt { get; set; }
        Date? DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit { get; set; }

        bool? TeilnahmeWaffenausbildung { get; set; }
        Date? WaffenausbildungStart { get; set; }
        Date? WaffenausbildungEnde { get; set; }
        /// <summary>
        /// Get-only text that sits beside the settable start and end dates; callers set the dates,
        /// not this string.
        /// </summary>
        string WaffenausbildungsText { get; }

        /// <summary>
        /// The numeric suffixes keep this group apart from the similarly named group below, so each
        /// name must be used exactly as written.
        /// </summary>
        bool? SicherheitsakteWirdWeiterAufbewahrt_2817 { get; set; }
        bool? ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817 { get; set; }
        bool? BetroffenePersonHatSpeicherungZugestimmt_2817 { get; set; }

        bool? SicherheitsakteWirdWeiterAufbewahrt_2818 { get; set; }
        bool? BetroffenePersonHatSpeicherungZugestimmt_2818 { get; set; }

        bool? SicherheitsakteIstVernichtetWorden { get; set; }
        Date? DatumDerSicherheitsaktenVernichtung { get; set; }
        bool? SicherheitsakteIstAbgegebenWorden { get; set; }
        Date? DatumDerSicherheitsaktenAbgabe { get; set; }
        string EmpfaengerDerSicherheitsakte { get; set; }
        string EmpfaengerDienststellenNummerSiBe { get; set; }
        string EmpfaengerObjektIdDesStrukturelements { get; set; }

        bool? SonstigeAngabenVorhanden { get; set; }
        string SonstigeAngaben { get; set; }

        /// <summary>
        /// Read-only boolean; callers query it and cannot set it.
        /// </summary>
        bool ValidateNachbericht { get; }

        #endregion

        /// <summary>
        /// Both counters are passed by ref, so the implementation works on the caller's variables
        /// and their values carry across calls that share them. The two lists default to null, so
        /// callers may leave them out when no protocol text is wanted.
        /// </summary>
        void GetSollAbweichung(ref int erfordertManuelleDurchsicht, ref int erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null);

        bool FromSecurityDeclaration { get; }

        /// <summary>
        /// Read-only; unlike IDienststellenAngabenModel, this contract offers no setter for the
        /// place.
        /// </summary>
        MDMADPlace MADStelle { get; }

        /// <summary>
        /// All six of these are get-only, so their values come from the implementation.
        /// </summary>
        bool HatMbP { get; }
        bool HatPartner { get; }
        bool HatSicherMbP { get; }
        bool HatSicherPartner { get; }
        bool HatSicherKeineMbP { get; }
        bool HatSicherKeinenPartner { get; }

        /// <summary>
        /// Read-only; the only way this contract offers to change it is UpdateSiBeSueFlags.
        /// </summary>
        SiBeSueFlags SiBeSueFlags { get; }
        /// <summary>
        /// The notifier is optional and defaults to null. When given, it receives strings from the
        /// implementation.
        /// </summary>
        void UpdateSiBeSueFlags(Action<string> notifier = null);

        DeclarationCheckKind SiBeSueFlagsUeberpruefungsArt { get; }
    }
}
