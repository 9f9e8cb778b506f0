/*
 * Declares the data an implementing model container exposes: photo kinds with validity flags for
 * BP and Mbp, attachment and consent flags with Date? members, three DeclarationCheckKind values,
 * a DeclarationModus, a RepeatedNumber and service entry dates. Most members are settable.
 * Read-only ones include MADStelle, SiBeReportUeberpruefungsArt, FromSecurityDeclaration, the
 * PhotoKindElectronic flags, SiBeDienststelleUeberschrift, the Hat flags and SiBeSueFlags.
 */
using Else.Base;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
    /// <summary> 
    /// Provides access to AuftragsdatenViewModel via AuftragsdatenView IoC
    /// </summary>
    public interface IAuftragsdaten :  IModelContainer
    {

        /// <summary>
        /// PhotoKind values are paired with separate bool validity flags below; the contract allows
        /// a kind to be set while its validity flag stays false.
        /// </summary>
        PhotoKind LichtbildArtBp { get; set; }
        PhotoKind LichtbildArtMbp { get; set; }

        bool LichtbildArtGueltigBp { get; set; }
        bool LichtbildArtGueltigMbp { get; set; }
        
        /// Elektronisch übermittelte Anlagen

        bool? AnlageC15Vorhanden { get; set; }
        bool? AnlageC19Vorhanden { get; set; }
        /// Bearbeitende Stelle
        string PersonalBearbeitendeStelle { get; set; }
        string LotusNotesBW { get; set; }
        MDMADPlace MADStelle { get; }

        /// sonstige Angaben
        bool? VorlaeufigesErgebnisGewuenscht { get; set; }
        bool? BPHatZugestimmt { get; set; }
        Date? DatumDerBpZustimmung { get; set; }
        bool? MbPHatZugestimmt { get; set; }
        Date? DatumDerMbPZustimmung { get; set; }
        bool? PartnerHatZugestimmt { get; set; }
        Date? DatumDerPartnerZustimmung { get; set; }
        /// <summary>
        /// Of these three only SiBeReportUeberpruefungsArt is get-only; UeberpruefungsArt is
        /// settable here but get-only on IAuftragNachbericht.
        /// </summary>
        DeclarationCheckKind UeberpruefungsArt { get; set; }
        DeclarationCheckKind SiBeUeberpruefungsArt { get; set; }
        DeclarationCheckKind SiBeReportUeberpruefungsArt { get; }
        DeclarationModus UeberpruefungsModus { get; set; }
        RepeatedNumber WiederholungsArt { get; set; }
        MDLocalizedText Taetigkeitsbezeichnung { get; set; }
        bool? TaetigkeitC11 { get; set; }


        bool FromSecurityDeclaration{ get; }
        bool PhotoKindElectronicFromSecurityDeclarationBp{ get; }
        bool PhotoKindElectronicFromSecurityDeclarationMbp { get; }

        /// <summary>
        /// Each flag is followed by its own Date? members. BeorderungUe has two, BeorderungAntritt
        /// and BeorderungEnde, and the contract does not require the first to precede the second.
        /// </summary>
        bool? SEinstUe { get; set; }
        Date? EinstellungsterminDienstantritt { get; set; }
        bool? BeorderungUe { get; set; }
        Date? BeorderungAntritt { get; set; }
        Date? BeorderungEnde { get; set; }
        bool? DirektEinstUe { get; set; }
        Date? DirektEinstellungsterminDienstantritt { get; set; }
        bool? FunktionalerSaboSchutz { get; set; }

        /// <summary>
        /// Get-only heading string beside the settable SiBeDienststelle.
        /// </summary>
        string SiBeDienststelleUeberschrift { get; }
        string SiBeDienststelle { get; set; }

        string TaetigkeitFreitext { get; set; }

        bool HatMbP { get; }
        bool IstUe23AusErklaerungOderNeuanlage { get; }
        bool HatPartner { get; }

        bool HatSicherMbP { get; }
        bool HatSicherPartner { get; }
        bool HatSicherKeineMbP { get; }
        bool HatSicherKeinenPartner { get; }

        Model.Scripting.SiBeSueFlags SiBeSueFlags { get; }

        string DocumentId { get; set; }
    }
}
