/*
 * Converts an in-memory document model to and from XML that follows the AuftragsDaten schema, and
 * does the same for a standalone Dienststelle record. Saving copies the model into the schema
 * classes field by field and then hands them to XmlSerializer. Loading deserializes first and then
 * copies back into a fresh or caller-supplied model. Enum values are translated by explicit switch
 * methods, so a value that no switch knows becomes Undef or Undefined. Loading an order restores
 * identity, presence flags and technical data. Dienststelle data is written inside the order but
 * is read back only through the separate Dienststelle entry points.
 */
namespace Else.Persistence
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using AuftragsDaten.Xsd;
    using AuftragsDaten = global::AuftragsDaten;
    using Base.Types;
    using Model.Interfaces;
    using Model.MasterData;
    using Model.Models;
    using Model.Types;
    using ResourceLib;

    /// <summary>
    /// Stateless static helpers; nothing is shared between calls except the session role flag read
    /// while saving.
    /// </summary>
    public class DocModelAuftragsDatenXmlStream
    {
        /// <summary>
        /// Builds the schema object from the model and serializes it to the caller's writer. The
        /// writer is flushed but not closed, so the caller keeps ownership of it and of the
        /// underlying stream.
        /// </summary>
        public static void SerializeDocModel(IDocumentModel docModel, XmlWriter xw)
        {
            var auftragXsd = new AuftragsDaten.Xsd.AuftragsDaten();
            DocModelToAuftragsDaten(docModel, auftragXsd);

            var ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to this namespace makes it the default namespace, so
            // elements are written without a prefix.
            ns.Add("", "Else.AuftragsDaten");

            var xs = new XmlSerializer(typeof(AuftragsDaten.Xsd.AuftragsDaten));
            xs.Serialize(xw, auftragXsd, ns);
            xw.Flush();
        }

        /// <summary>
        /// A new DocumentModel is created for each call. If the XML is malformed,
        /// XmlSerializer.Deserialize throws and no model is returned. If the stored version is not
        /// accepted, AuftragsDatenToDocModel throws FileLoadException.
        /// </summary>
        public static IDocumentModel DeserializeDocModel(XmlReader xr)
        {
            IDocumentModel docModel = new DocumentModel();

            XmlSerializer xs = new XmlSerializer(typeof(AuftragsDaten.Xsd.AuftragsDaten));
            AuftragsDaten.Xsd.AuftragsDaten auftragXsd = (AuftragsDaten.Xsd.AuftragsDaten)xs.Deserialize(xr);
            AuftragsDatenToDocModel(auftragXsd, docModel);

            return docModel;
        }

        /// <summary>
        /// Writes the complete Dienststelle record (full = true), including address, phone and the
        /// MAD place in the form that DeserializeDienststellenDaten reads back.
        /// </summary>
        public static void SerializeDienststellenDaten(IDienststellenAngabenModel dam, XmlWriter xw)
        {
            tDiensstelle dienststelleXsd = DienststellenAngabenModelToDienststellenDaten(dam, true);

            var ns = new XmlSerializerNamespaces();
            ns.Add("", "Else.Dienststelle");

            var xs = new XmlSerializer(typeof(tDiensstelle));
            xs.Serialize(xw, dienststelleXsd, ns);
            xw.Flush();
        }

        public static void DeserializeDienststellenDaten(XmlReader xr, IDienststellenAngabenModel dam)
        {
            // A null reader or target model returns silently and leaves the model unchanged; no
            // exception is raised.
            if (xr == null || dam == null)
            {
                return;
            }

            XmlSerializer xs = new XmlSerializer(typeof(tDiensstelle));
            tDiensstelle dienstStelleXsd = (tDiensstelle)xs.Deserialize(xr);

            DienststellenDatenToDienststellenAngabenModel(dienstStelleXsd, dam);
        }

        /// <summary>
        /// Fills the schema object in a fixed order: identity, presence flags, Dienststelle,
        /// technical data, order data, versions and finally the Nachbericht. It reads the session
        /// role, so the same model can produce different XML for different users.
        /// </summary>
        private static void DocModelToAuftragsDaten(IDocumentModel docModel, AuftragsDaten.Xsd.AuftragsDaten auftragXsd)
        {
            // These three sub-objects are created unconditionally so the assignments below never
            // hit null; bP, mbP and TechnischeDaten are therefore always present in the output.
            auftragXsd.bP = new tbP();
            auftragXsd.mbP = new tmbP();
            auftragXsd.TechnischeDaten = new tTechnischeDaten();

            // das Mapping von den Enums auf die Strings kann nicht in AuftragsDaten verschoben worden, weil das auftragsdatenmodul hier nicht bekannt ist
            auftragXsd.InspectionType = DeclarationPersonKindToInspectionType(docModel.VorgangsInformationen.InspectionType);
            auftragXsd.InspectionPerson = DeclarationPersonKindToInspectionPerson(docModel.VorgangsInformationen.InspectionPerson);
            auftragXsd.Version = docModel.TechnischeDaten.VersionElse;

            auftragXsd.bP.Name = docModel.AuftragSicherheitserklaerung.NameKomplett;
            auftragXsd.bP.Vorname = docModel.AuftragSicherheitserklaerung.Vorname;
            auftragXsd.bP.GebDatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(docModel.AuftragSicherheitserklaerung.GeburtsDatum);
            auftragXsd.bP.GeburtsdatumPk = docModel.AuftragSicherheitserklaerung.GeburtsDatumPKText;

            // Status is always created. When the model has no status, an empty Status with unset
            // Key and Value is written rather than omitting it.
            auftragXsd.bP.Status = new tStatus();
            if (docModel.AuftragSicherheitserklaerung.Status != null)
            {
                auftragXsd.bP.Status.Key = docModel.AuftragSicherheitserklaerung.Status.Key;
                auftragXsd.bP.Status.Value = docModel.AuftragSicherheitserklaerung.Status.Text;
            }

            if (docModel.AuftragSicherheitserklaerung.PartnerVorhanden.HasValue)
            {
                // XmlSerializer writes the mbP flag only when its matching Specified property is
                // true. This keeps a null model value distinct from false, and the load side
                // restores the null.
                auftragXsd.mbP.PartnerVorhandenSpecified = true;
                auftragXsd.mbP.PartnerVorhanden = docModel.AuftragSicherheitserklaerung.PartnerVorhanden.Value;
            }
            else
            {
                auftragXsd.mbP.PartnerVorhandenSpecified = false;
            }

            if (docModel.AuftragSicherheitserklaerung.MbPVorhanden.HasValue)
            {
                auftragXsd.mbP.mbPVorhandenSpecified = true;
                auftragXsd.mbP.mbPVorhanden = docModel.AuftragSicherheitserklaerung.MbPVorhanden.Value;
            }
            else
            {
                auftragXsd.mbP.mbPVorhandenSpecified = false;
            }

            if (docModel.DienststellenAngaben != null)
            {
                // With full = false only the MAD place text and the three identifier fields are
                // embedded. Address and phone are left out of the order XML.
                auftragXsd.Dienststelle = DienststellenAngabenModelToDienststellenDaten(docModel.DienststellenAngaben, false);
            }

            auftragXsd.TechnischeDaten.Barcode = docModel.TechnischeDaten.Barcode;
            auftragXsd.TechnischeDaten.SpeicherDatumZeit = DocModelCommonXmlStream.TypeDateTimeOrEmptyToDateTime(docModel.TechnischeDaten.SpeicherZeitpunkt); 
            // Only a user with the SiBe role stamps the current local time here; for every other
            // user the value is null.
            auftragXsd.TechnischeDaten.SpeicherDatumZeitSiBe = Model.SessionData.SessionData.HasUserRoleSiBe ? DateTime.Now : (DateTime?)null;
            auftragXsd.TechnischeDaten.VersionBP = docModel.TechnischeDaten.bPApplicationVersion;
            // The SiBe version and the mode are filled only for the SiBe role; other users write
            // empty strings.
            auftragXsd.TechnischeDaten.VersionSiBe = Model.SessionData.SessionData.HasUserRoleSiBe ?
                Else.Base.Utils.ApplicationInfoHelper.Instance.BuildVersion : "";

            auftragXsd.TechnischeDaten.Modus = Model.SessionData.SessionData.HasUserRoleSiBe ? GetModus(docModel.Auftragsdaten) : "";

            // Photo kinds are stored as the id obtained through PZDIdAttribute and turned back
            // into enum values on load by GetEnumByPZDId.
            auftragXsd.TechnischeDaten.LichtbildBeifuegung = PZDIdAttribute.GetPZDId<PhotoKind>(docModel.TechnischeDaten.LichtbildArtBp);
            auftragXsd.TechnischeDaten.LichtbildBeifuegungMbp = PZDIdAttribute.GetPZDId<PhotoKind>(docModel.TechnischeDaten.LichtbildArtMbp);

            if (docModel.VorgangsInformationen != null)
            {
                auftragXsd.TechnischeDaten.Durchsicht = docModel.VorgangsInformationen.Durchsicht;
                auftragXsd.TechnischeDaten.Anfrage = docModel.VorgangsInformationen.Anfrage;
                auftragXsd.TechnischeDaten.DurchsichtSiBe = docModel.VorgangsInformationen.DurchsichtSiBe;
            }

            if (docModel.Auftragsdaten != null)
            {
                auftragXsd.Auftrag = new tAuftrag();

                auftragXsd.Auftrag.ArtWiederholung = docModel.Auftragsdaten.WiederholungsArt.GetHashCode();

                // Only Ue2Sabotage yields "1"; every other kind, including Ue2 and Ue3, yields
                // "0".
                auftragXsd.Auftrag.UeberpruefArt = GetUeberpruefArt(docModel.Auftragsdaten.UeberpruefungsArt);                    

                // A missing activity description is written as null, not as an empty string.
                auftragXsd.Auftrag.TaetigkeitBezeichnung = docModel.Auftragsdaten.Taetigkeitsbezeichnung != null ? docModel.Auftragsdaten.Taetigkeitsbezeichnung.Text : null;

                // The four flags are tested in priority order and only the first one that is true
                // wins. Example: SEinstUe null, BeorderungUe true, DirektEinstUe true gives 2. If
                // none is true, 0 is written.
                var merkmal = 0;
                if (docModel.Auftragsdaten.SEinstUe == true)
                {
                    merkmal = 1;
                }
                else if (docModel.Auftragsdaten.BeorderungUe == true)
                {
                    merkmal = 2;
                }
                else if (docModel.Auftragsdaten.DirektEinstUe == true)
                {
                    merkmal = 3;
                }
                else if (docModel.Auftragsdaten.FunktionalerSaboSchutz == true)
                {
                    merkmal = 4;
                }
                auftragXsd.Auftrag.UEMerkmal = merkmal;
                // Unanswered consent (null) is written as false, so the XML cannot tell "not
                // asked" apart from "refused".
                auftragXsd.Auftrag.bPEinverstaendnis = docModel.Auftragsdaten.BPHatZugestimmt.GetValueOrDefault(false);
                auftragXsd.Auftrag.mbPEinverstaendnis = docModel.Auftragsdaten.MbPHatZugestimmt.GetValueOrDefault(false);
                auftragXsd.Auftrag.PartnerEinverstaendnis = docModel.Auftragsdaten.PartnerHatZugestimmt.GetValueOrDefault(false);
                auftragXsd.Auftrag.VorlErgebnis = docModel.Auftragsdaten.VorlaeufigesErgebnisGewuenscht.GetValueOrDefault(false);
                auftragXsd.Auftrag.PersBearbStelle = docModel.Auftragsdaten.PersonalBearbeitendeStelle;
            }

            // The format version written here is the one AuftragsDatenToDocModel accepts on load.
            // It replaces the value assigned from TechnischeDaten.VersionElse earlier in this
            // method.
            auftragXsd.Version = Persistence.AuftragDocumentVersionVersion;
            auftragXsd.ApplicationVersion = Base.Utils.ApplicationInfoHelper.Instance.BuildVersion;

            auftragXsd.bPApplicationVersion = docModel.TechnischeDaten.bPHeaderApplicationVersion;

            // Runs last; it either fills the Nachbericht or sets it to null.
            DocModelToNachberichtDaten(docModel, auftragXsd);
        }

        /// <summary>
        /// Rejects unknown versions before touching the model, then initializes the order from the
        /// person and inspection kinds. After that it copies back only the parts that are present
        /// in the file.
        /// </summary>
        private static void AuftragsDatenToDocModel(AuftragsDaten.Xsd.AuftragsDaten auftragXsd, IDocumentModel docModel)
        {
            // Two values are accepted: the literal "VERSION" and the current format version. Any
            // other value, including null, throws FileLoadException.
            if (auftragXsd.Version != "VERSION" && auftragXsd.Version != Persistence.AuftragDocumentVersionVersion)
            {
                throw new System.IO.FileLoadException();
            }

            docModel.InitAuftrag(InspectionPersonToDeclarationPersonKind(auftragXsd.InspectionPerson),
                                 InspectionTypeToDeclarationPersonKind(auftragXsd.InspectionType), 
                                 false);

            // The model records the file's version string, so a file loaded with "VERSION" keeps
            // that value.
            docModel.TechnischeDaten.VersionElse = auftragXsd.Version;

            if (docModel.VorgangsInformationen != null)
            {
                docModel.VorgangsInformationen.Durchsicht = auftragXsd.TechnischeDaten.Durchsicht;
                docModel.VorgangsInformationen.Anfrage = auftragXsd.TechnischeDaten.Anfrage;
                docModel.VorgangsInformationen.DurchsichtSiBe = auftragXsd.TechnischeDaten.DurchsichtSiBe;
            }

            // Each block is copied only when the element was present in the file. A missing bP
            // leaves the fields set by InitAuftrag untouched.
            if (auftragXsd.bP != null)
            {
                docModel.AuftragSicherheitserklaerung.Name = auftragXsd.bP.Name;
                docModel.AuftragSicherheitserklaerung.Vorname = auftragXsd.bP.Vorname;
                docModel.AuftragSicherheitserklaerung.GeburtsDatum =
                    DocModelCommonXmlStream.StringToTypeDateOrEmpty(auftragXsd.bP.GebDatum);
                docModel.AuftragSicherheitserklaerung.GeburtsDatumPKText = auftragXsd.bP.GeburtsdatumPk;
            }

            if (auftragXsd.mbP != null)
            {
                // A Specified value of false restores null, which mirrors the save side.
                docModel.AuftragSicherheitserklaerung.PartnerVorhanden = auftragXsd.mbP.PartnerVorhandenSpecified ? auftragXsd.mbP.PartnerVorhanden : (bool?)null;
                docModel.AuftragSicherheitserklaerung.MbPVorhanden = auftragXsd.mbP.mbPVorhandenSpecified ? auftragXsd.mbP.mbPVorhanden : (bool?)null;
            }

            if (auftragXsd.TechnischeDaten != null)
            {
                // The barcode is copied both into VorgangsInformationen and into TechnischeDaten.
                docModel.VorgangsInformationen.Barcode = auftragXsd.TechnischeDaten.Barcode;

                docModel.TechnischeDaten.Barcode = auftragXsd.TechnischeDaten.Barcode;
                docModel.TechnischeDaten.SpeicherZeitpunkt = auftragXsd.TechnischeDaten.SpeicherDatumZeit;
                docModel.TechnischeDaten.bPApplicationVersion = auftragXsd.TechnischeDaten.VersionBP;
                // This value comes from the top-level schema object, but it is restored only when
                // the TechnischeDaten element exists.
                docModel.TechnischeDaten.bPHeaderApplicationVersion = auftragXsd.bPApplicationVersion;

                docModel.TechnischeDaten.LichtbildArtBp =
                    PZDIdAttribute.GetEnumByPZDId<PhotoKind>(auftragXsd.TechnischeDaten.LichtbildBeifuegung);
                // On load, NoPhoto is shown as Undefined. A file that stored NoPhoto therefore
                // comes back as Undefined, and saving again writes the id of Undefined.
                if (docModel.TechnischeDaten.LichtbildArtBp == PhotoKind.NoPhoto)
                {
                    docModel.TechnischeDaten.LichtbildArtBp = PhotoKind.Undefined;
                }

                docModel.TechnischeDaten.LichtbildArtMbp =
                    PZDIdAttribute.GetEnumByPZDId<PhotoKind>(auftragXsd.TechnischeDaten.LichtbildBeifuegungMbp);
                if (docModel.TechnischeDaten.LichtbildArtMbp == PhotoKind.NoPhoto)
                {
                    docModel.TechnischeDaten.LichtbildArtMbp = PhotoKind.Undefined;
                }
            }
        }

        /// <summary>
        /// Writes the follow-up report only when the model has one. Null consent flags become false
        /// here as well.
        /// </summary>
        private static void DocModelToNachberichtDaten(IDocumentModel docModel, AuftragsDaten.Xsd.AuftragsDaten auftragXsd)
        {
            if (docModel.Nachbericht != null)
            {
                auftragXsd.Nachbericht = new tNachbericht();

                auftragXsd.Nachbericht.SicherheitserheblicheVeraenderungen =
                    docModel.Nachbericht.SicherheitserheblicheVeraenderungen.GetValueOrDefault(false);
                auftragXsd.Nachbericht.AktualisierungErgabKeineVeraenderungen =
                    docModel.Nachbericht.AktualisierungErgabKeineVeraenderungen.GetValueOrDefault(false);
                auftragXsd.Nachbericht.AktualisierungErgabBeigelegteVeraenderungen =
                    docModel.Nachbericht.AktualisierungErgabBeigelegteVeraenderungen.GetValueOrDefault(false);
                auftragXsd.Nachbericht.bPEinverstaendnis =
                    docModel.Nachbericht.BetroffenePersonHatUeberpruefungZugestimmt.GetValueOrDefault(false);
                auftragXsd.Nachbericht.mbPEinverstaendnis =
                    docModel.Nachbericht.MbPHatZugestimmt.GetValueOrDefault(false);
                auftragXsd.Nachbericht.PartnerEinverstaendnis =
                    docModel.Nachbericht.PartnerHatZugestimmt.GetValueOrDefault(false);
                // Uses the same priority as the order's UEMerkmal: 1, 2, 3, 4 for the first flag
                // that is true, or 0 when none is.
                auftragXsd.Nachbericht.UEMerkmal = docModel.Nachbericht.SEinstUe == true ?
                                        1 :
                                        docModel.Nachbericht.BeorderungUe == true ?
                                        2 :
                                        docModel.Nachbericht.DirektEinstUe == true ?
                                        3 :
                                        docModel.Nachbericht.FunktionalerSaboSchutz == true ?
                                        4 : 0;
                return;
            }
            
            // Without a Nachbericht in the model, the property is cleared so nothing stale from
            // the schema object is written.
            auftragXsd.Nachbericht = null;
            
        }

        /// <summary>
        /// Translates each listed check kind to the schema enum of the same name. Any kind not
        /// listed, such as Undefined, is written as Undef.
        /// </summary>
        private static tInspectionType DeclarationPersonKindToInspectionType(DeclarationCheckKind kind)
        {
            tInspectionType ret = tInspectionType.Undef;
            switch (kind)
            {
                case DeclarationCheckKind.Ue1:
                    ret = tInspectionType.Ue1;
                    break;
                case DeclarationCheckKind.Ue2Sabotage:
                    ret = tInspectionType.Ue2Sabotage;
                    break;
                case DeclarationCheckKind.Ue2:
                    ret = tInspectionType.Ue2;
                    break;
                case DeclarationCheckKind.Ue2Erg:
                    ret = tInspectionType.Ue2Erg;
                    break;
                case DeclarationCheckKind.Ue3:
                    ret = tInspectionType.Ue3;
                    break;
                case DeclarationCheckKind.Ue3Erg:
                    ret = tInspectionType.Ue3Erg;
                    break;
                case DeclarationCheckKind.Ue3IE:
                    ret = tInspectionType.Ue3IE;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Same one-to-one mapping for person kinds; a kind that is not listed becomes Undef.
        /// </summary>
        private static tInspectionPerson DeclarationPersonKindToInspectionPerson(DeclarationPersonKind kind)
        {
            tInspectionPerson ret = tInspectionPerson.Undef;
            switch (kind)
            {
                case DeclarationPersonKind.Soldier:
                    ret = tInspectionPerson.Soldier;
                    break;
                case DeclarationPersonKind.EmployeeOrOfficial:
                    ret = tInspectionPerson.EmployeeOrOfficial;
                    break;
                case DeclarationPersonKind.VoluntaryMilitaryService:
                    ret = tInspectionPerson.VoluntaryMilitaryService;
                    break;
                case DeclarationPersonKind.Other:
                    ret = tInspectionPerson.Other;
                    break;
                case DeclarationPersonKind.MADEmployee:
                    ret = tInspectionPerson.MADEmployee;
                    break;
                case DeclarationPersonKind.BasicMilitaryService:
                    ret = tInspectionPerson.BasicMilitaryService;
                    break;
            }
            return ret;
        }

        private static string DeclarationModusToString(DeclarationModus dm)
        {
            string ret = "";
            switch (dm)
            {
                case DeclarationModus.First:
                    ret = "1";
                    break;
                case DeclarationModus.Repeated:
                    ret = "2";
                    break;
                case DeclarationModus.Actualized:
                    ret = "3";
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Inverse of the person mapping used on load; Undef or any unknown schema value becomes
        /// Undefined.
        /// </summary>
        private static DeclarationPersonKind InspectionPersonToDeclarationPersonKind(tInspectionPerson kind)
        {
            DeclarationPersonKind ret = DeclarationPersonKind.Undefined;
            switch (kind)
            {
                case tInspectionPerson.Soldier:
                    ret = DeclarationPersonKind.Soldier;
                    break;
                case tInspectionPerson.EmployeeOrOfficial:
                    ret = DeclarationPersonKind.EmployeeOrOfficial;
                    break;
                case tInspectionPerson.VoluntaryMilitaryService:
                    ret = DeclarationPersonKind.VoluntaryMilitaryService;
                    break;
                case tInspectionPerson.Other:
                    ret = DeclarationPersonKind.Other;
                    break;
                case tInspectionPerson.MADEmployee:
                    ret = DeclarationPersonKind.MADEmployee;
                    break;
                case tInspectionPerson.BasicMilitaryService:
                    ret = DeclarationPersonKind.BasicMilitaryService;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Inverse of the check-kind mapping used on load; Undef or any unknown value becomes
        /// Undefined.
        /// </summary>
        private static DeclarationCheckKind InspectionTypeToDeclarationPersonKind(tInspectionType kind)
        {
            DeclarationCheckKind ret = DeclarationCheckKind.Undefined;
            switch (kind)
            {
                case tInspectionType.Ue1:
                    ret = DeclarationCheckKind.Ue1;
                    break;
                case tInspectionType.Ue2Sabotage:
                    ret = DeclarationCheckKind.Ue2Sabotage;
                    break;
                case tInspectionType.Ue2:
                    ret = DeclarationCheckKind.Ue2;
                    break;
                case tInspectionType.Ue2Erg:
                    ret = DeclarationCheckKind.Ue2Erg;
                    break;                
                case tInspectionType.Ue3:
                    ret = DeclarationCheckKind.Ue3;
                    break;                
                case tInspectionType.Ue3Erg:
                    ret = DeclarationCheckKind.Ue3Erg;
                    break;
                case tInspectionType.Ue3IE:
                    ret = DeclarationCheckKind.Ue3IE;
                    break;
            }
            return ret;
        }

        private static DeclarationModus StringToDeclarationModus(string s)
        {
            DeclarationModus ret = DeclarationModus.Undefined;
            switch (s)
            {
                case "1":
                    ret = DeclarationModus.First;
                    break;
                case "2":
                    ret = DeclarationModus.Repeated;
                    break;
                case "3":
                    ret = DeclarationModus.Actualized;
                    break;
            }
            return ret;
        }

        private static string GetUeberpruefArt(DeclarationCheckKind ua)
        {
            // 0 = zugangsüberprüfung (Ü1),
            // 1 = erweitere sicherheitsüberpüfung (Ü2)
            return (ua.Equals(DeclarationCheckKind.Ue2Sabotage) ? "1" : "0");
        }

        /// <summary>
        /// A missing order model is treated like Actualized and yields "A". First gives "U",
        /// Repeated gives "W", and any other mode gives an empty string.
        /// </summary>
        private static string GetModus(IAuftragsdatenModel am)
        {
            if (am == null)
                return "A";

            switch (am.UeberpruefungsModus)
            {
                case DeclarationModus.Actualized:
                    return "A";
                case DeclarationModus.First:
                    return "U";
                case DeclarationModus.Repeated:
                    return "W";
                default:
                    return "";
            }
        }

        private static string GetTaetigkeitC11(DeclarationCheckKind ua)
        {
            switch (ua)
            {
                case DeclarationCheckKind.Ue1:
                    return "0";
                case DeclarationCheckKind.Ue2Erg:
                    return "1";
                case DeclarationCheckKind.Ue2Sabotage:
                    return "2";
                case DeclarationCheckKind.Ue3:
                    return "3";
                case DeclarationCheckKind.Ue2:
                    return "4";
                case DeclarationCheckKind.Ue3Erg:
                    return "5";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Always returns an object, which is empty when dam is null. The full flag decides how
        /// much is copied. Full writes address, phone, SiBe and the MAD place through
        /// MDValueToString. The short form writes only the MAD place's display text, or null when
        /// there is none.
        /// </summary>
        private static tDiensstelle DienststellenAngabenModelToDienststellenDaten(IDienststellenAngabenModel dam, bool full)
        {
            tDiensstelle dienstStelleXsd = new tDiensstelle();
            if (dam != null)
            {
                if (full)
                {
                    dienstStelleXsd.DienstTele = dam.DienststelleTelefon;
                    dienstStelleXsd.DienstKennzahl = dam.DienststelleKennzahl;
                    dienstStelleXsd.DienstStrasse = dam.DienststelleStrasse;
                    dienstStelleXsd.DienstOrt = dam.DienststelleOrt;
                    dienstStelleXsd.DienstPlz = dam.DienststellePLZ;
                    dienstStelleXsd.DienstSiBe = dam.DienststelleSiBe;
                    dienstStelleXsd.Dienst = dam.DienststellenBezeichnung;
                    dienstStelleXsd.Madstelle = DocModelCommonXmlStream.MDValueToString(dam.MADStelle);
                }
                else
                {
                    MDMADPlace mdMatPlace = dam.MADStelle;
                    dienstStelleXsd.Madstelle = mdMatPlace == null ? null : mdMatPlace.Text;
                }

                // The Lotus Notes address, the SiBe service number and the structure element id
                // are written in both forms.
                dienstStelleXsd.DienstLNBw = dam.DienststelleLotusNotesBW;
                dienstStelleXsd.DnrSiBe = dam.DienststellenNummerSiBe;
                dienstStelleXsd.ObjektIdStrukturelement = dam.ObjektIdDesStrukturelements;
            }

            return dienstStelleXsd;
        }

        /// <summary>
        /// Copies every field when both sides are non-null; otherwise it does nothing. Values
        /// absent from the XML overwrite the model with null.
        /// </summary>
        private static void DienststellenDatenToDienststellenAngabenModel(tDiensstelle dienstStelleXsd, IDienststellenAngabenModel dam)
        {
            if (dienstStelleXsd != null && dam != null)
            {
                dam.DienststelleTelefon = dienstStelleXsd.DienstTele;
                dam.DienststelleKennzahl = dienstStelleXsd.DienstKennzahl;
                var v = dienstStelleXsd.DienstStrasse;
                if (!string.IsNullOrEmpty(v))
                {
                    // Only the exact Environment.NewLine sequence is replaced by a space. For
                    // example "Hauptstr. 1" + NewLine + "Haus B" becomes "Hauptstr. 1 Haus B". A
                    // lone line-feed character is left as it is.
                    v = v.Replace(Environment.NewLine, " ");
                }
                dam.DienststelleStrasse = v;
                // DienstLeitzahl is read into the property suffixed Alt; the write side never sets
                // DienstLeitzahl.
                dam.DienststelleLeitzahlAlt = dienstStelleXsd.DienstLeitzahl;
                dam.DienststelleOrt = dienstStelleXsd.DienstOrt;
                dam.DienststellePLZ = dienstStelleXsd.DienstPlz;
                dam.DienststelleSiBe = dienstStelleXsd.DienstSiBe;
                dam.DienststellenBezeichnung = dienstStelleXsd.Dienst;
                // The MAD place is parsed from the string form written by MDValueToString and then
                // converted to an MDMADPlace.
                dam.MADStelle = MDMADPlace.Convert(DocModelCommonXmlStream.StringToMDValue(dienstStelleXsd.Madstelle));
                dam.DienststelleLotusNotesBW = dienstStelleXsd.DienstLNBw;
                dam.DienststellenNummerSiBe = dienstStelleXsd.DnrSiBe;
                dam.ObjektIdDesStrukturelements = dienstStelleXsd.ObjektIdStrukturelement;
            }
        }
    }
}
