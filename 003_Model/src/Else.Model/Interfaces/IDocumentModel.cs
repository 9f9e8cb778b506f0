/*
 * Defines the root of a declaration document and the sections it owns. Init methods set it up for
 * a person kind and check kind, for an order, a report or a letter. Read-only section accessors,
 * protocol lists, validation events and post-load hooks follow. The deviation check has the same
 * ref-counter signature as the order and report models. CreateSiBeDocument and CreateC15Daten
 * build derived data from the current document.
 */
using System;
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Items;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Interfaces
{
    public interface IDocumentModel : IModel, ICopyProperties
    {
        #region Properties

        void Init(DeclarationPersonKind personKind, DeclarationCheckKind checkKind);
        /// <summary>
        /// This overload adds a flag that says whether to create the C5 part; a second InitAuftrag
        /// overload takes an OrderKind instead.
        /// </summary>
        void InitAuftrag(DeclarationPersonKind personKind, DeclarationCheckKind checkKind, Boolean createC5);
        void InitNachbericht();
        void InitAnschreibenC1();
        void InitAnschreibenC4();

        void InitAuftrag(OrderKind orderKind);

        IVorgangsinformationenModel VorgangsInformationen { get; }

        IUe1SicherheitserklaerungModel Ue1Sicherheitserklaerung { get; }
        IUe23SicherheitserklaerungModel Ue23Sicherheitserklaerung { get; }
        IAuftragSicherheitserklaerungModel AuftragSicherheitserklaerung { get; }

        /// <summary>
        /// Only DienststellenAngaben, Auftragsdaten and Nachbericht are settable; the other
        /// sections are get-only.
        /// </summary>
        IDienststellenAngabenModel DienststellenAngaben { get; set; }
        IAuftragsdatenModel Auftragsdaten { get; set; }
        IAuftragNachberichtModel Nachbericht { get; set; }
        IAnschreibenC1Model AnschreibenC1 { get; }
        IAnschreibenC4Model AnschreibenC4 { get; }

        ITechnischeDatenModel TechnischeDaten { get; }


        /// <summary>
        /// Raw byte content, settable as a whole.
        /// </summary>
        byte[] NettoDaten { get; set; }

        /// <summary>
        /// Get-only lists owned by the document; a caller can pass them into GetSollAbweichung as
        /// its optional protocol lists.
        /// </summary>
        List<String> DurchsichtProtokoll { get; }
        List<String> AnfrageProtokoll { get; }

        /// <summary>
        /// Takes a barcode, a save time and a version string, and returns a new IDocumentModel
        /// instead of changing this one.
        /// </summary>
        IDocumentModel CreateSiBeDocument(string barcode, DateTime saveTime, string version);
        void FinalizeDocument();

        Date Heute { get; }
        Date? Geburtstag { get; }
        Date? LebenspartnerGeburtstag { get; }
        bool? AuskunftWohnsitzInDDR { get; }
        bool? LebenspartnerAuskunftWohnsitzInDDR { get; }
        List<WohnsitzAuslandItem> AuslandsWohnsitze { get; }
        List<WohnsitzAuslandItem> LebenspartnerAuslandsWohnsitze { get; }
        WohnsitzLueckenPruefer WohnsitzLueckenPrueferBP { get; set; }
        WohnsitzLueckenPruefer WohnsitzLueckenPrueferMbP { get; set; }

        /// <summary>
        /// The flag picks which person's C15 data to build; see IC15Daten.IsPersonBp.
        /// </summary>
        IC15Daten CreateC15Daten(bool bP);

        void GetSollAbweichung(ref Int32 erfordertManuelleDurchsicht, ref Int32 erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null);

        Boolean IsFinalCheck { get; set; }

        IErgaenzendeAngabenModel ErgaenzendeAngaben { get; }

        /// <summary>
        /// Raised with GeburtstagChangedEventArgs; Geburtstag itself is read-only here.
        /// </summary>
        event EventHandler<GeburtstagChangedEventArgs> GeburtstagChanged;

        void CheckParentReferences();

        PropertyFailureCount FailureCounter { get; }
        event EventHandler<ValidateNavigatorItemEventArgs> ValidateNavigatorItem;

        #region MasterData
        /// <summary>
        /// A settable counter next to FixMasterDataTexts.
        /// </summary>
        Int32 FixMasterDataCount { get; set; }
        void FixMasterDataTexts();
        #endregion
        #region PostLoading
        /// <summary>
        /// Takes the original file version as text; OriginalFileVersion below is settable too.
        /// </summary>
        void PostLoading(String originalFileVersion);
        string OriginalFileVersion { get; set; }
        #endregion
        /// <summary>
        /// Returns a string for the Bp or the other person, chosen by the flag.
        /// </summary>
        string GetBeziehungInStaatenDocument(Boolean bP);

        #region Auslandsaufenthalte
        int AnzahlVerschobenerSMBS2AuslandsWohnsitze { get; set; }
        #endregion
        #endregion
    }
}
