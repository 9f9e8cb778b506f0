/*
 * Defines the order data: photo kinds, attachments, consents with their dates, several check kinds
 * and the mode, the repetition kind, the activity, unit data, and SEÜ2/SEÜ3-specific entry and
 * order dates. Its deviation check, its presence flags and its SiBeSueFlags update use the same
 * signatures as IAuftragNachberichtModel, so callers can treat both alike.
 */
using System;
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.Scripting;
using Else.Base.MasterData;

namespace Else.Model.Interfaces
{
    public interface IAuftragsdatenModel : IModel, ICopyProperties
    {
        #region Properties

        PhotoKind LichtbildArtBp { get; set; }
        PhotoKind LichtbildArtMbp { get; set; }

        bool? AnlageC15Vorhanden { get; set; }

        bool? AnlageC19Vorhanden { get; set; }

        string PersonalBearbeitendeStelle { get; set; }
        string LotusNotesBW { get; set; }

        /// <summary>
        /// Get-only here, while IDienststellenAngabenModel lets the place be set.
        /// </summary>
        MDMADPlace MADStelle { get; }

        bool? VorlaeufigesErgebnisGewuenscht { get; set; }

        bool? BPHatZugestimmt { get; set; }
        Date? DatumDerBpZustimmung { get; set; }

        bool? MbPHatZugestimmt { get; set; }
        Date? DatumDerMbPZustimmung { get; set; }

        bool? PartnerHatZugestimmt { get; set; }
        Date? DatumDerPartnerZustimmung { get; set; }

        DeclarationCheckKind UeberpruefungsArt { get; set; }

        DeclarationCheckKind SiBeUeberpruefungsArt { get; set; }

        /// <summary>
        /// Get-only, unlike UeberpruefungsArt and SiBeUeberpruefungsArt, which are settable.
        /// </summary>
        DeclarationCheckKind SiBeReportUeberpruefungsArt { get; }

        DeclarationModus UeberpruefungsModus { get; set; }

        RepeatedNumber WiederholungsArt { get; set; }
        MDLocalizedText Taetigkeitsbezeichnung { get; set; }
        bool? TaetigkeitC11 { get; set; }
        bool FromSecurityDeclaration { get; }

        /// <summary>
        /// These two read-only flags are kept per person, one for the Bp and one for the Mbp.
        /// </summary>
        bool PhotoKindElectronicFromSecurityDeclarationBp { get; }
        bool PhotoKindElectronicFromSecurityDeclarationMbp { get; }

        /// <summary>
        /// Read-only boolean, parallel to ValidateNachbericht on the report model.
        /// </summary>
        bool ValidateAuftragsdaten { get; }
        #endregion

        /// <summary>
        /// Get-only heading, paired with the settable SiBeDienststelle below.
        /// </summary>
        string SiBeDienststelleUeberschrift { get; }
        string SiBeDienststelle { get; set; }
        string TaetigkeitFreitext { get; set; }

        #region SEÜ2/SEÜ3 specific
        bool? SEinstUe { get; set; }
        Date? EinstellungsterminDienstantritt { get; set; }
        bool? BeorderungUe { get; set; }
        Date? BeorderungAntritt { get; set; }
        Date? BeorderungEnde { get; set; }
        bool? DirektEinstUe { get; set; }
        Date? DirektEinstellungsterminDienstantritt { get; set; }
        bool? FunktionalerSaboSchutz { get; set; }

        #endregion
        bool HatMbP { get; }
        bool HatPartner { get; }
        bool HatSicherMbP { get; }
        bool HatSicherPartner { get; }
        bool HatSicherKeineMbP { get; }
        bool HatSicherKeinenPartner { get; }
        /// <summary>
        /// Int32 and String here are the same types as int and string, so this signature matches
        /// the one on the report and document models.
        /// </summary>
        void GetSollAbweichung(ref Int32 erfordertManuelleDurchsicht, ref Int32 erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null);
        SiBeSueFlags SiBeSueFlags { get; }
        void UpdateSiBeSueFlags(Action<String> notifier = null);
    }
}
