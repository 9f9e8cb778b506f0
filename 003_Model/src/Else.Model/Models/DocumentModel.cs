/*
 * Holds one security-declaration or order document as a tree of section models, and provides the
 * document-wide logic those sections call into. One of the Init methods fills the tree, and each
 * child gets this document as its ParentModel. Static helpers walk a child's ParentModel chain up
 * to the document, so nested models can read shared values such as birth dates, foreign residences
 * and the final-check flag, or raise birthday-change and navigator-validation events. PostLoading
 * applies the format upgrades a saved file's version requires, and Transform copies a declaration
 * into a new document of another check kind and then applies the same kind of fix-ups.
 * CreateSiBeDocument and FinalizeDocument turn the sections' deviation counts into the flags
 * stored in VorgangsInformationen.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Persistence;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Else.Model.Models
{
    /// <summary>
    /// Root model of the tree: its public section properties are the entry points that SubModels,
    /// the reflection walks and the static ParentModel-chain helpers start from. It keeps
    /// per-document caches (the two residence gap checkers), a suspend counter with queued
    /// navigator validations, and the two protocol lists that GetSollAbweichung fills.
    /// </summary>
    public class DocumentModel : ModelBase, IDocumentModel
    {
        /// <summary>
        /// Used only by the master-data reconstruction walk to log a warning for each value it
        /// fills in from text.
        /// </summary>
        private static readonly Else.Base.Logging.Logger logger = new Else.Base.Logging.Logger(typeof(DocumentModel));

        /// <summary>
        /// Backing field of DienststellenAngaben, kept so the setter can detach the previous
        /// section before attaching the new one.
        /// </summary>
        IDienststellenAngabenModel _DienststellenAngaben;
        private bool isFinalCheck = false;

        /// <summary>
        /// Created on first read of FailureCounter and then reused for the life of the document.
        /// </summary>
        private Else.Base.Validation.PropertyFailureCount failureCounter;
        /// <summary>
        /// Nesting depth of SuspendValidateNavigatorItem calls; while above zero, navigator
        /// validations are queued rather than raised. Read and written only under Lock.
        /// </summary>
        int suspendValidateNavigatorItemCount = 0;

        /// <summary>
        /// Lazily built gap checkers for the main person (BP) and the partner (MbP). A birthday
        /// change for that person resets the matching field to null, so the next property read
        /// builds a new checker from current data.
        /// </summary>
        WohnsitzLueckenPruefer wohnsitzLueckenPrueferBP = null;
        WohnsitzLueckenPruefer wohnsitzLueckenPrueferMbP = null;

        /// <summary>
        /// The protocol lists are created once here and have private setters; the methods that
        /// refill them call Clear instead of replacing them, so callers holding a list reference
        /// see the new content.
        /// </summary>
        public DocumentModel()
        {
            DurchsichtProtokoll = new List<string>();
            AnfrageProtokoll = new List<string>();
        }

        /// <summary>
        /// Sets up an empty declaration document. Ue1 gets only an Ue1 declaration, the six Ue2/Ue3
        /// kinds share the Ue23 declaration, and any other kind (Undefined included) gets neither,
        /// so Transform later finds nothing to copy into. Order sections (Auftrag, Nachbericht,
        /// Anschreiben, TechnischeDaten, DienststellenAngaben) are not touched here; on a fresh
        /// DocumentModel they stay null.
        /// </summary>
        public void Init(Else.Model.Types.DeclarationPersonKind personKind, Else.Model.Types.DeclarationCheckKind checkKind)
        {
            switch (checkKind)
            {
                case Else.Model.Types.DeclarationCheckKind.Ue1:
                    VorgangsInformationen = new VorgangsinformationenModel(personKind, checkKind) { ParentModel = this };
                    Ue1Sicherheitserklaerung = new Ue1SicherheitserklaerungModel(personKind) { ParentModel = this };
                    Ue23Sicherheitserklaerung = null;
                    break;
                case Else.Model.Types.DeclarationCheckKind.Ue2Sabotage:
                case Else.Model.Types.DeclarationCheckKind.Ue2:
                case Else.Model.Types.DeclarationCheckKind.Ue2Erg:
                case Else.Model.Types.DeclarationCheckKind.Ue3:
                case Else.Model.Types.DeclarationCheckKind.Ue3Erg:
                case Else.Model.Types.DeclarationCheckKind.Ue3IE:
                    VorgangsInformationen = new VorgangsinformationenModel(personKind, checkKind) { ParentModel = this };
                    Ue1Sicherheitserklaerung = null;
                    Ue23Sicherheitserklaerung = new Ue23SicherheitserklaerungModel(personKind, checkKind) { ParentModel = this };
                    break;
                default:
                    VorgangsInformationen = new VorgangsinformationenModel(personKind, checkKind) { ParentModel = this };
                    Ue1Sicherheitserklaerung = null;
                    Ue23Sicherheitserklaerung = null;
                    break;
            }
        }

        /// <summary>
        /// Sets up an order document: both declaration sections are cleared, the order, office and
        /// technical sections are created, and the C5 order-data section exists only when createC5
        /// is true. Whether Auftragsdaten exists later decides how FinalizeDocument and
        /// GetSollAbweichung treat the document.
        /// </summary>
        public void InitAuftrag(Else.Model.Types.DeclarationPersonKind personKind, Else.Model.Types.DeclarationCheckKind checkKind, bool createC5)
        {
            VorgangsInformationen = new VorgangsinformationenModel(personKind, checkKind) { ParentModel = this };
            Ue1Sicherheitserklaerung = null;
            Ue23Sicherheitserklaerung = null;
            AuftragSicherheitserklaerung = new AuftragSicherheitserklaerungModel() { ParentModel = this };
            DienststellenAngaben = new DienststellenAngabenModel() { ParentModel = this };
            TechnischeDaten = new TechnischeDatenModel() { ParentModel = this };
            Auftragsdaten = null;
            if (createC5)
            {
                Auftragsdaten = new AuftragsdatenModel() { ParentModel = this };
            }
            Nachbericht = null;
            AnschreibenC1 = null;
            AnschreibenC4 = null;
        }

        /// <summary>
        /// Sets up a post-report (C11) document. VorgangsInformationen is created with Undefined
        /// person and check kind because no declaration type applies; Nachbericht is the section
        /// that GetSollAbweichung and FinalizeDocument branch on.
        /// </summary>
        public void InitNachbericht()
        {
            VorgangsInformationen = new VorgangsinformationenModel(Else.Model.Types.DeclarationPersonKind.Undefined, Else.Model.Types.DeclarationCheckKind.Undefined) { ParentModel = this };
            Ue1Sicherheitserklaerung = null;
            Ue23Sicherheitserklaerung = null;
            AuftragSicherheitserklaerung = new AuftragSicherheitserklaerungModel() { ParentModel = this };
            DienststellenAngaben = new DienststellenAngabenModel() { ParentModel = this };
            Auftragsdaten = null;
            Nachbericht = new AuftragNachberichtModel() { ParentModel = this };
            AnschreibenC1 = null;
            AnschreibenC4 = null;
            TechnischeDaten = new TechnischeDatenModel() { ParentModel = this };
        }

        /// <summary>
        /// Sets up a C1 cover-letter document. It has no declaration, order-data or post-report
        /// section, so GetSollAbweichung leaves both counters at zero for it.
        /// </summary>
        public void InitAnschreibenC1()
        {
            VorgangsInformationen = new VorgangsinformationenModel(Else.Model.Types.DeclarationPersonKind.Undefined, Else.Model.Types.DeclarationCheckKind.Undefined) { ParentModel = this };
            Ue1Sicherheitserklaerung = null;
            Ue23Sicherheitserklaerung = null;
            AuftragSicherheitserklaerung = null;
            DienststellenAngaben = new DienststellenAngabenModel() { ParentModel = this };
            Auftragsdaten = null;
            Nachbericht = null;
            AnschreibenC1 = new AnschreibenC1Model() { ParentModel = this };
            AnschreibenC4 = null;
            TechnischeDaten = new TechnischeDatenModel() { ParentModel = this };
        }

        /// <summary>
        /// Sets up a C4 cover-letter document; same shape as the C1 variant, with only
        /// AnschreibenC4 as its specific section.
        /// </summary>
        public void InitAnschreibenC4()
        {
            VorgangsInformationen = new VorgangsinformationenModel(Else.Model.Types.DeclarationPersonKind.Undefined, Else.Model.Types.DeclarationCheckKind.Undefined) { ParentModel = this };
            Ue1Sicherheitserklaerung = null;
            Ue23Sicherheitserklaerung = null;
            AuftragSicherheitserklaerung = null;
            DienststellenAngaben = new DienststellenAngabenModel() { ParentModel = this };
            Auftragsdaten = null;
            Nachbericht = null;
            AnschreibenC1 = null;
            AnschreibenC4 = new AnschreibenC4Model() { ParentModel = this };
            TechnischeDaten = new TechnischeDatenModel() { ParentModel = this };
        }


        /// <summary>
        /// Maps an order kind to one of the Init methods above; NewOrderC5 always creates the C5
        /// order data. Any other kind falls into the default branch and leaves the document
        /// unchanged, including whatever sections it already had.
        /// </summary>
        public void InitAuftrag(Else.Model.Types.OrderKind orderKind)
        {
            switch (orderKind)
            {
                case Else.Model.Types.OrderKind.NewOrderC5:
                    InitAuftrag(Else.Model.Types.DeclarationPersonKind.Undefined, Else.Model.Types.DeclarationCheckKind.Undefined, true);
                    break;
                case Else.Model.Types.OrderKind.NewPostReportC11:
                    InitNachbericht();
                    break;
                case Else.Model.Types.OrderKind.NewRequestC1:
                    InitAnschreibenC1();
                    break;
                case Else.Model.Types.OrderKind.NewRequestC4:
                    InitAnschreibenC4();
                    break;
                default:
                    break;
            }
        }

        public IVorgangsinformationenModel VorgangsInformationen { get; private set; }
        public IUe1SicherheitserklaerungModel Ue1Sicherheitserklaerung { get; private set; }
        public IUe23SicherheitserklaerungModel Ue23Sicherheitserklaerung { get; private set; }
        public IAuftragSicherheitserklaerungModel AuftragSicherheitserklaerung { get; private set; }
        /// <summary>
        /// The only section setter here that maintains ParentModel itself: the old section is
        /// detached (ParentModel set to null) and the new one attached to this document. Assigning
        /// the same instance again does nothing.
        /// </summary>
        public IDienststellenAngabenModel DienststellenAngaben
        {
            get { return _DienststellenAngaben; }
            set
            {
                if ((_DienststellenAngaben != value))
                {
                    if (_DienststellenAngaben != null) ((IModel)_DienststellenAngaben).ParentModel = null;
                    _DienststellenAngaben = value;
                    if (_DienststellenAngaben != null) ((IModel)_DienststellenAngaben).ParentModel = this;
                }
            }
        }
        /// <summary>
        /// Unlike DienststellenAngaben, these setters do not touch ParentModel; whoever assigns a
        /// section sets its ParentModel, as the Init methods do in their object initialisers.
        /// </summary>
        public IAuftragsdatenModel Auftragsdaten { get; set; }
        public IAuftragNachberichtModel Nachbericht { get; set; }
        public IAnschreibenC1Model AnschreibenC1 { get; private set; }
        public IAnschreibenC4Model AnschreibenC4 { get; private set; }
        public ITechnischeDatenModel TechnischeDaten { get; private set; }

        public byte[] NettoDaten { get; set; }


        /// <summary>
        /// Filled by GetSollAbweichung with the protocol texts for required manual review
        /// (Durchsicht) and required manual inquiry (Anfrage); CreateSiBeDocument and
        /// FinalizeDocument clear them before each refill.
        /// </summary>
        public List<string> DurchsichtProtokoll { get; private set; }
        public List<string> AnfrageProtokoll { get; private set; }

        /// <summary>
        /// Builds a new order-style document from this declaration for the SiBe side. It keeps
        /// person and check kind, stores whether manual inquiry or review is needed, copies the
        /// declaration content into an AuftragSicherheitserklaerung, and fills TechnischeDaten with
        /// the given barcode, save time and version. The new document has no Ue1 or Ue23 section.
        /// Note that this document's own protocol lists are cleared and refilled as a side effect.
        /// </summary>
        public IDocumentModel CreateSiBeDocument(string barcode, DateTime saveTime, string version)
        {
            DocumentModel document = new DocumentModel();

            var person = Else.Model.Types.DeclarationPersonKind.Undefined;
            var check = Else.Model.Types.DeclarationCheckKind.Undefined;

            if (VorgangsInformationen != null)
            {
                person = VorgangsInformationen.InspectionPerson;
                check = VorgangsInformationen.InspectionType;
            }

            DurchsichtProtokoll.Clear();
            AnfrageProtokoll.Clear();

            // GetSollAbweichung resets both counters and lets the declaration add to them; only
            // whether each ends above zero is used. For example, counts of 0 and 3 give Anfrage =
            // false and Durchsicht = true.
            int erfordertManuelleDurchsicht = 0;
            int erfordertManuelleAnfrage = 0;
            GetSollAbweichung(ref erfordertManuelleDurchsicht, ref erfordertManuelleAnfrage, DurchsichtProtokoll, AnfrageProtokoll);

            document.VorgangsInformationen = new VorgangsinformationenModel(person, check)
            {
                ParentModel = document,
                Anfrage = erfordertManuelleAnfrage > 0 ? new Nullable<bool>(true) : new Nullable<bool>(false),
                Durchsicht = erfordertManuelleDurchsicht > 0 ? new Nullable<bool>(true) : new Nullable<bool>(false)
            };
            // On a fresh document these sections are already null; the assignments make explicit
            // that the result carries no order, post-report or letter data. DienststellenAngaben
            // goes through its setter, which does nothing when the value is unchanged.
            document.DienststellenAngaben = null;
            document.Auftragsdaten = null;
            document.Nachbericht = null;
            document.AnschreibenC1 = null;
            document.AnschreibenC4 = null;
            document.AuftragSicherheitserklaerung = new AuftragSicherheitserklaerungModel() { ParentModel = document };

            // Ue1 wins when both declaration sections are set; the Ue23 copy runs only when there
            // is no Ue1 declaration. With neither, the new AuftragSicherheitserklaerung stays
            // empty.
            if (this.Ue1Sicherheitserklaerung != null)
            {
                Ue1SicherheitserklaerungModel.CopyToAuftragsDaten(this.Ue1Sicherheitserklaerung, document.AuftragSicherheitserklaerung);
            }
            else if (this.Ue23Sicherheitserklaerung != null)
            {
                Ue23SicherheitserklaerungModel.CopyToAuftragsDaten(this.Ue23Sicherheitserklaerung, document.AuftragSicherheitserklaerung);
            }

            // Both application version fields receive the same current build version; barcode,
            // save time and the passed version string come from the caller.
            document.TechnischeDaten = new TechnischeDatenModel()
            {
                ParentModel = document,
                Barcode = barcode,
                SpeicherZeitpunkt = saveTime,
                VersionElse = version,
                bPApplicationVersion = Else.Base.Utils.ApplicationInfoHelper.Instance.BuildVersion,
                bPHeaderApplicationVersion = Else.Base.Utils.ApplicationInfoHelper.Instance.BuildVersion
            };

            // Takes the main person's details from Ue1 or else Ue23. The photo kind is
            // ElectronicalPhoto only when image bytes exist and are non-empty; a missing person,
            // missing photo data or a zero-length array all give Undefined.
            var personalien = this.Ue1Sicherheitserklaerung?.Personalien as IPersonalienbPmbPCommonModel ?? this.Ue23Sicherheitserklaerung?.Personalien as IPersonalienbPmbPCommonModel;
            if (personalien?.LichtbildDaten?.Image != null && personalien.LichtbildDaten.Image.Length > 0)
            {
                document.TechnischeDaten.LichtbildArtBp = Else.Model.Types.PhotoKind.ElectronicalPhoto;
            }
            else
            {
                document.TechnischeDaten.LichtbildArtBp = Else.Model.Types.PhotoKind.Undefined;
            }

            // Same rule for the partner's photo; a document without partner details gets
            // Undefined.
            var plebenspartner = this.Ue1Sicherheitserklaerung?.LebensPartnerPersonalien as IPersonalienbPmbPCommonModel ?? this.Ue23Sicherheitserklaerung?.LebensPartnerPersonalien as IPersonalienbPmbPCommonModel;
            if (plebenspartner?.LichtbildDaten?.Image != null && plebenspartner.LichtbildDaten.Image.Length > 0)
            {
                document.TechnischeDaten.LichtbildArtMbp = Else.Model.Types.PhotoKind.ElectronicalPhoto;
            }
            else
            {
                document.TechnischeDaten.LichtbildArtMbp = Else.Model.Types.PhotoKind.Undefined;
            }

            return document;
        }


        /// <summary>
        /// Writes the final deviation flags and photo kinds before the document is stored. Order
        /// documents (C5 order data or post report) get only DurchsichtSiBe, declarations get
        /// Anfrage and Durchsicht. Without VorgangsInformationen nothing is computed and the
        /// protocol lists keep their previous content.
        /// </summary>
        public void FinalizeDocument()
        {
            if (this.VorgangsInformationen != null)
            {
                int erfordertManuelleDurchsicht = 0;
                int erfordertManuelleAnfrage = 0;
                DurchsichtProtokoll.Clear();
                AnfrageProtokoll.Clear();

                GetSollAbweichung(ref erfordertManuelleDurchsicht, ref erfordertManuelleAnfrage, DurchsichtProtokoll, AnfrageProtokoll);

                // Auftragsdaten and Nachbericht are checked here even though GetSollAbweichung
                // consults the declaration sections first; for documents built by InitAuftrag or
                // InitNachbericht the declaration sections are null, so the counts come from the
                // order sections.
                if (this.Auftragsdaten != null || this.Nachbericht != null)
                {
                    this.VorgangsInformationen.DurchsichtSiBe = erfordertManuelleDurchsicht > 0 ? new Nullable<bool>(true) : new Nullable<bool>(false);
                }
                else
                {
                    this.VorgangsInformationen.Anfrage = erfordertManuelleAnfrage > 0 ? new Nullable<bool>(true) : new Nullable<bool>(false);
                    this.VorgangsInformationen.Durchsicht = erfordertManuelleDurchsicht > 0 ? new Nullable<bool>(true) : new Nullable<bool>(false);
                }
            }

            if (this.TechnischeDaten != null)
            {
                // With C5 order data, the photo kinds entered there overwrite the technical data.
                // For a post report, any value other than ElectronicalPhoto is normalised to
                // Undefined; for example a paper-photo kind, if one is set, becomes Undefined
                // while an electronic photo is kept.
                if (this.Auftragsdaten != null)
                {
                    this.TechnischeDaten.LichtbildArtBp = this.Auftragsdaten.LichtbildArtBp;
                    this.TechnischeDaten.LichtbildArtMbp = this.Auftragsdaten.LichtbildArtMbp;
                }
                else if (this.Nachbericht != null)
                {
                    if (this.TechnischeDaten.LichtbildArtBp != Else.Model.Types.PhotoKind.ElectronicalPhoto) this.TechnischeDaten.LichtbildArtBp = Else.Model.Types.PhotoKind.Undefined;
                    if (this.TechnischeDaten.LichtbildArtMbp != Else.Model.Types.PhotoKind.ElectronicalPhoto) this.TechnischeDaten.LichtbildArtMbp = Else.Model.Types.PhotoKind.Undefined;
                }
            }
        }

        // implements IDocumentModel per interface
        [PropertyValidation(Ignore = true)]
        public Date Heute
        {
            get { return Date.Today; }
        }

        [PropertyValidation(Ignore = true)]
        public Date? Geburtstag
        {
            get
            {
                Date? result = null;

                if (this.Ue1Sicherheitserklaerung != null)
                {
                    if (this.Ue1Sicherheitserklaerung.Personalien != null)
                    {
                        result = this.Ue1Sicherheitserklaerung.Personalien.GeburtsDatum;
                    }
                }
                else if (this.Ue23Sicherheitserklaerung != null)
                {
                    if (this.Ue23Sicherheitserklaerung.Personalien != null)
                    {
                        if (this.Ue23Sicherheitserklaerung.Personalien.GeburtsDatum.HasValue)
                        {
                            result = this.Ue23Sicherheitserklaerung.Personalien.GeburtsDatum.Value;
                        }
                        else if (this.Ue23Sicherheitserklaerung.Personalien.GeburtsdatumOderPersonenKennfiffer != null)
                        {
                            result = this.Ue23Sicherheitserklaerung.Personalien.GeburtsdatumOderPersonenKennfiffer.BirthDay;
                        }
                    }
                }

                return result;
            }
        }

        [PropertyValidation(Ignore = true)]
        public Date? LebenspartnerGeburtstag
        {
            get
            {
                Date? result = null;

                if (this.Ue1Sicherheitserklaerung != null)
                {
                    if (this.Ue1Sicherheitserklaerung.LebensPartnerPersonalien != null)
                    {
                        result = this.Ue1Sicherheitserklaerung.LebensPartnerPersonalien.GeburtsDatum;
                    }
                }
                else if (this.Ue23Sicherheitserklaerung != null)
                {
                    if (this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien != null)
                    {
                        if (this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien.GeburtsDatum.HasValue)
                        {
                            result = this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien.GeburtsDatum.Value;
                        }
                        else if (this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien.GeburtsdatumOderPersonenKennfiffer != null)
                        {
                            result = this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien.GeburtsdatumOderPersonenKennfiffer.BirthDay;
                        }
                    }
                }
                return result;
            }
        }

        [PropertyValidation(Ignore = true)]
        public bool? AuskunftWohnsitzInDDR
        {
            get
            {
                bool? result = null;

                if (this.Ue1Sicherheitserklaerung != null)
                {
                    if (this.Ue1Sicherheitserklaerung.Personalien != null)
                    {
                        result = this.Ue1Sicherheitserklaerung.Personalien.WohnhaftInDDR;
                    }
                }
                else if (this.Ue23Sicherheitserklaerung != null)
                {
                    if (this.Ue23Sicherheitserklaerung.Personalien != null)
                    {
                        result = this.Ue23Sicherheitserklaerung.Personalien.WohnhaftInDDR;
                    }
                }
                return result;
            }
        }

        [PropertyValidation(Ignore = true)]
        public bool? LebenspartnerAuskunftWohnsitzInDDR
        {
            get
            {
                bool? result = null;

                if (this.Ue1Sicherheitserklaerung != null)
                {
                    result = false;
                }
                else if (this.Ue23Sicherheitserklaerung != null)
                {
                    if (this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien != null)
                    {
                        result = this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien.WohnhaftInDDR;
                    }
                }

                return result;
            }
        }

        [PropertyValidation(Ignore = true)]
        public List<WohnsitzAuslandItem> AuslandsWohnsitze
        {
            get
            {
                IWohnsitzAuslandModel wa = null;
                IBeziehungenInStaatenModel bis = null;
                if (this.Ue1Sicherheitserklaerung != null)
                {
                    wa = this.Ue1Sicherheitserklaerung.WohnsitzeAusland;
                    bis = this.Ue1Sicherheitserklaerung.BeziehungenInStaaten;
                }
                else if (this.Ue23Sicherheitserklaerung != null)
                {
                    wa = this.Ue23Sicherheitserklaerung.WohnsitzeAusland;
                    bis = this.Ue23Sicherheitserklaerung.BeziehungenInStaaten;
                }

                List<WohnsitzAuslandItem> result = new List<WohnsitzAuslandItem>();
                if (wa != null && wa.Wohnsitze != null)
                    result.AddRange(wa.Wohnsitze);
                // WohnsitzeBP is dereferenced directly; only its Wohnsitze list is null-checked.
                if (bis != null && bis.WohnsitzeBP.Wohnsitze != null && this.VorgangsInformationen != null)
                    result.AddRange(bis.WohnsitzeBP.Wohnsitze);

                return result;
            }
        }

        [PropertyValidation(Ignore = true)]
        public List<WohnsitzAuslandItem> LebenspartnerAuslandsWohnsitze
        {
            // Partner counterpart of AuslandsWohnsitze. Only Ue23 provides a general partner
            // foreign-residence list. For Ue1 only the BeziehungenInStaaten reference is taken, so
            // the result can hold just the partner's SMBS list (which Transform empties for Ue1
            // documents).
            get
            {
                IWohnsitzAuslandModel wa = null;
                IBeziehungenInStaatenModel bis = null;
                if (this.Ue23Sicherheitserklaerung != null)
                {
                    wa = this.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeAusland;
                    bis = this.Ue23Sicherheitserklaerung.BeziehungenInStaaten;
                }
                if (this.Ue1Sicherheitserklaerung != null)
                {
                    bis = this.Ue1Sicherheitserklaerung.BeziehungenInStaaten;
                }
                List<WohnsitzAuslandItem> result = new List<WohnsitzAuslandItem>();
                if (wa != null && wa.Wohnsitze != null)
                    result.AddRange(wa.Wohnsitze);
                if (bis != null && bis.WohnsitzeMbP.Wohnsitze != null && this.VorgangsInformationen != null)
                    result.AddRange(bis.WohnsitzeMbP.Wohnsitze);

                return result;
            }
        }

        /// <summary>
        /// Delegates C15 data creation to the declaration, Ue1 first; returns null for order and
        /// letter documents that have no declaration.
        /// </summary>
        public IC15Daten CreateC15Daten(bool bP)
        {
            IC15Daten c15 = null;

            if (this.Ue1Sicherheitserklaerung != null)
            {
                c15 = this.Ue1Sicherheitserklaerung.CreateC15Daten(bP);
            }
            else if (this.Ue23Sicherheitserklaerung != null)
            {
                c15 = this.Ue23Sicherheitserklaerung.CreateC15Daten(bP);
            }

            return c15;
        }

        /// <summary>
        /// Resets both counters to zero and then lets exactly one section add its deviations, taken
        /// in the order Ue1, Ue23, Auftragsdaten, Nachbericht; the first non-null one is used. The
        /// protocol lists are passed on unchanged and may be null when only the counts are needed.
        /// A C1 or C4 letter document leaves both counts at zero.
        /// </summary>
        public void GetSollAbweichung(ref int erfordertManuelleDurchsicht, ref int erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null)
        {
            erfordertManuelleDurchsicht = 0;
            erfordertManuelleAnfrage = 0;

            if (this.Ue1Sicherheitserklaerung != null)
            {
                this.Ue1Sicherheitserklaerung.GetSollAbweichung(ref erfordertManuelleDurchsicht, ref erfordertManuelleAnfrage, durchsichtProtokoll, anfrageProtokoll);
            }
            else if (this.Ue23Sicherheitserklaerung != null)
            {
                this.Ue23Sicherheitserklaerung.GetSollAbweichung(ref erfordertManuelleDurchsicht, ref erfordertManuelleAnfrage, durchsichtProtokoll, anfrageProtokoll);
            }
            else if (this.Auftragsdaten != null)
            {
                this.Auftragsdaten.GetSollAbweichung(ref erfordertManuelleDurchsicht, ref erfordertManuelleAnfrage, durchsichtProtokoll, anfrageProtokoll);
            }
            else if (this.Nachbericht != null)
            {
                this.Nachbericht.GetSollAbweichung(ref erfordertManuelleDurchsicht, ref erfordertManuelleAnfrage, durchsichtProtokoll, anfrageProtokoll);
            }
        }


        /// <summary>
        /// Plain flag read by nested models through the static GetIsFinalCheck; the setter only
        /// stores a changed value and raises nothing.
        /// </summary>
        public bool IsFinalCheck
        {
            get { return isFinalCheck; }
            set
            {
                if (isFinalCheck != value)
                {
                    isFinalCheck = value;
                }
            }
        }

        /// <summary>
        /// Returns the declaration's supplementary-details section, Ue1 first. It is returned only
        /// when the declaration also has Personalien, although the value is not read from
        /// Personalien; without Personalien the result is null.
        /// </summary>
        public IErgaenzendeAngabenModel ErgaenzendeAngaben
        {
            get
            {
                IErgaenzendeAngabenModel result = null;

                if (this.Ue1Sicherheitserklaerung != null)
                {
                    if (this.Ue1Sicherheitserklaerung.Personalien != null)
                    {
                        result = this.Ue1Sicherheitserklaerung.ErgaenzendeAngaben;
                    }
                }
                else if (this.Ue23Sicherheitserklaerung != null)
                {
                    if (this.Ue23Sicherheitserklaerung.Personalien != null)
                    {
                        result = this.Ue23Sicherheitserklaerung.ErgaenzendeAngaben;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Raised after a person's birth date changes; the static OnGeburtstagChanged finds the
        /// owning document and calls the protected handler below.
        /// </summary>
        public event EventHandler<GeburtstagChangedEventArgs> GeburtstagChanged;

        /// <summary>
        /// Drops the cached gap checker of the affected person before notifying subscribers, so a
        /// handler that reads WohnsitzLueckenPrueferBP or MbP receives one built from the new birth
        /// date. Changes for parents or other persons reset no cache and are only forwarded.
        /// </summary>
        protected virtual void OnGeburtstagChanged(object sender, GeburtstagChangedEventArgs e)
        {
            if (e.Person == PersonKind.BP)
            {
                this.WohnsitzLueckenPrueferBP = null;
            }
            if (e.Person == PersonKind.MbP)
            {
                this.WohnsitzLueckenPrueferMbP = null;
            }
            if (GeburtstagChanged != null)
            {
                GeburtstagChanged(sender, e);
            }
        }

        /// <summary>
        /// Starts a depth-first walk over this document's tree with a fresh visited set.
        /// </summary>
        public void CheckParentReferences()
        {
            CheckParentReferencesRecursivly(this, null, new HashSet<object>());
        }

        /// <summary>
        /// Visits each model or model item once: the HashSet stops repeats and cycles. It follows
        /// properties whose type is an IModel and generic lists whose single element type is an
        /// IModel or IModelItem. ParentModel is skipped so the walk never climbs back up the tree.
        /// Objects that are neither IModel nor IModelItem are recorded but not searched further.
        /// </summary>
        private void CheckParentReferencesRecursivly(object obj, object parent, HashSet<object> cycleCheck)
        {
            if (obj != null && !cycleCheck.Contains(obj))
            {
                cycleCheck.Add(obj);
                bool isModelObject = false;
                if (obj is Else.Base.Model.IModel)
                {
                    isModelObject = true;
                }
                else if (obj is Else.Base.Model.IModelItem)
                {
                    isModelObject = true;
                }
                if (isModelObject)
                {
                    PropertyInfo[] properties = obj.GetType().GetProperties();
                    foreach (PropertyInfo p in properties)
                    {
                        bool subModel = typeof(Else.Base.Model.IModel).IsAssignableFrom(p.PropertyType);
                        bool listWithModelItem = false;
                        bool listWithModel = false;
                        if (p.PropertyType.IsGenericType && typeof(System.Collections.IList).IsAssignableFrom(p.PropertyType))
                        {
                            var types = p.PropertyType.GetGenericArguments();
                            if (types.Length == 1)
                            {
                                if (typeof(Else.Base.Model.IModelItem).IsAssignableFrom(types[0]))
                                {
                                    listWithModelItem = true;
                                }
                                else if (typeof(Else.Base.Model.IModel).IsAssignableFrom(types[0]))
                                {
                                    listWithModel = true;
                                }
                            }
                        }

                        if (!p.Name.Equals("ParentModel"))
                        {
                            if (subModel)
                            {
                                CheckParentReferencesRecursivly(p.GetValue(obj), obj, cycleCheck);
                            }
                            else if (listWithModelItem || listWithModel)
                            {
                                IList items = (IList)p.GetValue(obj);
                                if (items != null)
                                {
                                    foreach (var it in items)
                                    {
                                        CheckParentReferencesRecursivly(it, obj, cycleCheck);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Number of master-data values reconstructed by the last FixMasterDataTexts run; it is
        /// reset to zero at the start of each run and stays zero when no master data is registered.
        /// </summary>
        public int FixMasterDataCount { get; set; }

        /// <summary>
        /// Fills in master-data state references that are null but whose paired text property still
        /// holds a readable value. The lookup table maps the lower-cased state text, and the
        /// lower-cased citizenship of every non-GDR state, to the state; a later state with the
        /// same key overwrites an earlier one. Without registered master data nothing happens.
        /// </summary>
        public void FixMasterDataTexts()
        {
            this.FixMasterDataCount = 0;
            var masterData = Else.Base.Utils.IoC.Get<IModelMasterData>();
            if (masterData != null)
            {
                Dictionary<string, MDState> allStates = new Dictionary<string, MDState>();
                foreach (var state in masterData.States)
                {
                    if (!string.IsNullOrEmpty(state.Text))
                    {
                        allStates[state.Text.ToLower()] = state;
                    }
                    if (!string.IsNullOrEmpty(state.CitizenShip) && !MDState.IstDDR(state))
                    {
                        allStates[state.CitizenShip.ToLower()] = state;
                    }
                }
                FixMasterDataTextsRecursivly(this, allStates, new HashSet<object>());
            }
        }

        /// <summary>
        /// The two local functions read the current obj: a candidate text property is a non-empty
        /// string whose name ends in Text, and a candidate state property has an MDState type and
        /// is still null. States that are already set are never overwritten.
        /// </summary>
        private void FixMasterDataTextsRecursivly(object obj, Dictionary<string, MDState> allStates, HashSet<object> cycleCheck)
        {
            bool checkMdStateText(PropertyInfo propInfo)
            {
                return propInfo.PropertyType.Equals(typeof(string)) && propInfo.Name.EndsWith("Text", StringComparison.OrdinalIgnoreCase) &&
                                !string.IsNullOrEmpty((string)propInfo.GetValue(obj));
            }
            bool checkMDState(PropertyInfo propInfo)
            {
                return typeof(MDState).IsAssignableFrom(propInfo.PropertyType) &&
                                propInfo.GetValue(obj) == null;
            }

            if (obj != null && !cycleCheck.Contains(obj))
            {
                cycleCheck.Add(obj);
                PropertyInfo[] properties = obj.GetType().GetProperties();
                if (obj is IModel || obj is IModelItem)
                {
                    var textProps = new Dictionary<string, PropertyInfo>();
                    var mdProps = new Dictionary<string, PropertyInfo>();
                    foreach (var p in properties)
                    {
                        if (checkMdStateText(p))
                        {
                            textProps.Add(p.Name, p);
                        }
                        else if (checkMDState(p))
                        {
                            mdProps.Add(p.Name, p);
                        }
                    }
                    // rekonstruktion MD-Werte für MD-Felder, die nicht gestetzt sind
                    foreach (var mdTextProp in textProps)
                    {
                        var textPropName = mdTextProp.Value.Name;
                        var mdPropName = textPropName.Substring(0, textPropName.Length - "Text".Length);
                        PropertyInfo mdProp = null;
                        if (mdProps.TryGetValue(mdPropName, out mdProp))
                        {
                            var textValue = (string)mdTextProp.Value.GetValue(obj);
                            if (!string.IsNullOrEmpty(textValue))
                            {
                                textValue = textValue.Trim().ToLower();
                                MDState state;
                                if (allStates.TryGetValue(textValue, out state))
                                {
                                    mdProp.SetValue(obj, state);
                                    FixMasterDataCount++;
                                    logger.Warn("!!! MD reconstructed from text: type: '{0}', MD propname: '{1}', text propname: '{2}', text: '{3}', state: '{4}', citizenship: {5}'", obj.GetType().Name, mdPropName, textPropName, textValue, state.Text, state.CitizenShip);
                                }
                            }
                        }
                    }
                }
                // Walks into sub-models and model lists by the same type rules as the
                // parent-reference walk, again skipping ParentModel and sharing one visited set,
                // so every model in the tree gets the text-to-state repair once.
                foreach (PropertyInfo p in properties)
                {
                    bool subModel = typeof(Else.Base.Model.IModel).IsAssignableFrom(p.PropertyType);
                    bool listWithModelItem = false;
                    bool listWithModel = false;
                    if (p.PropertyType.IsGenericType && typeof(System.Collections.IList).IsAssignableFrom(p.PropertyType))
                    {
                        var types = p.PropertyType.GetGenericArguments();
                        if (types.Length == 1)
                        {
                            if (typeof(Else.Base.Model.IModelItem).IsAssignableFrom(types[0]))
                            {
                                listWithModelItem = true;
                            }
                            else if (typeof(Else.Base.Model.IModel).IsAssignableFrom(types[0]))
                            {
                                listWithModel = true;
                            }
                        }
                    }

                    if (!p.Name.Equals("ParentModel"))
                    {
                        if (subModel)
                        {
                            FixMasterDataTextsRecursivly(p.GetValue(obj), allStates, cycleCheck);
                        }
                        else if (listWithModelItem || listWithModel)
                        {
                            IList items = (IList)p.GetValue(obj);
                            if (items != null)
                            {
                                foreach (var it in items)
                                {
                                    FixMasterDataTextsRecursivly(it, allStates, cycleCheck);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings a loaded document up to the current format. Master-data repair runs first, then
        /// upgrade steps chosen by the file's version: below 1.2 the four 1.2 transforms, below 1.4
        /// the placeholder numbering, below the persistence layer's current version the remark
        /// flags, SMBS residence moves and trip rewrite. For example a 1.3 file skips the 1.2 steps
        /// but gets the placeholder and, if older than current, the remaining steps. An empty
        /// version runs no upgrades.
        /// </summary>
        public void PostLoading(string originalFileVersion)
        {
            this.FixMasterDataTexts();
            bool versionChange = false;
            if (!string.IsNullOrEmpty(originalFileVersion))
            {
                var ov = new Else.Base.Types.Version(originalFileVersion);
                var v1_2 = new Else.Base.Types.Version(1, 2);
                if (ov < v1_2) // upgrade notwendig für diese Änderungen
                {
                    // These four run in a fixed order: the Keine values are set first, then
                    // marital status, answers and the supplementary-details numbering.
                    this.TransformBestimmbareKeineWerteNach1_2(); // für alle Versionen bis einschl 1.1 --> Änderungen geholt aus TransformBestimmbareKeineWerte vor Version 1.2
                    this.TransformBPFamilienstandNach1_2();       // für alle Versionen bis einschl 1.1 
                    this.TransformEingabenNach1_2();              // für alle Versionen bis einschl 1.1
                    this.TransformErgaenzendeAngabenNummernNach1_2(); // für alle Versionen bis einschl 1.1
                }

                var v1_4 = new Else.Base.Types.Version(1, 4);
                if (ov < v1_4)
                {
                    this.TransformErgaenzendeAngabenNummernPlatzhalter();
                }

                // CurrentDocumentVersion comes from the registered persistence service, so the
                // last upgrade block depends on that service being available through IoC.
                var v = new Else.Base.Types.Version(IoC.Get<IModelPersistence>().CurrentDocumentVersion);
                if (ov < v)
                {
                    TransformBemerkungen();
                    this.AnzahlVerschobenerSMBS2AuslandsWohnsitze = this.TransformSMBS2AuslandsWohnsitze();
                    versionChange = true;
                    this.TransformReisen(true);
                }

            }

            // The SMBS move runs exactly once per load: either inside the version-upgrade block or
            // here, so AnzahlVerschobenerSMBS2AuslandsWohnsitze always reflects this load.
            if (!versionChange)
            {
                this.AnzahlVerschobenerSMBS2AuslandsWohnsitze = this.TransformSMBS2AuslandsWohnsitze();
            }

            FixReisePersonen();

            // For the SiBe role the order data recomputes its SiBe flags after loading; other
            // roles and documents without order data skip this.
            if (Else.Model.SessionData.SessionData.UserRole == UserRole.SiBe)
            {
                if (this.Auftragsdaten != null)
                {
                    this.Auftragsdaten.UpdateSiBeSueFlags(null);
                }
            }

        }



        /// <summary>
        /// For an Ue23 declaration whose partner section is marked Entfaellt, trips with no person
        /// assigned are given to the requester. Trips that already name a person, and documents
        /// without partner details or trips, are left unchanged.
        /// </summary>
        private void FixReisePersonen()
        {
            if (this.Ue23Sicherheitserklaerung != null && this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien != null)
            {
                if (this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false) &&
                    this.Ue23Sicherheitserklaerung.BeziehungenInStaaten != null && this.Ue23Sicherheitserklaerung.BeziehungenInStaaten.Reisen != null)
                {
                    foreach (var reise in this.Ue23Sicherheitserklaerung.BeziehungenInStaaten.Reisen)
                    {
                        if (reise.Person.Equals(TripPerson.Undefined))
                        {
                            reise.Person = TripPerson.Requester;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set by the loading code and copied by Transform to the new document; PostLoading
        /// receives the version separately as a parameter.
        /// </summary>
        public string OriginalFileVersion { get; set; }


        /// <summary>
        /// Builds a document id for the BP or MbP part of BeziehungenInStaaten by adding ".1" or
        /// ".2" to its DocumentId; for example an id of abc gives abc.1 for bP and abc.2 otherwise.
        /// Without a BeziehungenInStaaten section the result is an empty string.
        /// </summary>
        public string GetBeziehungInStaatenDocument(bool bP)
        {
            var beziehung = this.Ue1Sicherheitserklaerung?.BeziehungenInStaaten ?? this.Ue23Sicherheitserklaerung?.BeziehungenInStaaten;
            var bpId = beziehung != null ? beziehung.DocumentId + ".1" : "";
            var mbpId = beziehung != null ? beziehung.DocumentId + ".2" : "";

            return bP ? bpId : mbpId;
        }

        /// <summary>
        /// Number of residences moved by the last TransformSMBS2AuslandsWohnsitze run in
        /// PostLoading or Transform.
        /// </summary>
        public int AnzahlVerschobenerSMBS2AuslandsWohnsitze { get; set; }

        /// <summary>
        /// For a document without an Ue23 declaration, empties the partner's SMBS residence list
        /// after detaching each item. The list object itself is kept. Ue23 documents keep their
        /// partner residences.
        /// </summary>
        private void CorrectSmbsMbpWohnsitze()
        {
            var beziehung = this.Ue1Sicherheitserklaerung?.BeziehungenInStaaten ?? this.Ue23Sicherheitserklaerung?.BeziehungenInStaaten;
            if (this.Ue23Sicherheitserklaerung == null && beziehung != null && beziehung.WohnsitzeMbP != null && beziehung.WohnsitzeMbP.Wohnsitze != null)
            {
                beziehung.WohnsitzeMbP.Wohnsitze.ForEach(x => x.ParentModel = null);
                beziehung.WohnsitzeMbP.Wohnsitze.Clear();
            }
        }

        /// <summary>
        /// For a document without an Ue23 declaration, clears the partner's GDR-residence answer,
        /// ID document fields, job and rank, and all employer fields, including both the employer
        /// state and its text, so later master-data repair cannot restore the state from the text.
        /// </summary>
        private void CorrectMbpDdrWohnsitzeSonstigesUndBeruf()
        {
            var mbp = this.Ue1Sicherheitserklaerung?.LebensPartnerPersonalien ?? this.Ue23Sicherheitserklaerung?.LebensPartnerPersonalien;
            if (this.Ue23Sicherheitserklaerung == null && mbp != null)
            {
                mbp.WohnhaftInDDR = null;
                mbp.AusstellendeBehoerde = null;
                mbp.Ausstellungsdatum = null;
                mbp.AusweisNummerText = null;
                mbp.Beruf = null;
                mbp.MDBeruf = null;
                mbp.Dienstgrad = null;
                mbp.Arbeitgeber = null;
                mbp.ArbeitgeberLand = null;
                mbp.ArbeitgeberLandText = null;
                mbp.ArbeitgeberTelefon = null;
                mbp.ArbeitgeberEmail = null;
            }
        }

        private void CorrectFamilienstand()
        {
            IPersonalienbPmbPCommonModel bp = null;
            IPersonalienLebenspartnerModel mbp = null;
            bool familienstandBP = false;
            bool familienstandLP = false;
            if (this.Ue1Sicherheitserklaerung != null)
            {
                bp = this.Ue1Sicherheitserklaerung.Personalien;
                mbp = this.Ue1Sicherheitserklaerung.LebensPartnerPersonalien;
                familienstandBP = true;
                familienstandLP = true;
            }
            else if (this.Ue23Sicherheitserklaerung != null)
            {
                bp = this.Ue23Sicherheitserklaerung.Personalien;
                mbp = this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien;
                familienstandBP = true;
                familienstandLP = true;
            }
            if (!familienstandBP)
            {
                if (bp != null)
                {
                    bp.FamilienstandGetrennt = null;
                    bp.FamilienstandLedig = null;
                    bp.FamilienstandVerheiratet = null;
                    bp.FamilienstandGeschieden = null;
                    bp.FamilienstandVerwitwet = null;
                    bp.FamilienstandGemeinschaft = null;
                    bp.FamilienstandLebenspartnerschaft = null;
                    bp.FamilienstandLebenspartnerVerstorben = null;
                }
            }
            if (!familienstandLP)
            {
                if (mbp != null)
                {
                    mbp.FamilienstandGetrennt = null;
                    mbp.FamilienstandLedig = null;
                    mbp.FamilienstandVerheiratet = null;
                    mbp.FamilienstandGeschieden = null;
                    mbp.FamilienstandVerwitwet = null;
                    mbp.FamilienstandGemeinschaft = null;
                    mbp.FamilienstandLebenspartnerschaft = null;
                    mbp.FamilienstandLebenspartnerVerstorben = null;
                }
            }
        }

        /// <summary>
        /// Upgrades supplementary-details items from files older than 1.2. The list is first sorted
        /// for report order. For Ue1, items numbered 11 are marked for rework. For Ue23, items
        /// under 5, 5.1 or 5.2 are removed from the main list; those with a remark are renumbered
        /// E6, E6.1 or E6.2 and moved to the MAD list, and those without are dropped. Items 8.1 and
        /// 14 are marked.
        /// </summary>
        private void TransformErgaenzendeAngabenNummernNach1_2()
        {
            var ergaenzendeNummernMap = new Dictionary<string, string>();
            if (this.ErgaenzendeAngaben != null && this.ErgaenzendeAngaben.ErgaenzendeAngaben != null && this.ErgaenzendeAngaben.ErgaenzendeAngaben.Count > 0)
            {
                this.ErgaenzendeAngaben.ErgaenzendeAngaben.Sort(ErgaenzendeAngabenItem.CompareForReport);
                if (this.Ue1Sicherheitserklaerung != null)
                {
                    // Runs from the end so RemoveAt does not shift items that are still to be
                    // visited.
                    for (int i = this.ErgaenzendeAngaben.ErgaenzendeAngaben.Count - 1; i >= 0; i--)
                    {
                        var eaItem = this.ErgaenzendeAngaben.ErgaenzendeAngaben[i];
                        if ("11".Equals(eaItem.Nummer))
                        {
                            eaItem.NachbearbeitungErforderlich = true;
                        }
                    }
                }
                else if (this.Ue23Sicherheitserklaerung != null)
                {
                    var mad5Items = new List<ErgaenzendeAngabenItem>();
                    for (int i = this.ErgaenzendeAngaben.ErgaenzendeAngaben.Count - 1; i >= 0; i--)
                    {
                        var eaItem = this.ErgaenzendeAngaben.ErgaenzendeAngaben[i];
                        // StartsWith matches 5.1 and any longer number that begins with it, while
                        // the plain 5 case needs an exact match; so an item 5.10 would be moved
                        // here as E6.1.
                        if (!string.IsNullOrEmpty(eaItem.Nummer) && eaItem.Nummer.StartsWith("5.1"))
                        {
                            if (!string.IsNullOrEmpty(eaItem.Bemerkung))
                            {
                                mad5Items.Add(eaItem);
                                eaItem.Nummer = "E6.1";
                            }
                            eaItem.ParentModel = null;
                            this.ErgaenzendeAngaben.ErgaenzendeAngaben.RemoveAt(i);
                        }
                        else if (!string.IsNullOrEmpty(eaItem.Nummer) && eaItem.Nummer.StartsWith("5.2"))
                        {
                            if (!string.IsNullOrEmpty(eaItem.Bemerkung))
                            {
                                mad5Items.Add(eaItem);
                                eaItem.Nummer = "E6.2";
                            }
                            eaItem.ParentModel = null;
                            this.ErgaenzendeAngaben.ErgaenzendeAngaben.RemoveAt(i);
                        }
                        else if ("5".Equals(eaItem.Nummer))
                        {
                            if (!string.IsNullOrEmpty(eaItem.Bemerkung))
                            {
                                mad5Items.Add(eaItem);
                                eaItem.Nummer = "E6";
                            }
                            eaItem.ParentModel = null;
                            this.ErgaenzendeAngaben.ErgaenzendeAngaben.RemoveAt(i);
                        }
                        else if ("8.1".Equals(eaItem.Nummer))
                        {
                            eaItem.NachbearbeitungErforderlich = true;
                        }

                        if ("14".Equals(eaItem.Nummer))
                        {
                            eaItem.NachbearbeitungErforderlich = true;
                        }
                    }
                    // Moved items are attached to the MAD supplementary-details list and
                    // reparented there; its Keine flag is set to false only when at least one item
                    // was moved, and a missing item list is created first.
                    if (this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD != null)
                    {
                        if (this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.ErgaenzendeAngaben == null)
                        {
                            this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.ErgaenzendeAngaben = new List<ErgaenzendeAngabenItem>();
                        }
                        foreach (var mad5Item in mad5Items)
                        {
                            this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.ErgaenzendeAngaben.Add(mad5Item);
                            mad5Item.ParentModel = this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben;
                        }
                        if (mad5Items.Count > 0)
                        {
                            this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.Keine = new Nullable<bool>(false);
                        }
                    }
                }

                // Each number is looked up once in the old-to-new map, so mappings do not chain:
                // an Ue1 item 4 becomes 5 and is not mapped on to 6 in the same pass. Numbers
                // mapped to null lose their number. Unlisted numbers stay as they are, and every
                // non-generated item is marked for rework whether or not it was renumbered.
                if (this.Ue1Sicherheitserklaerung != null || this.Ue23Sicherheitserklaerung != null)
                {
                    if (this.Ue1Sicherheitserklaerung != null)
                    {
                        ergaenzendeNummernMap.Add("4", "5");
                        ergaenzendeNummernMap.Add("4.1", "5.1");
                        ergaenzendeNummernMap.Add("4.2", "5.2");
                        ergaenzendeNummernMap.Add("5", "6");
                        ergaenzendeNummernMap.Add("6", "7");
                        ergaenzendeNummernMap.Add("6.1", "7.1");
                        ergaenzendeNummernMap.Add("6.2", "7.2");
                        ergaenzendeNummernMap.Add("6.3", "7.3");
                        ergaenzendeNummernMap.Add("6.4", "7.4");
                        ergaenzendeNummernMap.Add("7", "8");
                        ergaenzendeNummernMap.Add("8", "9.1");
                        ergaenzendeNummernMap.Add("9", "10");
                        ergaenzendeNummernMap.Add("9.1", "10.1");
                        ergaenzendeNummernMap.Add("9.2", "10.2");
                        ergaenzendeNummernMap.Add("10", null);
                        ergaenzendeNummernMap.Add("11", "12");
                    }
                    else if (this.Ue23Sicherheitserklaerung != null)
                    {
                        ergaenzendeNummernMap.Add("8.2", "8.3");
                        ergaenzendeNummernMap.Add("8.3", "8.4");
                        ergaenzendeNummernMap.Add("8.4", "8.5");
                        ergaenzendeNummernMap.Add("10", "10.1");
                        ergaenzendeNummernMap.Add("13", null);
                    }
                }
                foreach (var eaItem in this.ErgaenzendeAngaben.ErgaenzendeAngaben)
                {
                    string newValue;
                    if (!string.IsNullOrEmpty(eaItem.Nummer) && ergaenzendeNummernMap.TryGetValue(eaItem.Nummer, out newValue))
                    {
                        eaItem.Nummer = newValue;
                    }
                    if (!eaItem.Generiert)
                    {
                        eaItem.NachbearbeitungErforderlich = true;
                    }
                }
            }
            // Any MAD free-text additional details become a new non-generated supplementary item
            // carrying that text and marked for rework; the MAD Keine flag is set to false and all
            // non-generated MAD items are marked as well. This step runs even when the main
            // supplementary list is empty.
            if (this.Ue23Sicherheitserklaerung != null && this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD != null && !string.IsNullOrEmpty(this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ZusaetzlicheAngaben))
            {
                if (this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.ErgaenzendeAngaben == null)
                {
                    this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.ErgaenzendeAngaben = new List<ErgaenzendeAngabenItem>();
                }
                var newEA = new ErgaenzendeAngabenItem() { Bemerkung = this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ZusaetzlicheAngaben, Generiert = false, NachbearbeitungErforderlich = true };
                this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.ErgaenzendeAngaben.Add(newEA);
                newEA.ParentModel = this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben;
                this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.Keine = new Nullable<bool>(false);
                foreach (var eaItem in this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.ErgaenzendeAngaben)
                {
                    if (!eaItem.Generiert)
                    {
                        eaItem.NachbearbeitungErforderlich = true;
                    }
                }
            }


        }
        /// <summary>
        /// Replaces the two placeholder numbers with concrete numbers that depend on the
        /// declaration type: 4.1 and 4.2 for Ue1, 5.1 and 5.2 for Ue23. Other items and documents
        /// without a declaration are unchanged.
        /// </summary>
        private void TransformErgaenzendeAngabenNummernPlatzhalter()
        {
            if (this.ErgaenzendeAngaben != null && this.ErgaenzendeAngaben.ErgaenzendeAngaben != null && this.ErgaenzendeAngaben.ErgaenzendeAngaben.Count > 0)
            {
                for (int i = this.ErgaenzendeAngaben.ErgaenzendeAngaben.Count - 1; i >= 0; i--)
                {
                    var eaItem = this.ErgaenzendeAngaben.ErgaenzendeAngaben[i];
                    if ("PlatzhalterNrEigeneInternetSeiten".Equals(eaItem.Nummer)) 
                    {
                        if (this.Ue1Sicherheitserklaerung != null)
                        {
                            eaItem.Nummer = "4.1";
                        }
                        else if (this.Ue23Sicherheitserklaerung != null)
                        {
                            eaItem.Nummer = "5.1";
                        }
                    }
                    else if ("PlatzhalterNrMitgliedschaftSozialeNetze".Equals(eaItem.Nummer))
                    {
                        if (this.Ue1Sicherheitserklaerung != null)
                        {
                            eaItem.Nummer = "4.2";
                        }
                        else if (this.Ue23Sicherheitserklaerung != null)
                        {
                            eaItem.Nummer = "5.2";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks every model and model item of the declaration and sets each remark's rework flag
        /// to true exactly when that remark has text, which also clears flags for empty remarks. A
        /// node is handled by the first matching type only. Non-generated supplementary items are
        /// always set to true, never reset to false.
        /// </summary>
        private void TransformBemerkungen()
        {
            object rootModel = this.Ue1Sicherheitserklaerung ?? this.Ue23Sicherheitserklaerung ?? (object)null;
            if (rootModel != null)
            {
                ModelUtils.Walk(rootModel, (target, pi, key, userData) => { return target is IModel || target is IModelItem; },
                    (target, pi, key, userData) =>
                    {
                        NationalityItem statusItem = target as NationalityItem;
                        if (statusItem != null)
                        {
                            statusItem.BemerkungNachbearbeitungErforderlich = !string.IsNullOrEmpty(statusItem.Bemerkung);
                        }
                        else
                        {
                            var avm = target as IAnhaengigeVerfahrenModel;
                            if (avm != null)
                            {
                                avm.BemerkungenNachbearbeitungErforderlich = !string.IsNullOrEmpty(avm.Bemerkungen);
                                avm.BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich = !string.IsNullOrEmpty(avm.BemerkungenZuAuslandsVerurteilungen);
                            }
                            else
                            {
                                var aum = target as IAuskunftspersonenModel;
                                if (aum != null)
                                {
                                    aum.EntfaelltBemerkungNachbearbeitungErforderlich = !string.IsNullOrEmpty(aum.EntfaelltBemerkung);
                                }
                                else
                                {
                                    var bis = target as IBeziehungenInStaatenModel;
                                    if (bis != null)
                                    {
                                        bis.BemerkungZuAngehoerigenNachbearbeitungErforderlich = !string.IsNullOrEmpty(bis.BemerkungZuAngehoerigen);
                                        bis.BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich = !string.IsNullOrEmpty(bis.BemerkungZuSonstigeBeziehungen);
                                    }
                                    else
                                    {
                                        var fs = target as IFinanzielleSituationModel;
                                        if (fs != null)
                                        {
                                            fs.BemerkungenNachbearbeitungErforderlich = !string.IsNullOrEmpty(fs.Bemerkungen);
                                        }
                                        else
                                        {
                                            var ea = target as ErgaenzendeAngabenItem;
                                            if (ea != null)
                                            {
                                                if (!ea.Generiert)
                                                {
                                                    ea.NachbearbeitungErforderlich = true;
                                                }
                                            }
                                            else
                                            {
                                                var pel = target as IPersonalienElternModel;
                                                if (pel != null)
                                                {
                                                    pel.BemerkungenZuUnbekanntNachbearbeitungErforderlich = !string.IsNullOrEmpty(pel.BemerkungenZuUnbekannt);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        return true;
                    });
            }
        }
        /// <summary>
        /// Sets the 1.2 Keine values from existing data. It collects main person, partner, further
        /// persons and, for Ue23, parents, children and siblings plus all residence sections; null
        /// entries are skipped. Persons with earlier names or earlier citizenships get the matching
        /// Keine flag set to false. The SMBS Keine values and foreign-residence Keine become null,
        /// and every domestic section's KeineDDR becomes false.
        /// </summary>
        private void TransformBestimmbareKeineWerteNach1_2()
        {
            var personalien = new List<IPersonalienCommonModel>();
            var beziehungInStaaten = new List<IBeziehungenInStaatenModel>();
            var wohnsitzDeutschland = new List<IWohnsitzDeutschlandModel>();
            var wohnsitzAusland = new List<IWohnsitzAuslandModel>();

            if (this.Ue1Sicherheitserklaerung != null)
            {
                personalien.Add(this.Ue1Sicherheitserklaerung.Personalien);
                personalien.Add(this.Ue1Sicherheitserklaerung.LebensPartnerPersonalien);
                wohnsitzDeutschland.Add(this.Ue1Sicherheitserklaerung.WohnsitzeDeutschland);
                wohnsitzAusland.Add(this.Ue1Sicherheitserklaerung.WohnsitzeAusland);
                if (this.Ue1Sicherheitserklaerung.WeiterePersonalien != null && this.Ue1Sicherheitserklaerung.WeiterePersonalien.WeiterePersonen != null)
                {
                    foreach (var wp in this.Ue1Sicherheitserklaerung.WeiterePersonalien.WeiterePersonen) { personalien.Add(wp); }
                }
                beziehungInStaaten.Add(this.Ue1Sicherheitserklaerung.BeziehungenInStaaten);
            }
            else if (this.Ue23Sicherheitserklaerung != null)
            {
                personalien.Add(this.Ue23Sicherheitserklaerung.Personalien);
                personalien.Add(this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien);
                wohnsitzDeutschland.Add(this.Ue23Sicherheitserklaerung.WohnsitzeDeutschland);
                wohnsitzAusland.Add(this.Ue23Sicherheitserklaerung.WohnsitzeAusland);
                wohnsitzDeutschland.Add(this.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeDeutschland);
                wohnsitzAusland.Add(this.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeAusland);
                if (this.Ue23Sicherheitserklaerung.WeiterePersonalien != null && this.Ue23Sicherheitserklaerung.WeiterePersonalien.WeiterePersonen != null)
                {
                    foreach (var wp in this.Ue23Sicherheitserklaerung.WeiterePersonalien.WeiterePersonen) { personalien.Add(wp); }
                }
                personalien.Add(this.Ue23Sicherheitserklaerung.AngabenZumVater);
                personalien.Add(this.Ue23Sicherheitserklaerung.AngabenZurMutter);
                if (this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD != null)
                {
                    if (this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AngabenZuKindern != null
                        && this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder != null)
                    {
                        foreach (var kind in this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder) { personalien.Add(kind); }
                    }
                    if (this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AngabenZuGeschwistern != null
                        && this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen != null)
                    {
                        foreach (var wp in this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen) { personalien.Add(wp); }
                    }
                }
                beziehungInStaaten.Add(this.Ue23Sicherheitserklaerung.BeziehungenInStaaten);
            }

            foreach (var per in personalien)
            {
                if (per != null)
                {
                    if (per.FruehereNamen != null && per.FruehereNamen.Count > 0)
                    {
                        per.KeineFruehereNamen = new Nullable<bool>(false);
                    }
                    var perPB = per as IPersonalienbPmbPCommonModel;
                    if (perPB != null && perPB.FruehereStaatsangehoerigkeiten != null && perPB.FruehereStaatsangehoerigkeiten.Count > 0)
                    {
                        perPB.KeineFrueherenStaatsangehoerigkeiten = new Nullable<bool>(false);
                    }
                }
            }
            foreach (var bis in beziehungInStaaten)
            {
                if (bis != null)
                {
                    if (bis.WohnsitzeBP != null)
                    {
                        bis.WohnsitzeBP.Keine = null;
                    }
                    if (bis.WohnsitzeMbP != null)
                    {
                        bis.WohnsitzeMbP.Keine = null;
                    }
                }
            }
            foreach (var wd in wohnsitzDeutschland)
            {
                if (wd != null)
                {
                    wd.KeineDDR = new Nullable<bool>(false);
                }
            }
            foreach (var wa in wohnsitzAusland)
            {
                if (wa != null)
                {
                    wa.Keine = null;
                }
            }
        }

        /// <summary>
        /// Used by Transform so that declared absence answers must be given again in the target
        /// document. A node may match several interfaces and every matching block runs. Keine flags
        /// whose list is empty become null, yes/no questions answered no become null, and
        /// Entfaellt, Unbekannt and similar flags set to true become null or false. For example a
        /// ReisenInStaaten answer of false becomes null, while true is kept.
        /// </summary>
        private void TransformBestimmbareKeineWerte()
        {
            object objectRoot = this.Ue1Sicherheitserklaerung ?? this.Ue23Sicherheitserklaerung ?? (object)null;
            if (objectRoot != null)
            {
                ModelUtils.Walk(objectRoot, (target, pi, key, userData) => { return target is IModel; },
                (target, pi, key, userData) =>
                {
                    {
                        var jPerson = target as IPersonalienCommonModel;
                        if (jPerson != null)
                        {
                            if (jPerson.FruehereNamen == null || jPerson.FruehereNamen.Count == 0)
                            {
                                jPerson.KeineFruehereNamen = null;
                            }
                            if (jPerson.WeitereVornamen == null || jPerson.WeitereVornamen.Count == 0)
                            {
                                jPerson.KeineWeiterenVornamen = null;
                            }
                        }

                        var jPersonPB = target as IPersonalienbPmbPCommonModel;
                        if (jPersonPB != null)
                        {
                            if (jPersonPB.FruehereVornamen == null || jPersonPB.FruehereVornamen.Count == 0)
                            {
                                jPersonPB.KeineFruehereVornamen = null;
                            }
                            if (jPersonPB.FruehereStaatsangehoerigkeiten == null || jPersonPB.FruehereStaatsangehoerigkeiten.Count == 0)
                            {
                                jPersonPB.KeineFrueherenStaatsangehoerigkeiten = null;
                            }
                        }

                        var lp = target as IPersonalienLebenspartnerModel;
                        if (lp != null)
                        {
                            if (lp.Entfaellt.GetValueOrDefault())
                            {
                                lp.Entfaellt = null;
                            }
                        }

                        var eltern = target as IPersonalienElternModel;
                        if (eltern != null)
                        {
                            if (eltern.Unbekannt.GetValueOrDefault())
                            {
                                eltern.Unbekannt = false;
                            }
                        }

                        var kind = target as IKindModel;
                        if (kind != null)
                        {
                            if (kind.Unbekannt.GetValueOrDefault())
                            {
                                kind.Unbekannt = false;
                            }
                        }

                        var wpm = target as IWeiterePersonModel;
                        if (wpm != null)
                        {
                            if (wpm.Unbekannt.GetValueOrDefault())
                            {
                                wpm.Unbekannt = false;
                            }
                        }

                        var wohnDeutschland = target as IWohnsitzDeutschlandModel;
                        if (wohnDeutschland != null)
                        {
                            if (wohnDeutschland.Wohnsitze == null || wohnDeutschland.Wohnsitze.Count == 0)
                            {
                                wohnDeutschland.Keine = null;
                            }
                            if (wohnDeutschland.WohnsitzeDDR == null || wohnDeutschland.WohnsitzeDDR.Count == 0)
                            {
                                wohnDeutschland.KeineDDR = null;
                            }
                        }

                        var wohnAusland = target as IWohnsitzAuslandModel;
                        if (wohnAusland != null)
                        {
                            if (wohnAusland.Wohnsitze == null || wohnAusland.Wohnsitze.Count == 0)
                            {
                                wohnAusland.Keine = null;
                            }
                        }

                        var wp = target as IWeiterePersonalienModel;
                        if (wp != null)
                        {
                            if (wp.WeiterePersonen == null || wp.WeiterePersonen.Count == 0)
                            {
                                wp.Entfaellt = null;
                            }
                        }

                        var mad = target as IMADInternetSozialeNetzeModel;
                        if (mad != null)
                        {
                            if (mad.EigeneInternetSeiten.GetValueOrDefault() == false)
                            {
                                mad.EigeneInternetSeiten = null;
                            }
                            if (mad.MitgliedschaftSozialeNetze.GetValueOrDefault() == false)
                            {
                                mad.MitgliedschaftSozialeNetze = null;
                            }
                        }

                        var finsit = target as IFinanzielleSituationModel;
                        if (finsit != null)
                        {
                            if (finsit.Verpflichtungen.GetValueOrDefault() == false)
                            {
                                finsit.Verpflichtungen = null;
                            }
                            if (finsit.Zwangsvollstreckungen.GetValueOrDefault() == false)
                            {
                                finsit.Zwangsvollstreckungen = null;
                            }
                        }
                        var kn = target as IKontakteNachrichtendiensteModel;
                        if (kn != null)
                        {
                            if (kn.Kontakte.GetValueOrDefault() == false)
                            {
                                kn.Kontakte = null;
                            }
                        }
                        var bis = target as IBeziehungenInStaatenModel;
                        if (bis != null)
                        {
                            if (bis.ReisenInStaaten.GetValueOrDefault() == false)
                            {
                                bis.ReisenInStaaten = null;
                            }
                            if (bis.AngehoerigeInStaaten.GetValueOrDefault() == false)
                            {
                                bis.AngehoerigeInStaaten = null;
                            }
                            if (bis.SonstigeBeziehungenZuStaaten.GetValueOrDefault() == false)
                            {
                                bis.SonstigeBeziehungenZuStaaten = null;
                            }
                        }
                        var bkv = target as IBeziehungenKriminelleVereinigungenModel;
                        if (bkv != null)
                        {
                            if (bkv.Beziehungen.GetValueOrDefault() == false)
                            {
                                bkv.Beziehungen = null;
                            }
                        }
                        var bvo = target as IBeziehungenVerfassungsfeindlicheOrganisationenModel;
                        if (bvo != null)
                        {
                            if (bvo.Beziehungen.GetValueOrDefault() == false)
                            {
                                bvo.Beziehungen = null;
                            }
                        }
                        var avm = target as IAnhaengigeVerfahrenModel;
                        if (avm != null)
                        {
                            if (avm.Verfahren.GetValueOrDefault() == false)
                            {
                                avm.Verfahren = null;
                            }
                            if (avm.AuslandsVerurteilungen.GetValueOrDefault() == false)
                            {
                                avm.AuslandsVerurteilungen = null;
                            }
                        }
                        var vm = target as IAbgeschlosseneVerfahrenModel;
                        if (vm != null)
                        {
                            if (vm.KeineErmittlungsStrafverfahren.GetValueOrDefault())
                            {
                                vm.KeineErmittlungsStrafverfahren = null;
                            }
                            if (vm.KeineDisziplinarmassnahmen.GetValueOrDefault())
                            {
                                vm.KeineDisziplinarmassnahmen = null;
                            }
                        }
                        var sonstiges = target as ISonstigesModel;
                        if (sonstiges != null)
                        {
                            if (sonstiges.SonstigeUmstaende.GetValueOrDefault() == false)
                            {
                                sonstiges.SonstigeUmstaende = null;
                            }
                            if (sonstiges.VorherigeUeberpruefung.GetValueOrDefault() == false)
                            {
                                sonstiges.VorherigeUeberpruefung = null;
                            }
                        }
                        var ea = target as IErgaenzendeAngabenModel;
                        if (ea != null)
                        {
                            if (ea.Keine.GetValueOrDefault())
                            {
                                ea.Keine = null;
                            }
                        }
                        var persGesp = target as IPersoenlichesGespraechModel;
                        if (persGesp != null)
                        {
                            if (persGesp.KeinGespraech.GetValueOrDefault())
                            {
                                persGesp.KeinGespraech = null;
                            }
                        }
                        var kinder = target as IKinderModel;
                        if (kinder != null)
                        {
                            if (kinder.Entfaellt.GetValueOrDefault())
                            {
                                kinder.Entfaellt = null;
                            }
                        }
                        var geschwister = target as IGeschwisterModel;
                        if (geschwister != null)
                        {
                            if (geschwister.Entfaellt.GetValueOrDefault())
                            {
                                geschwister.Entfaellt = null;
                            }
                        }
                        // Clearing an Entfaellt marker on the information-persons section also
                        // empties its remark and resets the remark's rework flag, so no stale
                        // explanation stays behind.
                        var aus = target as IAuskunftspersonenModel;
                        if (aus != null)
                        {
                            if (aus.Entfaellt.GetValueOrDefault())
                            {
                                aus.Entfaellt = null;
                                aus.EntfaelltBemerkung = "";
                                aus.EntfaelltBemerkungNachbearbeitungErforderlich = false;
                            }
                        }

                    }
                    return true;
                });
            }
        }

        /// <summary>
        /// Upgrade for files older than 1.2: every marital-status flag of the main person is set to
        /// false, so a previously stored choice is no longer selected. Partner details are not
        /// touched.
        /// </summary>
        private void TransformBPFamilienstandNach1_2()
        {
            if (this.Ue1Sicherheitserklaerung != null)
            {
                if (this.Ue1Sicherheitserklaerung.Personalien != null)
                {
                    this.Ue1Sicherheitserklaerung.Personalien.FamilienstandLedig = new Nullable<bool>(false);
                    this.Ue1Sicherheitserklaerung.Personalien.FamilienstandVerheiratet = new Nullable<bool>(false);
                    this.Ue1Sicherheitserklaerung.Personalien.FamilienstandGetrennt = new Nullable<bool>(false);
                    this.Ue1Sicherheitserklaerung.Personalien.FamilienstandVerwitwet = new Nullable<bool>(false);
                    this.Ue1Sicherheitserklaerung.Personalien.FamilienstandGemeinschaft = new Nullable<bool>(false);
                    this.Ue1Sicherheitserklaerung.Personalien.FamilienstandGeschieden = new Nullable<bool>(false);
                    this.Ue1Sicherheitserklaerung.Personalien.FamilienstandLebenspartnerschaft = new Nullable<bool>(false);
                    this.Ue1Sicherheitserklaerung.Personalien.FamilienstandLebenspartnerVerstorben = new Nullable<bool>(false);
                }
            }
            else if (this.Ue23Sicherheitserklaerung != null)
            {
                if (this.Ue23Sicherheitserklaerung.Personalien != null)
                {
                    this.Ue23Sicherheitserklaerung.Personalien.FamilienstandLedig = new Nullable<bool>(false);
                    this.Ue23Sicherheitserklaerung.Personalien.FamilienstandVerheiratet = new Nullable<bool>(false);
                    this.Ue23Sicherheitserklaerung.Personalien.FamilienstandGetrennt = new Nullable<bool>(false);
                    this.Ue23Sicherheitserklaerung.Personalien.FamilienstandVerwitwet = new Nullable<bool>(false);
                    this.Ue23Sicherheitserklaerung.Personalien.FamilienstandGemeinschaft = new Nullable<bool>(false);
                    this.Ue23Sicherheitserklaerung.Personalien.FamilienstandGeschieden = new Nullable<bool>(false);
                    this.Ue23Sicherheitserklaerung.Personalien.FamilienstandLebenspartnerschaft = new Nullable<bool>(false);
                    this.Ue23Sicherheitserklaerung.Personalien.FamilienstandLebenspartnerVerstorben = new Nullable<bool>(false);
                }
            }
        }

        /// <summary>
        /// Upgrade for files older than 1.2: a stored no to the previous-check,
        /// pending-proceedings, trips and enforcement questions becomes null, while yes answers
        /// stay. For Ue23 the MAD closed-proceedings section also loses its Keine answer and its
        /// list entries.
        /// </summary>
        private void TransformEingabenNach1_2()
        {
            ISonstigesModel sm = null;
            IAnhaengigeVerfahrenModel avm = null;
            IBeziehungenInStaatenModel bis = null;
            IFinanzielleSituationModel fs = null;
            if (this.Ue1Sicherheitserklaerung != null)
            {
                sm = this.Ue1Sicherheitserklaerung.Sonstiges;
                avm = this.Ue1Sicherheitserklaerung.AnhaengigeVerfahren;
                bis = this.Ue1Sicherheitserklaerung.BeziehungenInStaaten;
                fs = this.Ue1Sicherheitserklaerung.FinanzielleSituation;
            }
            else if (this.Ue23Sicherheitserklaerung != null)
            {
                sm = this.Ue23Sicherheitserklaerung.Sonstiges;
                avm = this.Ue23Sicherheitserklaerung.AnhaengigeVerfahren;
                bis = this.Ue23Sicherheitserklaerung.BeziehungenInStaaten;
                fs = this.Ue23Sicherheitserklaerung.FinanzielleSituation;
                if (this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD?.AbgeschlosseneVerfahren != null)
                {
                    this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.KeineErmittlungsStrafverfahren = null;
                    this.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.ErmittlungsStrafverfahren?.Clear();
                }
            }

            if (sm != null)
            {
                if (sm.VorherigeUeberpruefung.HasValue)
                {
                    if (!sm.VorherigeUeberpruefung.Value)
                    {
                        sm.VorherigeUeberpruefung = null;
                    }
                }
            }
            if (avm != null)
            {
                if (avm.Verfahren.HasValue)
                {
                    if (!avm.Verfahren.Value)
                    {
                        avm.Verfahren = null;
                    }
                }
            }
            if (bis != null)
            {
                if (bis.ReisenInStaaten.HasValue)
                {
                    if (!bis.ReisenInStaaten.Value)
                    {
                        bis.ReisenInStaaten = null;
                    }
                }
            }
            if (fs != null)
            {
                if (fs.Zwangsvollstreckungen.HasValue)
                {
                    if (!fs.Zwangsvollstreckungen.Value)
                    {
                        fs.Zwangsvollstreckungen = null;
                    }
                }
            }
        }

        /// <summary>
        /// Both predicates exclude items without a state, so a residence with a null Staat is never
        /// moved in either direction. The state text is passed along to the master-data match.
        /// </summary>
        private bool IsSMBSWohnsitz(WohnsitzAuslandItem wai)
        {
            return wai != null && wai.Staat != null && StatePredicates.MatchesSMBSState(wai.Staat, wai.StaatText);
        }

        private bool IsNotSMBSWohnsitz(WohnsitzAuslandItem wai)
        {
            return wai != null && wai.Staat != null && !StatePredicates.MatchesSMBSState(wai.Staat, wai.StaatText);
        }

        /// <summary>
        /// Moves every source item matching the predicate into the destination list: detach, remove
        /// from source, add to destination, reparent. A missing destination list is created. If the
        /// destination then holds any item its Keine flag is set to false. A null source,
        /// destination or source list moves nothing and returns 0; otherwise the count of moved
        /// items is returned.
        /// </summary>
        private int MoveAuslandswohnsitze(IWohnsitzAuslandModel srcWS, IWohnsitzAuslandModel destWS, Func<WohnsitzAuslandItem, bool> predicate)
        {
            int count = 0;
            if (srcWS != null && destWS != null && srcWS.Wohnsitze != null)
            {
                // The matches are copied into a separate list first because the loop removes them
                // from srcWS.Wohnsitze.
                var smbsWohnsitze = srcWS.Wohnsitze.Where(ws => predicate(ws)).ToList();
                count = smbsWohnsitze.Count;
                foreach (var wos in smbsWohnsitze)
                {
                    wos.ParentModel = null;
                    srcWS.Wohnsitze.Remove(wos);
                    if (destWS.Wohnsitze == null)
                    {
                        destWS.Wohnsitze = new List<WohnsitzAuslandItem>();
                    }
                    destWS.Wohnsitze.Add(wos);
                    wos.ParentModel = destWS;
                }
                if (destWS.Wohnsitze != null && destWS.Wohnsitze.Count > 0)
                {
                    destWS.Keine = new Nullable<bool>(false);
                }
            }
            return count;
        }

        /// <summary>
        /// Sorts foreign residences between the general lists and the SMBS lists of
        /// BeziehungenInStaaten. Non-SMBS items leave the SMBS lists first, then SMBS items leave
        /// the general lists. For example two non-SMBS items in the BP SMBS list plus one SMBS item
        /// in the general BP list give a count of 3. Ue1 has no partner lists, so both partner
        /// moves return 0.
        /// </summary>
        private int TransformSMBS2AuslandsWohnsitze()
        {
            IWohnsitzAuslandModel wsAntragsteller = null;
            IWohnsitzAuslandModel wsLebenspartner = null;

            IWohnsitzAuslandModel smbsWSBP = null;
            IWohnsitzAuslandModel smbsWSMbP = null;


            if (this.Ue1Sicherheitserklaerung != null)
            {
                wsAntragsteller = this.Ue1Sicherheitserklaerung.WohnsitzeAusland;
                smbsWSBP = this.Ue1Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeBP;
            }
            else if (this.Ue23Sicherheitserklaerung != null)
            {
                wsAntragsteller = this.Ue23Sicherheitserklaerung.WohnsitzeAusland;
                wsLebenspartner = this.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeAusland;
                smbsWSBP = this.Ue23Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeBP;
                smbsWSMbP = this.Ue23Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeMbP;
            }
            var person = DeclarationPersonKind.Undefined;
            if (this.VorgangsInformationen != null)
            {
                person = this.VorgangsInformationen.InspectionPerson;
            }
            // The document's person kind is stored in the registered master data before any
            // residence is matched, so matching during the moves runs with this document's person
            // kind set.
            IoC.Get<IModelMasterData>().CurrentDocumentPersonKind = person;

            int count = 0;

            count += MoveAuslandswohnsitze(smbsWSBP, wsAntragsteller, IsNotSMBSWohnsitz);
            count += MoveAuslandswohnsitze(smbsWSMbP, wsLebenspartner, IsNotSMBSWohnsitz);

            count += MoveAuslandswohnsitze(wsAntragsteller, smbsWSBP, IsSMBSWohnsitz);
            count += MoveAuslandswohnsitze(wsLebenspartner, smbsWSMbP, IsSMBSWohnsitz);

            return count;
        }

        /// <summary>
        /// Reassigns trips when partner trips no longer apply. For Ue1, or for Ue23 after an
        /// upgrade when the partner section is marked Entfaellt, trips for both become requester
        /// trips. Partner-only trips become requester trips after an upgrade but are removed and
        /// detached in Transform. An Ue23 document with partner details outside that case keeps its
        /// trips, and without partner details it is treated like Ue1.
        /// </summary>
        private void TransformReisen(bool versionChange)
        {
            var bis = this.Ue1Sicherheitserklaerung?.BeziehungenInStaaten ?? this.Ue23Sicherheitserklaerung?.BeziehungenInStaaten as IBeziehungenInStaatenModel;
            if (bis != null)
            {
                if (bis.Reisen != null && bis.Reisen.Count > 0)
                {
                    bool updatePersonMitLP = false;
                    if (this.Ue23Sicherheitserklaerung != null && this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien != null)
                    {
                        updatePersonMitLP = !(versionChange && this.Ue23Sicherheitserklaerung.LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false));
                    }
                    if (!updatePersonMitLP)
                    {
                        // Runs from the end so RemoveAt does not skip the trip after a removed
                        // one.
                        for (int i = bis.Reisen.Count - 1; i >= 0; i--)
                        {
                            var reise = bis.Reisen[i];
                            if (reise.Person.Equals(TripPerson.Both))
                            {
                                reise.Person = TripPerson.Requester;
                            }
                            else if (reise.Person.Equals(TripPerson.Partner))
                            {
                                if (versionChange)
                                {
                                    reise.Person = TripPerson.Requester;
                                }
                                else
                                {
                                    bis.Reisen.RemoveAt(i);
                                    reise.ParentModel = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void TransformInternetSozialeNetze(IDocumentModel srcDoc, IDocumentModel dstDoc)
        {
        }

        /// <summary>
        /// Created on first read and kept; the creation is not guarded by Lock.
        /// </summary>
        public Else.Base.Validation.PropertyFailureCount FailureCounter
        {
            get
            {
                if (this.failureCounter == null) this.failureCounter = new Else.Base.Validation.PropertyFailureCount();

                return this.failureCounter;
            }
        }

        public event EventHandler<ValidateNavigatorItemEventArgs> ValidateNavigatorItem;

        /// <summary>
        /// Calls nest: each suspend must be paired with a resume, and queued validations are raised
        /// only when the last resume brings the counter back to zero.
        /// </summary>
        public void SuspendValidateNavigatorItem()
        {
            lock (Lock)
            {
                suspendValidateNavigatorItemCount++;
            }
        }

        /// <summary>
        /// At depth zero every queued pair of navigator id and sender is raised once, then the
        /// queue is cleared. For example two suspends followed by three validations of one id from
        /// one sender queue a single entry; the first resume raises nothing and the second raises
        /// it once. Without a subscriber the queue is dropped. Handlers run while Lock is held.
        /// </summary>
        public void ResumeValidateNavigatorItem()
        {
            lock (Lock)
            {
                suspendValidateNavigatorItemCount--;
                if (suspendValidateNavigatorItemCount <= 0)
                {
                    suspendValidateNavigatorItemCount = 0; // safety
                    if (ValidateNavigatorItem != null)
                    {
                        foreach (var storedEA in validateNavigatorItemEventsDuringSuspend)
                        {
                            foreach (var sender in storedEA.Value)
                            {
                                ValidateNavigatorItem(sender, new ValidateNavigatorItemEventArgs(storedEA.Key));
                            }
                        }
                    }
                    validateNavigatorItemEventsDuringSuspend.Clear();
                }
            }
        }

        /// <summary>
        /// Queue of validations raised while suspended, keyed by navigator id with the distinct
        /// senders for each id, so repeats collapse into one replay per sender.
        /// </summary>
        readonly Dictionary<object, List<object>> validateNavigatorItemEventsDuringSuspend = new Dictionary<object, List<object>>();

        /// <summary>
        /// Returns true when the event was queued instead of raised; a sender already queued for
        /// the same id is not added again.
        /// </summary>
        private bool StoreIfSuspended(object sender, ValidateNavigatorItemEventArgs e)
        {
            lock (Lock)
            {
                if (suspendValidateNavigatorItemCount > 0)
                {
                    if (!validateNavigatorItemEventsDuringSuspend.TryGetValue(e.NavigatorItemId, out List<object> senders))
                    {
                        senders = new List<object>();
                        validateNavigatorItemEventsDuringSuspend.Add(e.NavigatorItemId, senders);
                    }
                    if (!senders.Contains(sender))
                    {
                        senders.Add(sender);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Validations are queued or raised only while a subscriber exists; one raised without a
        /// subscriber is neither delivered nor queued for a later resume.
        /// </summary>
        protected virtual void OnValidateNavigatorItem(object sender, ValidateNavigatorItemEventArgs e)
        {
            if (ValidateNavigatorItem != null)
            {
                if (!StoreIfSuspended(sender, e)) // suspended during validation? -> store for lazy activation
                {
                    ValidateNavigatorItem(sender, e);
                }
            }
        }

        /// <summary>
        /// Yields the existing sections in a fixed order, skipping null ones, so consumers of
        /// SubModels only see the sections the Init method created.
        /// </summary>
        public override IEnumerable<IModel> SubModels
        {
            get
            {
                if (VorgangsInformationen != null) yield return VorgangsInformationen;
                if (Ue1Sicherheitserklaerung != null) yield return Ue1Sicherheitserklaerung;
                if (Ue23Sicherheitserklaerung != null) yield return Ue23Sicherheitserklaerung;
                if (AuftragSicherheitserklaerung != null) yield return AuftragSicherheitserklaerung;
                if (DienststellenAngaben != null) yield return DienststellenAngaben;
                if (Auftragsdaten != null) yield return Auftragsdaten;
                if (Nachbericht != null) yield return Nachbericht;
                if (AnschreibenC1 != null) yield return AnschreibenC1;
                if (AnschreibenC4 != null) yield return AnschreibenC4;
                if (TechnischeDaten != null) yield return TechnischeDaten;
            }
        }

        /// <summary>
        /// Entry point for person models whose birth date changed. The model's type decides the
        /// person kind: partner first, then parents, then further person, and any other model
        /// counts as the main person. The owning document is found through the ParentModel chain;
        /// the cast requires it to be a DocumentModel. A model not attached to a document raises
        /// nothing.
        /// </summary>
        public static void OnGeburtstagChanged(IModel model, Date? value)
        {
            // als erstes die korrekter Personenkz bestimmen
            PersonKind pk = PersonKind.Undefined;
            if (model is IPersonalienLebenspartnerModel)
            {
                pk = PersonKind.MbP;
            }
            else if (model is IPersonalienElternModel)
            {
                pk = PersonKind.Parents;
            }
            else if (model is IWeiterePersonModel)
            {
                pk = PersonKind.Other;
            }
            else // default
            {
                pk = PersonKind.BP;
            }
            ApplyToDocument(model, d => ((DocumentModel)d).OnGeburtstagChanged(model, new GeburtstagChangedEventArgs(pk, (DateTime?)value)));
        }

        /// <summary>
        /// Lets any nested model request validation of a navigator entry; the owning document
        /// raises it, or queues it while suspended, with the model as sender.
        /// </summary>
        public static void ValidateNavigator(IModel model, object navigatorId)
        {
            ApplyToDocument(model, d => ((DocumentModel)d).OnValidateNavigatorItem(model, new ValidateNavigatorItemEventArgs(navigatorId)));
        }

        /// <summary>
        /// These static getters read one document value for a nested model by climbing its
        /// ParentModel chain; the defaults apply only when no document is found, for example null
        /// birth dates for a detached model.
        /// </summary>
        public static Date GetDocumentHeute(IModel model)
        {
            Date defaultHeute = Date.Today;
            var result = GetDocumentProperty(model, d => d.Heute, defaultHeute);
            return result;
        }

        public static Date? GetGeburtstag(IModel model)
        {
            var result = GetDocumentProperty(model, d => d.Geburtstag, (Date?)null);
            return result;
        }

        public static Date? GetLebenspartnerGeburtstag(IModel model)
        {
            var result = GetDocumentProperty(model, d => d.LebenspartnerGeburtstag, (Date?)null);
            return result;
        }

        public static bool? GetAuskunftWohnsitzDDR(IModel model)
        {
            var result = GetDocumentProperty(model, d => d.AuskunftWohnsitzInDDR, (bool?)null);
            return result;
        }

        public static bool? GetLebenspartnerAuskunftWohnsitzDDR(IModel model)
        {
            var result = GetDocumentProperty(model, d => d.LebenspartnerAuskunftWohnsitzInDDR, (bool?)null);
            return result;
        }

        public static List<WohnsitzAuslandItem> GetAuslandsWohnsitze(IModel model)
        {
            return GetDocumentProperty(model, d => d.AuslandsWohnsitze, (List<WohnsitzAuslandItem>)null);
        }

        public static List<WohnsitzAuslandItem> GetLebenspartnerAuslandsWohnsitze(IModel model)
        {
            return GetDocumentProperty(model, d => d.LebenspartnerAuslandsWohnsitze, (List<WohnsitzAuslandItem>)null);
        }



        /// <summary>
        /// Created on first read for the main person (the true argument) with the registered
        /// parameter provider, and reused until a birthday change or the setter resets it. Both
        /// accessors take Lock, so concurrent readers share one instance.
        /// </summary>
        public WohnsitzLueckenPruefer WohnsitzLueckenPrueferBP
        {
            get
            {
                lock (Lock)
                {
                    if (wohnsitzLueckenPrueferBP == null)
                    {
                        wohnsitzLueckenPrueferBP = WohnsitzLueckenPruefer.Create(this, true, IoC.Get<IElseParameterProvider>());
                    }
                    return wohnsitzLueckenPrueferBP;
                }
            }
            set
            {
                lock (Lock)
                {
                    wohnsitzLueckenPrueferBP = value;
                }
            }
        }
        /// <summary>
        /// Partner counterpart, created with the false argument; reset when the partner's birth
        /// date changes.
        /// </summary>
        public WohnsitzLueckenPruefer WohnsitzLueckenPrueferMbP
        {
            get
            {
                lock (Lock)
                {
                    if (wohnsitzLueckenPrueferMbP == null)
                    {
                        wohnsitzLueckenPrueferMbP = WohnsitzLueckenPruefer.Create(this, false, IoC.Get<IElseParameterProvider>());
                    }
                    return wohnsitzLueckenPrueferMbP;
                }
            }
            set
            {
                lock (Lock)
                {
                    wohnsitzLueckenPrueferMbP = value;
                }
            }
        }

        /// <summary>
        /// Climbs from any nested model to the first IDocumentModel and returns its BP or MbP
        /// checker, building it on demand. Returns null when the chain ends without a document.
        /// </summary>
        public static WohnsitzLueckenPruefer GetWohnsitzLueckenPruefer(IModel model, bool bP)
        {
            IDocumentModel doc = null;
            while (model != null && doc == null)
            {
                if (model is IDocumentModel)
                {
                    doc = (IDocumentModel)model;
                }
                else
                {
                    model = model.ParentModel;
                }
            }
            if (doc == null) return null;
            if (!bP)
            {
                return doc.WohnsitzLueckenPrueferMbP;
            }
            else
            {
                return doc.WohnsitzLueckenPrueferBP;
            }
        }

        /// <summary>
        /// Sucht rekursiv im Elternbaum bis das Dokument gefunden ist und ruft die Funktion getter mit dem Dokument auf.
        /// Falls das Dokument gefunden wird, ist dies das Ergebnis, anderfalls der defaultValue
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        /// <param name="getter"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T GetDocumentProperty<T>(IModel model, Func<IDocumentModel, T> getter, T defaultValue = default(T))
        {
            if (getter == null)
            {
                throw new ArgumentNullException("getter");
            }

            var result = defaultValue;
            while (model != null)
            {
                var doc = model as IDocumentModel;
                if (doc != null)
                {
                    result = getter(doc);
                    break;
                }
                model = model.ParentModel;
            }
            return result;
        }
        /// <summary>
        /// Runs the action on the owning document's supplementary-details section. It is skipped
        /// when the document has none, for example order documents or a declaration without
        /// Personalien, and when the model is not inside a document.
        /// </summary>
        public static void ApplyToErgaenzendeAngaben(IModel model, Action<IErgaenzendeAngabenModel> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            while (model != null)
            {
                var doc = model as IDocumentModel;
                if (doc != null)
                {
                    var ea = doc.ErgaenzendeAngaben;
                    if (ea != null)
                    {
                        action(ea);
                    }
                    break;
                }
                model = model.ParentModel;
            }
        }

        /// <summary>
        /// Sucht rekursiv im Elternbaum bis das Dokument gefunden ist und ruft die Aktion action mit dem Dokument auf.
        /// Die Suche endet beim ersten gefundenen Dokument.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="action"></param>
        public static void ApplyToDocument(IModel model, Action<IDocumentModel> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            while (model != null)
            {
                var doc = model as IDocumentModel;
                if (doc != null)
                {
                    action(doc);
                    break;
                }
                model = model.ParentModel;
            }
        }

        /// <summary>
        /// Ziehe die Wohnsitze (inlaendische Hauptwohnungen und Auslandswohnsitze) vom Zeitraum zwischen anfang und heute ab.
        /// Die maximale Lueckenlaenge (in Monaten) wird in maxLueckeInMonaten angegeben.
        /// Luecken, die groesser als maxLueckeInMonaten sind, werden von der Funktion als fehlend bewertet und zurueckgegeben.
        /// Kleinere Luecken werden ignoriert. In luecken werden alle Luecken geliefert.
        /// </summary>
        /// <param name="heute"></param>
        /// <param name="anfang"></param>
        /// <param name="inlandsWohnsitze"></param>
        /// <param name="auslandsWohnsitze"></param>
        /// <param name="maxLueckeInMonaten"></param>
        /// <param name="luecken"></param>
        /// <returns></returns>
        public static YearMonthRanges FehlendeWohnsitzZeiten(Date heute, Date anfang, IList<WohnsitzDeutschlandItem> inlandsWohnsitze,
            IList<WohnsitzAuslandItem> auslandsWohnsitze, int maxLueckeInMonaten, out YearMonthRanges luecken)
        {
            if (inlandsWohnsitze == null)
            {
                throw new ArgumentNullException("inlandsWohnsitze");
            }
            if (auslandsWohnsitze == null)
            {
                throw new ArgumentNullException("auslandsWohnsitze");
            }

            luecken = null;
            YearMonth ymAnfang = new YearMonth(anfang);
            YearMonth ymToday = new YearMonth(heute);
            var ranges = new YearMonthRanges() { new YearMonthRange(ymAnfang, ymToday) };
            var wohnsitze = new YearMonthRanges();
            foreach (var iwi in inlandsWohnsitze)
            {
                if (iwi.Hauptwohnung.GetValueOrDefault(false) == true)
                {
                    if (iwi.VonDatum.HasValue && iwi.BisDatum.HasValue)
                    {
                        if (iwi.VonDatum.Value <= iwi.BisDatum.Value)
                        {
                            wohnsitze.Add(new YearMonthRange(iwi.VonDatum, iwi.BisDatum));
                        }
                    }
                }
            }
            foreach (var awi in auslandsWohnsitze)
            {
                if (awi.VonDatum.HasValue && awi.BisDatum.HasValue)
                {
                    if (awi.VonDatum.Value <= awi.BisDatum.Value)
                    {
                        wohnsitze.Add(new YearMonthRange(awi.VonDatum, awi.BisDatum));
                    }
                }
            }
            // Overlapping or adjacent residences are merged first so the subtraction works on a
            // clean set of ranges.
            wohnsitze.Normalize();
            luecken = ranges.Subtraction(wohnsitze);
            return luecken.RemoveGaps(maxLueckeInMonaten);
        }

        /// <summary>
        /// Liefert IsFinalCheck des Dokuments. Falls das Dokument nicht gefunden wird, wird false geliefert.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool GetIsFinalCheck(IModel model)
        {
            return GetDocumentProperty(model, d => d.IsFinalCheck, false);
        }

        /// <summary>
        /// Liefert DeclarationCheckKind des Dokument. Falls das Dokument nicht gefunden wird oder
        /// bereits die Vorgangsinformationen incl. InspectionType nicht vorhanden sind, wird DeclarationCheckKind.Undefined
        /// geliefert
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static DeclarationCheckKind GetInspectionType(IModel model)
        {
            var vi = GetDocumentProperty(model, d => d.VorgangsInformationen, (IVorgangsinformationenModel)null);
            if (vi == null) return DeclarationCheckKind.Undefined;
            return vi.InspectionType;
        }

        
        /// <summary>
        /// Copies a declaration into a new document of another person or check kind; Undefined for
        /// either keeps the source's value. The target is set up empty with Init, the mapper is
        /// given both documents (it must not be null), and properties are copied from whichever
        /// declaration each side has, so Ue1 can be copied into Ue23 and back. The fix-ups then run
        /// in a fixed order. Without a source or its VorgangsInformationen the result is null.
        /// </summary>
        public static IDocumentModel Transform(IDocumentModel srcDoc, DeclarationPersonKind personKind, DeclarationCheckKind checkKind, IDocumentIdMapper mapper, object userData)
        {
            DocumentModel result = null;
            if (srcDoc != null && srcDoc.VorgangsInformationen != null)
            {
                var newType = checkKind == DeclarationCheckKind.Undefined ? srcDoc.VorgangsInformationen.InspectionType : checkKind;
                var newPer = personKind == DeclarationPersonKind.Undefined ? srcDoc.VorgangsInformationen.InspectionPerson : personKind;

                result = new DocumentModel();
                result.Init(newPer, newType); // erstmal leeres Ziel sicherstellen
                result.OriginalFileVersion = srcDoc.OriginalFileVersion;


                mapper.SetDocuments(srcDoc, result);

                var src = srcDoc.Ue1Sicherheitserklaerung ?? (object)srcDoc.Ue23Sicherheitserklaerung;
                var dst = result.Ue1Sicherheitserklaerung ?? (object)result.Ue23Sicherheitserklaerung;
                // When the target kind creates no declaration section (for example an Undefined
                // check kind on both sides), nothing is copied and the fix-ups below find little
                // to change.
                if (src != null && dst != null)
                {
                    CopyModelPropertiesDumper dumper = null;
                    ModelUtils.CopyModelProperties(src, dst, mapper, userData, dumper);
                }

                // These corrections apply only when the target has no Ue23 declaration; they
                // remove partner data that Ue1 cannot hold before the Keine and remark transforms
                // see it.
                result.CorrectSmbsMbpWohnsitze(); // keine SMBS-Aufenthalte für MbP erfassbar (immer BP)

                result.CorrectMbpDdrWohnsitzeSonstigesUndBeruf(); // keine DDR-Wohnsitze für MbP erfassbar (immer nicht DDR), Sonstiges löschen für MbP

                result.CorrectFamilienstand();

                // Keine values are reset before remark flags are computed, because resetting the
                // information-persons Entfaellt marker also clears its remark.
                result.TransformBestimmbareKeineWerte(); // Transformation von Keine
                result.TransformBemerkungen();

                // Residences are sorted again for the target type, and trips run with
                // versionChange false, so partner-only trips are removed rather than reassigned.
                result.AnzahlVerschobenerSMBS2AuslandsWohnsitze = result.TransformSMBS2AuslandsWohnsitze();
                result.TransformReisen(false);

                TransformInternetSozialeNetze(srcDoc, result);
            }
            return result;
        }
    }
}
