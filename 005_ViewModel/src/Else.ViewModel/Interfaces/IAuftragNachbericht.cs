/*
 * Declares the state an implementing IModelContainer exposes: DeclarationCheckKind values, many
 * nullable bool answers, several of them followed by their own Date? member, free-text strings,
 * and a block of read-only flags. Each member's accessors set the contract. Members with a setter
 * accept writes from any holder of the interface. Get-only members such as UeberpruefungsArt,
 * SicherheitsempfindlicheTaetigkeit and WaffenausbildungsText can only be read through it. Many
 * names recur with the same type on IAuftragsdaten, though the accessors can differ.
 */
using Else.Base.Types;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.Base;

namespace Else.ViewModel.Interfaces
{
    /// <summary> 
    /// Provides access to NachberichtViewModel via NachberichtView IoC
    /// </summary>
    public interface IAuftragNachbericht : IModelContainer
    {
        // Ueberpruefungsart
        DeclarationCheckKind UeberpruefungsArt { get; }
        /// <summary>
        /// Settable, unlike UeberpruefungsArt above, so callers can assign SiBeUeberpruefungsArt
        /// and BisherigeUeberpruefungsArt but never UeberpruefungsArt through this interface.
        /// </summary>
        DeclarationCheckKind SiBeUeberpruefungsArt { get; set; }
        DeclarationCheckKind BisherigeUeberpruefungsArt { get; set; }
        /// <summary>
        /// Each of these flags has three states, so readers must handle null apart from false.
        /// </summary>
        bool? SeTUe1 { get; set; }
        bool? SeTUe2 { get; set; }
        bool? SeTUe2Sabo { get; set; }
        bool? SeTUe3 { get; set; }
        bool? SeTUe3IE { get; set; }
        /// <summary>
        /// Get-only among settable neighbours, so its value can't be assigned through this
        /// contract.
        /// </summary>
        bool? SicherheitsempfindlicheTaetigkeit { get; }
        string TaetigkeitFreitext { get; set; }
        bool? SicherheitserheblicheVeraenderungen { get; set; }
        bool? SicherheitserheblicheErkenntnisse { get; set; }

        // Fragen zur Aktualisierung
        bool? Eheschliessung { get; set; }
        bool? Scheidung { get; set; }
        bool? AenderungDerPersoenlichenDaten { get; set; }
        bool? AktualisierungDerSicherheitserklaerung { get; set; }
        /// <summary>
        /// This Date? is independent of the bool? members around it; the contract lets the date be
        /// null while a flag is true, and the reverse.
        /// </summary>
        Date? DatumDerAktualisierungDerSicherheitserklaerung { get; set; }
        bool? AktualisierungErgabKeineVeraenderungen { get; set; }
        bool? AktualisierungErgabBeigelegteVeraenderungen { get; set; }


        bool? SEinstUe { get; set; }
        bool? BeorderungUe { get; set; }

        // Ausschlussgründe Sbr und SSB
        bool? DirektEinstUe { get; set; }
        bool? FunktionalerSaboSchutz { get; set; }

        // Verschiedenes
        bool? AnlageC15Beigefuegt { get; set; }

        bool? BetroffenePersonHatUeberpruefungZugestimmt { get; set; }
        Date? DatumDerZustimmungDerBetroffenenPerson { get; set; }

        // MBP Zustimmung
        bool? MbPHatZugestimmt { get; set; }
        Date? DatumDerMbPZustimmung { get; set; }

        bool? PartnerHatZugestimmt { get; set; }
        Date? DatumDerPartnerZustimmung { get; set; }
        // Veränderung in Sicherheitserheblichen / Sicherheitsempfindlichen Verhältnissen

        bool? EingeleiteteUeberpruefungEinstellen { get; set; }

        /// <summary>
        /// Two separate nullable flags; the interface does not make them exclusive, so both may be
        /// true at once.
        /// </summary>
        bool? HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt { get; set; }
        bool? HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt { get; set; }
        Date? DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit { get; set; }

        // Waffenausbildungsfragen
        bool? TeilnahmeWaffenausbildung { get; set; }
        Date? WaffenausbildungStart { get; set; }
        Date? WaffenausbildungEnde { get; set; }
        /// <summary>
        /// Read-only string beside the settable training flag and dates.
        /// </summary>
        string WaffenausbildungsText { get; }

        // Kriterien,die zu einem abgebrochenen Sicherheitsüberprüfungsverfahren führen
        bool? SicherheitsakteWirdWeiterAufbewahrt_2817 { get; set; }
        bool? ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817 { get; set; }
        bool? BetroffenePersonHatSpeicherungZugestimmt_2817 { get; set; }
        /// <summary>
        /// The _2818 group repeats two names from the _2817 group but has no counterpart of
        /// ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar.
        /// </summary>
        bool? SicherheitsakteWirdWeiterAufbewahrt_2818 { get; set; }
        bool? BetroffenePersonHatSpeicherungZugestimmt_2818 { get; set; }
        //Weitergabe oder Vernichtung der Sicherheitsprüfakte
        bool? SicherheitsakteIstVernichtetWorden { get; set; }
        Date? DatumDerSicherheitsaktenVernichtung { get; set; }
        bool? SicherheitsakteIstAbgegebenWorden { get; set; }
        Date? DatumDerSicherheitsaktenAbgabe { get; set; }
        string EmpfaengerDerSicherheitsakte { get; set; }
        string EmpfaengerDienststellenNummerSiBe { get; set; }
        string EmpfaengerObjektIdDesStrukturelements { get; set; }

        /// Sonstige Angaben
        bool? SonstigeAngabenVorhanden { get; set; }
        string SonstigeAngaben { get; set; }

        /// <summary>
        /// Everything from here to MADStelle is get-only; DocumentId is the only settable member in
        /// this block.
        /// </summary>
        bool FromSecurityDeclaration { get; }
        bool HatMbP { get; }
        bool HatPartner { get; }
        /// <summary>
        /// Plain bools, so HatSicherMbP and HatSicherKeineMbP can both be false at the same time;
        /// the same holds for the partner pair.
        /// </summary>
        bool HatSicherMbP { get; }
        bool HatSicherPartner { get; }
        bool HatSicherKeineMbP { get; }
        bool HatSicherKeinenPartner { get; }
        Model.Scripting.SiBeSueFlags SiBeSueFlags { get; }

        /// <summary>
        /// Same type as the settable SiBeUeberpruefungsArt, but read-only, and the contract links
        /// the two in no way.
        /// </summary>
        DeclarationCheckKind SiBeSueFlagsUeberpruefungsArt { get; }

        MDMADPlace MADStelle { get; }
        /// <summary>
        /// Settable string also declared on IAuftragsdaten and IAuftragSicherheitserklaerung.
        /// </summary>
        string DocumentId { get; set; }
    }
}
