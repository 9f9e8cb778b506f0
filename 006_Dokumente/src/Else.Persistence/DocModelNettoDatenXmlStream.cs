/*
 * Builds a NettoDaten XSD object graph from an in-memory document model and writes it through
 * XmlSerializer; the read direction parses the XML and then throws NotSupportedException.
 * SerializeDocModel hands the model to DocModelToNettoDatenXsd, which first creates the empty XSD
 * skeleton and only then lets the helper methods fill it, because every helper writes into
 * sub-objects it expects to exist already. Depending on which declaration is present, the helpers
 * fill the main person's personal data and residences and, for Ue23 declarations, a partner
 * section. Residences go through a date-window filter driven by parameters from a
 * WohnsitzLueckenPruefer. A process-wide cached flag decides in every name-writing helper whether
 * doctor titles are emitted.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.Model.Types;
using Else.Model.Items;
using Else.Base.MasterData;
using NettoDaten.Xsd;
using Else.Base.Utils;
using Else.Model.WohnsitzRechner;
using Else.Base.Model;

namespace Else.Persistence
{
    /// <summary>
    /// Stateless converter apart from the cached doctor-title flag; all members are static, so
    /// callers use SerializeDocModel and DeserializeDocModel directly.
    /// </summary>
    internal class DocModelNettoDatenXmlStream
    {
        /// <summary>
        /// Backing store for SaveDoctorInNettoData; null means the parameter has not been read yet.
        /// </summary>
        private static bool? _SaveDoctorInNettoData;
        /// <summary>
        /// Read lazily on first access and then kept for the lifetime of the process, so a later
        /// change of the parameter provider's setting is not picked up by this class.
        /// </summary>
        private static bool SaveDoctorInNettoData
        {
            get
            {
                // Only the first call resolves the provider; every later call returns the stored
                // value.
                if (!_SaveDoctorInNettoData.HasValue)
                {
                    // If no IElseParameterProvider can be resolved, the flag falls back to false
                    // and doctor titles are left out of the output.
                    IElseParameterProvider parProvider = IoC.Get<IElseParameterProvider>(null);
                    _SaveDoctorInNettoData = parProvider != null
                        ? parProvider.NettodatenTagDoktorTitel
                        : false;
                }

                return _SaveDoctorInNettoData.Value;
            }
        }


        /// <summary>
        /// Written into NettoDaten.Version at the end of DocModelToNettoDatenXsd.
        /// </summary>
        const string myVersion = "1.0";

        #region Serializing

        /// <summary>
        /// Converts the whole model to the XSD graph first and only then serializes, so a failure
        /// during conversion leaves nothing written to xw.
        /// </summary>
        public static void SerializeDocModel(IDocumentModel docModel, XmlWriter xw)
        {
            // The fresh root object is filled in place by DocModelToNettoDatenXsd; it has no
            // content until that call returns.
            NettoDaten.Xsd.NettoDaten xsd = new NettoDaten.Xsd.NettoDaten();
            DocModelToNettoDatenXsd(docModel, xsd);

            // Mapping the empty prefix to "Else.NettoDaten" makes it the default namespace, so the
            // serialized elements carry no prefix and the usual xsi/xsd namespace declarations are
            // not added.
            XmlSerializerNamespaces xns = new XmlSerializerNamespaces();
            xns.Add("", "Else.NettoDaten");

            // A new XmlSerializer is created on each call, keyed only on the root XSD type.
            XmlSerializer serializer = new XmlSerializer(typeof(NettoDaten.Xsd.NettoDaten));
            serializer.Serialize(xw, xsd, xns);
            // Flushes buffered output to the underlying target but does not close xw; the caller
            // still owns the writer.
            xw.Flush();
        }

        /// <summary>
        /// Returns a new DocumentModel only in principle: after the XML has been parsed,
        /// NettoDatenXsdToDocModel throws, so every successful parse ends in NotSupportedException.
        /// </summary>
        public static IDocumentModel DeserializeDocModel(XmlReader xr)
        {
            IDocumentModel model = new DocumentModel();

            XmlSerializer serializer = new XmlSerializer(typeof(NettoDaten.Xsd.NettoDaten));
            // Malformed or mismatched XML already fails inside Deserialize with an
            // InvalidOperationException, before the conversion step is reached.
            NettoDatenXsdToDocModel((NettoDaten.Xsd.NettoDaten)serializer.Deserialize(xr), model);

            return model;
        }

        #endregion Serializing


        #region Convert data XSD From doc model XSD

        /// <summary>
        /// Fills xsd from docModel in a fixed order: skeleton, inspection type and person,
        /// declaration-specific personal data and residences, then technical data, then Text and
        /// Version. The mbP section exists only for Ue23 declarations with a partner who is not
        /// marked as Entfaellt.
        /// </summary>
        private static void DocModelToNettoDatenXsd(IDocumentModel docModel, NettoDaten.Xsd.NettoDaten xsd)
		{
            // These objects must exist before the helpers run, because the helpers assign to
            // members such as Personalien.Sonstiges and WohnsitzeDeu without creating them.
            xsd.bP = new NettoDaten.Xsd.tbP();
            xsd.bP.Personalien = new NettoDaten.Xsd.tbPPersonalien();
            xsd.bP.Personalien.Namen = new NettoDaten.Xsd.tNamen();
            xsd.bP.Personalien.Ident = new NettoDaten.Xsd.tIdent();
            xsd.bP.Personalien.Sonstiges = new NettoDaten.Xsd.tbPSonstigesBase();
            xsd.bP.WohnsitzeDeu = new NettoDaten.Xsd.tWohnsitzeDeu();
            xsd.bP.WohnsitzeAus = new NettoDaten.Xsd.tWohnsitzeAus();
            xsd.TechnischeDaten = new NettoDaten.Xsd.tTechnischeDaten();

            // Both enum conversions fall back to Undef for values they do not map, so an unknown
            // kind never throws here.
            xsd.InspectionType = DeclarationPersonKindToInspectionType(docModel.VorgangsInformationen.InspectionType);
            xsd.InspectionPerson = DeclarationPersonKindToInspectionPerson(docModel.VorgangsInformationen.InspectionPerson);

            // Ue1 takes precedence: if both declaration types are set, only the Ue1 data is
            // written. If neither is set, the bP skeleton stays empty apart from the technical
            // data.
            if (docModel.Ue1Sicherheitserklaerung != null)
            {
                Ue1PersonalienToPersonalien(docModel.Ue1Sicherheitserklaerung.Personalien, xsd.bP.Personalien);
                WohnsitzeDeutschlandToWohnsitzeDeu(
                    docModel.Ue1Sicherheitserklaerung.WohnsitzeDeutschland,
                    xsd.bP.WohnsitzeDeu);
                WohnsitzeAuslandToWohnsitzeAus(
                    docModel.Ue1Sicherheitserklaerung.WohnsitzeAusland,
                    docModel.AuslandsWohnsitze,
                    xsd.bP.WohnsitzeAus);
            }
            else if (docModel.Ue23Sicherheitserklaerung != null)
            {
                // A partner counts as given only when the partner object exists and Entfaellt is
                // not true; a null Entfaellt counts as false, so the partner is included.
                IPersonalienLebenspartnerModel lebPart = docModel.Ue23Sicherheitserklaerung.LebensPartnerPersonalien;
                bool lebenspartnerAngegeben = lebPart != null && !lebPart.Entfaellt.GetValueOrDefault();

                // The partner skeleton is created before any main-person data is written, but it
                // is filled only after the main person is complete.
                if (lebenspartnerAngegeben)
                {
                    xsd.mbP = new NettoDaten.Xsd.tmbP();
                    xsd.mbP.Personalien = new NettoDaten.Xsd.tmbPPersonalienBase();
                    xsd.mbP.Personalien.Namen = new NettoDaten.Xsd.tNamen();
                    xsd.mbP.Personalien.Ident = new NettoDaten.Xsd.tIdent();
                    xsd.mbP.Personalien.Sonstiges = new NettoDaten.Xsd.tmbPSonstiges();
                    xsd.mbP.WohnsitzeDeu = new NettoDaten.Xsd.tWohnsitzeDeu();
                    xsd.mbP.WohnsitzeAus = new NettoDaten.Xsd.tmbPWohnsitzeAus();
                }

                // The main person's data goes into bP for Ue23 declarations exactly as for Ue1;
                // foreign residences come from docModel.AuslandsWohnsitze, while the declaration's
                // own WohnsitzeAusland object is used only to look up the filter parameters.
                Ue23PersonalienToPersonalien(docModel.Ue23Sicherheitserklaerung.Personalien, xsd.bP.Personalien);
                WohnsitzeDeutschlandToWohnsitzeDeu(
                    docModel.Ue23Sicherheitserklaerung.WohnsitzeDeutschland,
                    xsd.bP.WohnsitzeDeu);
                WohnsitzeAuslandToWohnsitzeAus(
                    docModel.Ue23Sicherheitserklaerung.WohnsitzeAusland,
                    docModel.AuslandsWohnsitze,
                    xsd.bP.WohnsitzeAus);

                // Guards the same condition as the skeleton creation above; without it xsd.mbP
                // would be null in the calls below.
                if (lebenspartnerAngegeben)
                {
                    PersonalienLebenspartnerTombPPersonalien(
                        docModel.Ue23Sicherheitserklaerung.LebensPartnerPersonalien,
                        xsd.mbP.Personalien);
                    WohnsitzeDeutschlandToWohnsitzeDeu(
                        docModel.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeDeutschland,
                        xsd.mbP.WohnsitzeDeu);
                    // This call resolves to the overload taking tmbPWohnsitzeAus, because the
                    // partner's foreign residences use a different XSD container type than the
                    // main person's.
                    WohnsitzeAuslandToWohnsitzeAus(
                        docModel.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeAusland,
                        docModel.LebenspartnerAuslandsWohnsitze,
                        xsd.mbP.WohnsitzeAus);
                }
            }

            // Runs after the person data, so the technical block is always the last content set
            // before Text and Version.
            VorgangsinformationenToXsd(docModel.VorgangsInformationen, xsd);

            // Text is cleared explicitly so that member carries no value in the serialized
            // document.
            xsd.Text = null;
            xsd.Version = myVersion;
        }
        #endregion Convert data XBD From doc model XSD

        /// <summary>
        /// Every caller reaches this from DeserializeDocModel; it never writes to docModel.
        /// </summary>
        private static void NettoDatenXsdToDocModel(NettoDaten.Xsd.NettoDaten xsd, IDocumentModel docModel)
		{
            throw new NotSupportedException("Reading of NettoDaten is not supported");
		}

		#region Conversion XSD <-> Intern

        /// <summary>
        /// Fills the main person's personal data for Ue1 declarations and, through
        /// Ue23PersonalienToPersonalien, for Ue23 as well. Marital status is written here; names,
        /// identity, birthplace and citizenships come from
        /// PersonalienbPmbPCommonModelTobPPersonalien.
        /// </summary>
        private static void Ue1PersonalienToPersonalien(IPersonalienUe1Model ue1Model, NettoDaten.Xsd.tbPPersonalien pers)
        {
            // Setting every Specified flag to true makes XmlSerializer emit all eight
            // marital-status elements, including those whose value is false; without them the
            // false entries would be omitted.
            pers.Sonstiges.FamilienstandGemeinschaftSpecified = true;
            pers.Sonstiges.FamilienstandGeschiedenSpecified = true;
            pers.Sonstiges.FamilienstandGetrenntSpecified = true;
            pers.Sonstiges.FamilienstandLebenspartnerschaftSpecified = true;
            pers.Sonstiges.FamilienstandLedigSpecified = true;
            pers.Sonstiges.FamilienstandVerheiratetSpecified = true;
            pers.Sonstiges.FamilienstandVerwitwetSpecified = true;
            pers.Sonstiges.FamilienstandLebenspartnerVerstorbenSpecified = true;

            // Each nullable model flag is reduced to a plain bool through
            // DocModelCommonXmlStream.TypeBoolOrEmptyToBool.
            pers.Sonstiges.FamilienstandGemeinschaft = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(ue1Model.FamilienstandGemeinschaft);
            pers.Sonstiges.FamilienstandGeschieden = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(ue1Model.FamilienstandGeschieden);
            pers.Sonstiges.FamilienstandGetrennt = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(ue1Model.FamilienstandGetrennt);
            pers.Sonstiges.FamilienstandLebenspartnerschaft = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(ue1Model.FamilienstandLebenspartnerschaft);
            pers.Sonstiges.FamilienstandLedig = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(ue1Model.FamilienstandLedig);
            pers.Sonstiges.FamilienstandVerheiratet = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(ue1Model.FamilienstandVerheiratet);
            pers.Sonstiges.FamilienstandVerwitwet = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(ue1Model.FamilienstandVerwitwet);
            pers.Sonstiges.FamilienstandLebenspartnerVerstorben = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(ue1Model.FamilienstandLebenspartnerVerstorben);

            // Requires pers.Ident, pers.Namen and pers.Sonstiges to be allocated already, which
            // DocModelToNettoDatenXsd does before calling in.
            PersonalienbPmbPCommonModelTobPPersonalien(ue1Model, pers);

            pers.Sonstiges.Geschlecht = SexToGeschlecht(ue1Model.Geschlecht);
        }

        /// <summary>
        /// The Ue23 model is accepted where a Ue1 model is expected, so both declaration types
        /// produce identical bP personal data.
        /// </summary>
        private static void Ue23PersonalienToPersonalien(IPersonalienUe23Model ue23Model, NettoDaten.Xsd.tbPPersonalien pers)
        {
            Ue1PersonalienToPersonalien(ue23Model, pers);
        }

        /// <summary>
        /// Fills the technical block only when process information exists; with a null vi,
        /// TechnischeDaten stays the empty object created in DocModelToNettoDatenXsd.
        /// </summary>
        private static void VorgangsinformationenToXsd(IVorgangsinformationenModel vi, NettoDaten.Xsd.NettoDaten xsd)
        {
            if (vi != null)
            {
                // Stamped with the local time at the moment of serialization, so two
                // serializations of the same model differ in this value.
                xsd.TechnischeDaten.SpeicherDatumZeit = DateTime.Now;
                xsd.TechnischeDaten.Barcode = vi.Barcode;
                xsd.TechnischeDaten.VersionBP = ApplicationInfoHelper.Instance.BuildVersion;
                xsd.TechnischeDaten.Anfrage = vi.Anfrage;
                xsd.TechnischeDaten.Durchsicht = vi.Durchsicht;
            }
        }

        /// <summary>
        /// Writes the partner's personal data into the mbP structure. Its steps match
        /// PersonalienbPmbPCommonModelTobPPersonalien plus the marital-status block of
        /// Ue1PersonalienToPersonalien, only with the mbP target types, so a change to one of these
        /// paths usually has to be made in the others too.
        /// </summary>
        private static void PersonalienLebenspartnerTombPPersonalien(IPersonalienLebenspartnerModel pinModel, tmbPPersonalienBase pers)
        {
            // Ident.Item holds one of two shapes: a tPK built from the combined birth date or
            // identifier when it is valid, otherwise a plain date string from GeburtsDatum.
            if (pinModel.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                tPK pkident = new tPK();
                pers.Ident.Item = pkident;
                pkident.GebDatumKurz = pinModel.GeburtsdatumOderPersonenKennfiffer.PIdDateString;
                pkident.PKRest1 = pinModel.GeburtsdatumOderPersonenKennfiffer.PIdRest1;
                pkident.PKRest2 = pinModel.GeburtsdatumOderPersonenKennfiffer.PIdRest2;
            }
            else
            {
                pers.Ident.Item = DocModelCommonXmlStream.TypeDateOrEmptyToString(pinModel.GeburtsDatum);
            }

            pers.Beruf = pinModel.Beruf;

            // A missing Bundesland or Geburtsstaat is written as an empty string, while Kreis, Ort
            // and the state text are copied unchanged, null included.
            pers.Ident.Geburtsdaten = new tGeburtsort();
            pers.Ident.Geburtsdaten.Bundesland = pinModel.Geburtsbundesland != null
                ? pinModel.Geburtsbundesland.Text
                : "";
            pers.Ident.Geburtsdaten.Kreis = pinModel.Geburtskreis;
            pers.Ident.Geburtsdaten.Ort = pinModel.Geburtsort;
            pers.Ident.Geburtsdaten.Staat = new tStaat();
            pers.Ident.Geburtsdaten.Staat.Key = pinModel.Geburtsstaat != null
                ? pinModel.Geburtsstaat.Key
                : "";
            pers.Ident.Geburtsdaten.Staat.Value = pinModel.GeburtsstaatText;

            // One array holds current and former citizenships together. With 2 current and 1
            // former entries, staatsanzahl is 3: indexes 0 and 1 get the current ones and index 2
            // the former one, because cnt keeps running across both loops.
            int staatsanzahl =
                (pinModel.Staatsangehoerigkeiten != null ? pinModel.Staatsangehoerigkeiten.Count : 0) +
                (pinModel.FruehereStaatsangehoerigkeiten != null ? pinModel.FruehereStaatsangehoerigkeiten.Count : 0);
            if (staatsanzahl > 0)
            {
                // When both lists are null or empty, StaatsAng is not assigned at all and keeps
                // its previous value.
                pers.Sonstiges.StaatsAng = new tStaatsAng[staatsanzahl];
                int cnt = 0;
                if (pinModel.Staatsangehoerigkeiten != null)
                {
                    for (int i = 0; i < pinModel.Staatsangehoerigkeiten.Count; i++)
                    {
                        NationalityItem staatsAngItem = pinModel.Staatsangehoerigkeiten[i];

                        pers.Sonstiges.StaatsAng[cnt] = new tStaatsAng();
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng = new tStaat();
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng.Key = staatsAngItem.Nationality != null ? staatsAngItem.Nationality.Key : "";
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng.Value = staatsAngItem.NationalityText;
                        pers.Sonstiges.StaatsAng[cnt].StaatStatus = PZDIdAttribute.GetPZDId(staatsAngItem.Status);

                        cnt++;
                    }
                }

                // Continues at the cnt left by the first loop, so former citizenships always
                // follow the current ones in the output.
                if (pinModel.FruehereStaatsangehoerigkeiten != null)
                {
                    for (int i = 0; i < pinModel.FruehereStaatsangehoerigkeiten.Count; i++)
                    {
                        NationalityItem staatsAngItem = pinModel.FruehereStaatsangehoerigkeiten[i];

                        pers.Sonstiges.StaatsAng[cnt] = new tStaatsAng();
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng = new tStaat();
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng.Key = staatsAngItem.Nationality != null ? staatsAngItem.Nationality.Key : "";
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng.Value = staatsAngItem.NationalityText;
                        pers.Sonstiges.StaatsAng[cnt].StaatStatus = PZDIdAttribute.GetPZDId(staatsAngItem.Status);

                        cnt++;
                    }
                }
            }

            // Sex values other than Male, Female and Diverse are written as Undef.
            pers.Sonstiges.Geschlecht = SexToGeschlecht(pinModel.Geschlecht);
            // As in the Ue1 path, all eight marital-status elements are forced into the output.
            pers.Sonstiges.FamilienstandGemeinschaftSpecified = true;
            pers.Sonstiges.FamilienstandGeschiedenSpecified = true;
            pers.Sonstiges.FamilienstandGetrenntSpecified = true;
            pers.Sonstiges.FamilienstandLebenspartnerschaftSpecified = true;
            pers.Sonstiges.FamilienstandLedigSpecified = true;
            pers.Sonstiges.FamilienstandVerheiratetSpecified = true;
            pers.Sonstiges.FamilienstandVerwitwetSpecified = true;
            pers.Sonstiges.FamilienstandLebenspartnerVerstorbenSpecified = true;
            pers.Sonstiges.FamilienstandGemeinschaft = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(pinModel.FamilienstandGemeinschaft);
            pers.Sonstiges.FamilienstandGeschieden = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(pinModel.FamilienstandGeschieden);
            pers.Sonstiges.FamilienstandGetrennt = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(pinModel.FamilienstandGetrennt);
            pers.Sonstiges.FamilienstandLebenspartnerschaft = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(pinModel.FamilienstandLebenspartnerschaft);
            pers.Sonstiges.FamilienstandLedig = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(pinModel.FamilienstandLedig);
            pers.Sonstiges.FamilienstandVerheiratet = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(pinModel.FamilienstandVerheiratet);
            pers.Sonstiges.FamilienstandVerwitwet = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(pinModel.FamilienstandVerwitwet);
            pers.Sonstiges.FamilienstandLebenspartnerVerstorben = DocModelCommonXmlStream.TypeBoolOrEmptyToBool(pinModel.FamilienstandLebenspartnerVerstorben);

            // Writes name, first names and former names into pers.Namen, which must already exist.
            PersonalienCommonModelToNamen(pinModel, pers.Namen);
            // The Specified flag follows the cached parameter, so when it is false the
            // doctor-title element is left out of the XML entirely rather than written empty.
            pers.Namen.DoktorTitelSpecified = SaveDoctorInNettoData;
            if (SaveDoctorInNettoData)
            {
                pers.Namen.DoktorTitel = pinModel.DoktorTitel;
            }

            // Former first names are written only when KeineFruehereVornamen is explicitly false
            // and the list exists; a null flag counts as true and skips them.
            if (!pinModel.KeineFruehereVornamen.GetValueOrDefault(true) && pinModel.FruehereVornamen != null)
            {
                pers.Namen.VornamenFrueher = new tVornameFrueher[pinModel.FruehereVornamen.Count];
                for (int i = 0; i < pinModel.FruehereVornamen.Count; i++)
                {
                    FruehererVornameItem curVornFrueher = pinModel.FruehereVornamen[i];
                    pers.Namen.VornamenFrueher[i] = new tVornameFrueher();
                    pers.Namen.VornamenFrueher[i].VornameFrueher = curVornFrueher.Vorname;
                }
            }
        }

        /// <summary>
        /// Fills identity, occupation, birthplace, citizenships and names for the main person; its
        /// steps match the partner method apart from marital status and sex, which the Ue1 caller
        /// sets itself.
        /// </summary>
        private static void PersonalienbPmbPCommonModelTobPPersonalien(IPersonalienbPmbPCommonModel pinModel, tbPPersonalien pers)
		{
            // Same choice as for the partner: a valid combined birth date or identifier becomes a
            // tPK, anything else the date string.
            if (pinModel.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                tPK pkident = new tPK();
                pers.Ident.Item = pkident;
                pkident.GebDatumKurz = pinModel.GeburtsdatumOderPersonenKennfiffer.PIdDateString;
                pkident.PKRest1 = pinModel.GeburtsdatumOderPersonenKennfiffer.PIdRest1;
                pkident.PKRest2 = pinModel.GeburtsdatumOderPersonenKennfiffer.PIdRest2;
            }
            else
            {
                pers.Ident.Item = DocModelCommonXmlStream.TypeDateOrEmptyToString(pinModel.GeburtsDatum);
            }

            pers.Beruf = pinModel.Beruf;

            pers.Ident.Geburtsdaten = new tGeburtsort();
            pers.Ident.Geburtsdaten.Bundesland = pinModel.Geburtsbundesland != null
                ? pinModel.Geburtsbundesland.Text
                : "";
            pers.Ident.Geburtsdaten.Kreis = pinModel.Geburtskreis;
            pers.Ident.Geburtsdaten.Ort = pinModel.Geburtsort;
            pers.Ident.Geburtsdaten.Staat = new tStaat();
            pers.Ident.Geburtsdaten.Staat.Key = pinModel.Geburtsstaat != null
                ? pinModel.Geburtsstaat.Key
                : "";
            pers.Ident.Geburtsdaten.Staat.Value = pinModel.GeburtsstaatText;

            // Current and former citizenships share one array with a running index; with 0 current
            // and 2 former the former ones fill indexes 0 and 1.
            int staatsanzahl =
                (pinModel.Staatsangehoerigkeiten != null ? pinModel.Staatsangehoerigkeiten.Count : 0) +
                (pinModel.FruehereStaatsangehoerigkeiten != null ? pinModel.FruehereStaatsangehoerigkeiten.Count : 0);
            if (staatsanzahl > 0)
            {
                pers.Sonstiges.StaatsAng = new tStaatsAng[staatsanzahl];
                int cnt = 0;
                if (pinModel.Staatsangehoerigkeiten != null)
                {
                    for (int i = 0; i < pinModel.Staatsangehoerigkeiten.Count; i++)
                    {
                        NationalityItem staatsAngItem = pinModel.Staatsangehoerigkeiten[i];

                        pers.Sonstiges.StaatsAng[cnt] = new tStaatsAng();
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng = new tStaat();
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng.Key = staatsAngItem.Nationality != null ? staatsAngItem.Nationality.Key : "";
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng.Value = staatsAngItem.NationalityText;
                        pers.Sonstiges.StaatsAng[cnt].StaatStatus = PZDIdAttribute.GetPZDId(staatsAngItem.Status);

                        cnt++;
                    }
                }

                if (pinModel.FruehereStaatsangehoerigkeiten != null)
                {
                    for (int i = 0; i < pinModel.FruehereStaatsangehoerigkeiten.Count; i++)
                    {
                        NationalityItem staatsAngItem = pinModel.FruehereStaatsangehoerigkeiten[i];

                        pers.Sonstiges.StaatsAng[cnt] = new tStaatsAng();
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng = new tStaat();
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng.Key = staatsAngItem.Nationality != null ? staatsAngItem.Nationality.Key : "";
                        pers.Sonstiges.StaatsAng[cnt].StaatsAng.Value = staatsAngItem.NationalityText;
                        pers.Sonstiges.StaatsAng[cnt].StaatStatus = PZDIdAttribute.GetPZDId(staatsAngItem.Status);

                        cnt++;
                    }
                }
            }

            // The doctor title, both current and former, depends on the cached
            // SaveDoctorInNettoData flag.
            PersonalienCommonModelToNamen(pinModel, pers.Namen);
            pers.Namen.DoktorTitelSpecified = SaveDoctorInNettoData;
            if (SaveDoctorInNettoData)
            {
                pers.Namen.DoktorTitel = pinModel.DoktorTitel;
            }

            // Null or true KeineFruehereVornamen suppresses former first names even if the list
            // has entries.
            if (!pinModel.KeineFruehereVornamen.GetValueOrDefault(true) && pinModel.FruehereVornamen != null)
            {
                pers.Namen.VornamenFrueher = new tVornameFrueher[pinModel.FruehereVornamen.Count];
                for (int i = 0; i < pinModel.FruehereVornamen.Count; i++)
                {
                    FruehererVornameItem curVornFrueher = pinModel.FruehereVornamen[i];
                    pers.Namen.VornamenFrueher[i] = new tVornameFrueher();
                    pers.Namen.VornamenFrueher[i].VornameFrueher = curVornFrueher.Vorname;
                }
            }
		}

        /// <summary>
        /// Writes the surname, the ordered first names and, if explicitly allowed, the former names
        /// into namen; used for both the main person and the partner.
        /// </summary>
        private static void PersonalienCommonModelToNamen(IPersonalienCommonModel pinModel, tNamen namen)
        {
            namen.Name = pinModel.Name;

            // When there is neither a call name nor a list of further first names, Vornamen is not
            // touched. An empty list with no call name yields a zero-length array instead.
            if (!string.IsNullOrEmpty(pinModel.Rufname) || pinModel.WeitereVornamen != null)
            {
                // Length is one slot for a non-empty Rufname plus every further first name. With
                // Rufname "A" and two further names the array has three entries.
                int vornamenLength = 0;
                if (!string.IsNullOrEmpty(pinModel.Rufname))
                    vornamenLength++;
                if (pinModel.WeitereVornamen != null)
                    vornamenLength = vornamenLength + pinModel.WeitereVornamen.Count;

                namen.Vornamen = new tVorname[vornamenLength];
                int erg = 0;

                // The call name always takes index 0 and is the only entry flagged Rufname = true;
                // erg records that the further names start at 1.
                if (!string.IsNullOrEmpty(pinModel.Rufname))
                {
                    namen.Vornamen[0] = new tVorname();
                    namen.Vornamen[0].Vorname = pinModel.Rufname;
                    namen.Vornamen[0].Rufname = true;

                    erg = 1;
                }

                if (pinModel.WeitereVornamen != null)
                {
                    for (int i = 0; i < pinModel.WeitereVornamen.Count; i++)
                    {
                        VornameItem curVorn = pinModel.WeitereVornamen[i];

                        // With no call name erg is 0, so the further names start at index 0 and
                        // none of them carries the call-name flag.
                        namen.Vornamen[i + erg] = new tVorname();
                        namen.Vornamen[i + erg].Vorname = curVorn.Vorname;
                        namen.Vornamen[i + erg].Rufname = false;
                    }
                }
            }

            // Former names are written only when KeineFruehereNamen is explicitly false and the
            // list exists; null counts as true.
            if (!pinModel.KeineFruehereNamen.GetValueOrDefault(true) && pinModel.FruehereNamen != null)
            {
                namen.NamenFrueher = new tNameFrueher[pinModel.FruehereNamen.Count];
                for (int i = 0; i < pinModel.FruehereNamen.Count; i++)
                {
                    FruehererNameItem curNameFrueher = pinModel.FruehereNamen[i];
                    namen.NamenFrueher[i] = new tNameFrueher();
                    namen.NamenFrueher[i].NameFrueher = curNameFrueher.Name;
                    // Each former name's doctor title follows the same cached switch as the
                    // current one, so with the switch off the element is omitted.
                    namen.NamenFrueher[i].DoktorTitelFrueherSpecified = SaveDoctorInNettoData;
                    if (SaveDoctorInNettoData)
                    {
                        namen.NamenFrueher[i].DoktorTitelFrueher = curNameFrueher.DoktorTitel;
                    }
                    // The name kind is stored as the value PZDIdAttribute.GetPZDId returns for the
                    // item's Namensart.
                    namen.NamenFrueher[i].Namensart = PZDIdAttribute.GetPZDId(curNameFrueher.Namensart);
                }
            }
        }

        /// <summary>
        /// Writes the German residences that pass the storage-window filter, sorted with
        /// WohnsitzDeutschlandItem.CompareForNormalReport. If the model has no residence list or no
        /// German parameters are found, WohnsitzeDeuListe is not assigned.
        /// </summary>
        private static void WohnsitzeDeutschlandToWohnsitzeDeu(IWohnsitzDeutschlandModel mod, tWohnsitzeDeu xml)
        {
            if (mod.Wohnsitze != null)
            {
                // The model is cast to IWohnsitzeDDRModel to read IstLebenspartnerWohnsitz; a
                // model that does not implement that interface throws InvalidCastException here.
                // The negated flag is passed on unchanged.
                WohnsitzLueckenPruefer lueckenPruefer = DocumentModel.GetWohnsitzLueckenPruefer(
                    mod,
                    !((IWohnsitzeDDRModel)mod).IstLebenspartnerWohnsitz);

                if (lueckenPruefer != null && lueckenPruefer.AngabenDeutschland != null)
                {
                    // StartNettospeicherung sets the cutoff month and NichtSpeichernBisMonate the
                    // minimum span; both come from the German parameter set only.
                    Date storeFromDate = lueckenPruefer.AngabenDeutschland.StartNettospeicherung;
                    int storeBefore = lueckenPruefer.AngabenDeutschland.NichtSpeichernBisMonate;

                    // The list is copied before sorting, so the order of the model's own Wohnsitze
                    // list stays as it was.
                    List<WohnsitzDeutschlandItem> orderedItemList = new List<WohnsitzDeutschlandItem>(mod.Wohnsitze);
                    orderedItemList.Sort(WohnsitzDeutschlandItem.CompareForNormalReport);
                    List<tWohnsitzDeu> resultList = new List<tWohnsitzDeu>();

                    YearMonth smallestNoStoreDate = new YearMonth(storeFromDate);

                    for (int i = 0; i < orderedItemList.Count; i++)
                    {
                        WohnsitzDeutschlandItem ymItem = orderedItemList[i];
                        // Residences missing either VonDatum or BisDatum are skipped entirely, so
                        // open-ended entries never appear in the output.
                        if (ymItem.VonDatum != null)
                        {
                            if (ymItem.BisDatum != null)
                            {
                                YearMonth toDate = (YearMonth)ymItem.BisDatum;
                                YearMonth fromDate = (YearMonth)ymItem.VonDatum;

                                // A residence is kept only if it does not end before it starts,
                                // ends no earlier than the cutoff month, and its start moved
                                // forward by storeBefore - 1 months is still before the end. With
                                // storeBefore 3 and a start of 2010-01, an end of 2010-03 is
                                // dropped because 2010-03 is not before 2010-03, while an end of
                                // 2010-04 is kept.
                                if (toDate >= fromDate &&
                                    toDate >= smallestNoStoreDate &&
                                    fromDate.AddMonths(storeBefore - 1) < toDate)
                                {
                                    // The start written out comes from YearMonth.GrowToMin applied
                                    // to the start and the cutoff month, not from VonDatum
                                    // directly; .Value assumes GrowToMin returns a value for two
                                    // non-null inputs.
                                    YearMonth smDate = YearMonth.GrowToMin(fromDate, smallestNoStoreDate).Value;

                                    tWohnsitzDeu wohn = new tWohnsitzDeu();
                                    wohn.DauerBis = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(toDate);
                                    wohn.DauerVon = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(smDate);
                                    wohn.Hauptwohnsitz = DocModelCommonXmlStream.TypeBoolOrEmptyToString(ymItem.Hauptwohnung);
                                    // A missing Bundesland becomes an empty string; the address
                                    // parts are copied as they are, null included.
                                    wohn.Land = ymItem.Bundesland != null ? ymItem.Bundesland.Text : "";
                                    wohn.Wohnort = new tAdresseBase();
                                    wohn.Wohnort.Hausnummer = ymItem.Hausnummer;
                                    wohn.Wohnort.Ort = ymItem.Ort;
                                    wohn.Wohnort.Plz = ymItem.Postleitzahl;
                                    wohn.Wohnort.Strasse = ymItem.Strasse;

                                    resultList.Add(wohn);
                                }
                            }
                        }
                    }

                    // When every entry is filtered out, this assigns an empty array rather than
                    // leaving the list null.
                    xml.WohnsitzeDeuListe = resultList.ToArray();
                }
            }
        }

        /// <summary>
        /// Writes the main person's foreign residences from auslandsWohnsitze, sorted and filtered
        /// like the German ones. Each entry is checked against either the SMBS or the foreign
        /// parameter set, depending on its IsSMBSWohnsitz flag.
        /// </summary>
        private static void WohnsitzeAuslandToWohnsitzeAus(
            IWohnsitzAuslandModel mod,
            List<WohnsitzAuslandItem> auslandsWohnsitze,
            tWohnsitzeAus xml)
        {
            // A null list leaves WohnsitzeAusListe unassigned, while a non-null list always
            // produces an array, possibly empty.
            if (auslandsWohnsitze != null)
            {
                // Sorting a copy keeps the caller's list, which belongs to the document model, in
                // its original order.
                List<WohnsitzAuslandItem> orderedItemList = new List<WohnsitzAuslandItem>(auslandsWohnsitze);
                orderedItemList.Sort(WohnsitzAuslandItem.CompareForNormalReport);

                List<tWohnsitzAus> resultList = new List<tWohnsitzAus>();

                // mod serves only to find the parameters; the residences themselves come from
                // auslandsWohnsitze.
                WohnsitzLueckenPruefer lueckenPruefer = DocumentModel.GetWohnsitzLueckenPruefer(mod, !mod.IstLebenspartnerWohnsitz);
                WohnsitzParameterAngaben ausWohnsitzAngaben = lueckenPruefer != null ? lueckenPruefer.AngabenAusland : null;
                WohnsitzParameterAngaben smbsWohnsitzAngaben = lueckenPruefer != null ? lueckenPruefer.AngabenSMBS : null;

                // Without a WohnsitzLueckenPruefer no entry passes, and the result is an empty
                // array.
                if (lueckenPruefer != null)
                {
                    for (int i = 0; i < orderedItemList.Count; i++)
                    {
                        WohnsitzAuslandItem curWohnsitz = orderedItemList[i];

                        // A null IsSMBSWohnsitz counts as false, so the entry is checked against
                        // the foreign parameters.
                        WohnsitzParameterAngaben usedParmAngaben = curWohnsitz.IsSMBSWohnsitz.GetValueOrDefault()
                            ? smbsWohnsitzAngaben
                            : ausWohnsitzAngaben;

                        // If the chosen parameter set is missing, that entry is dropped while
                        // other entries may still be written.
                        if (usedParmAngaben != null)
                        {
                            Date storeFromDate = usedParmAngaben.StartNettospeicherung;
                            int storeBefore = usedParmAngaben.NichtSpeichernBisMonate;

                            // The cutoff is recomputed per entry because SMBS and foreign entries
                            // can use different parameter sets.
                            YearMonth smallestNoStoreDate = new YearMonth(storeFromDate);

                            if (curWohnsitz.VonDatum != null)
                            {
                                if (curWohnsitz.BisDatum != null)
                                {
                                    YearMonth toDate = (YearMonth)curWohnsitz.BisDatum;
                                    YearMonth fromDate = (YearMonth)curWohnsitz.VonDatum;

                                    // Same three-part window test as for German residences. With
                                    // storeBefore 1 and a start of 2012-05, any end after 2012-05
                                    // passes, provided it also reaches the cutoff month.
                                    if (toDate >= fromDate &&
                                        toDate >= smallestNoStoreDate &&
                                        fromDate.AddMonths(storeBefore - 1) < toDate)
                                    {
                                        // As in the German path, the written start comes from
                                        // GrowToMin of the start and the cutoff month.
                                        YearMonth smDate = YearMonth.GrowToMin(fromDate, smallestNoStoreDate).Value;

                                        tWohnsitzAus wohn = new tWohnsitzAus();
                                        wohn.DauerBis = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(toDate);
                                        wohn.DauerVon = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(smDate);
                                        wohn.Staat = new tStaat();
                                        wohn.Staat.Key = curWohnsitz.Staat != null ? curWohnsitz.Staat.Key : "";
                                        wohn.Staat.Value = curWohnsitz.StaatText;
                                        wohn.Wohnort = new tAdresseBase();
                                        // Unlike Ort and Strasse, a null Hausnummer or
                                        // Postleitzahl is written as an empty string.
                                        wohn.Wohnort.Hausnummer = curWohnsitz.Hausnummer ?? "";
                                        wohn.Wohnort.Ort = curWohnsitz.Ort;
                                        wohn.Wohnort.Plz = curWohnsitz.Postleitzahl ?? "";
                                        wohn.Wohnort.Strasse = curWohnsitz.Strasse;

                                        resultList.Add(wohn);
                                    }
                                }
                            }
                        }
                    }
                }

                // Assigned whenever auslandsWohnsitze is non-null, even if the loop added nothing.
                xml.WohnsitzeAusListe = resultList.ToArray();
            }
        }

        /// <summary>
        /// Overload for the partner's container type tmbPWohnsitzeAus; apart from the target type
        /// its logic matches the overload above, so the filter rules must be changed in both.
        /// </summary>
        private static void WohnsitzeAuslandToWohnsitzeAus(
            IWohnsitzAuslandModel mod,
            List<WohnsitzAuslandItem> auslandsWohnsitze,
            tmbPWohnsitzeAus xml)
        {
            if (auslandsWohnsitze != null)
            {
                List<WohnsitzAuslandItem> orderedItemList = new List<WohnsitzAuslandItem>(auslandsWohnsitze);
                orderedItemList.Sort(WohnsitzAuslandItem.CompareForNormalReport);

                List<tWohnsitzAus> resultList = new List<tWohnsitzAus>();

                // The partner's declaration object passed in decides the parameters through its
                // IstLebenspartnerWohnsitz flag, negated as in the main-person overload.
                WohnsitzLueckenPruefer lueckenPruefer = DocumentModel.GetWohnsitzLueckenPruefer(mod, !mod.IstLebenspartnerWohnsitz);
                WohnsitzParameterAngaben ausWohnsitzAngaben = lueckenPruefer != null ? lueckenPruefer.AngabenAusland : null;
                WohnsitzParameterAngaben smbsWohnsitzAngaben = lueckenPruefer != null ? lueckenPruefer.AngabenSMBS : null;

                if (lueckenPruefer != null)
                {
                    for (int i = 0; i < orderedItemList.Count; i++)
                    {
                        WohnsitzAuslandItem curWohnsitz = orderedItemList[i];

                        WohnsitzParameterAngaben usedParmAngaben = curWohnsitz.IsSMBSWohnsitz.GetValueOrDefault()
                            ? smbsWohnsitzAngaben
                            : ausWohnsitzAngaben;

                        if (usedParmAngaben != null)
                        {
                            Date storeFromDate = usedParmAngaben.StartNettospeicherung;
                            int storeBefore = usedParmAngaben.NichtSpeichernBisMonate;

                            YearMonth smallestNoStoreDate = new YearMonth(storeFromDate);

                            if (curWohnsitz.VonDatum != null)
                            {
                                if (curWohnsitz.BisDatum != null)
                                {
                                    YearMonth toDate = (YearMonth)curWohnsitz.BisDatum;
                                    YearMonth fromDate = (YearMonth)curWohnsitz.VonDatum;

                                    if (toDate >= fromDate &&
                                        toDate >= smallestNoStoreDate &&
                                        fromDate.AddMonths(storeBefore - 1) < toDate)
                                    {
                                        YearMonth smDate = YearMonth.GrowToMin(fromDate, smallestNoStoreDate).Value;

                                        tWohnsitzAus wohn = new tWohnsitzAus();
                                        wohn.DauerBis = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(toDate);
                                        wohn.DauerVon = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(smDate);
                                        wohn.Staat = new tStaat();
                                        wohn.Staat.Key = curWohnsitz.Staat != null ? curWohnsitz.Staat.Key : "";
                                        wohn.Staat.Value = curWohnsitz.StaatText;
                                        wohn.Wohnort = new tAdresseBase();
                                        wohn.Wohnort.Hausnummer = curWohnsitz.Hausnummer ?? "";
                                        wohn.Wohnort.Ort = curWohnsitz.Ort;
                                        wohn.Wohnort.Plz = curWohnsitz.Postleitzahl ?? "";
                                        wohn.Wohnort.Strasse = curWohnsitz.Strasse;

                                        resultList.Add(wohn);
                                    }
                                }
                            }
                        }
                    }
                }

                // Receives tWohnsitzAus entries built the same way as for the main person,
                // null-to-empty rules included.
                xml.WohnsitzeAusListe = resultList.ToArray();
            }
        }

		/// <summary>
		/// Maps the seven listed DeclarationCheckKind values one-to-one onto tInspectionType.
		/// </summary>
		private static tInspectionType DeclarationPersonKindToInspectionType(DeclarationCheckKind kind)
		{
            tInspectionType res = tInspectionType.Undef;

            switch (kind)
            {
                case DeclarationCheckKind.Ue1:
                    res = tInspectionType.Ue1;
                    break;
                case DeclarationCheckKind.Ue2:
                    res = tInspectionType.Ue2;
                    break;
                case DeclarationCheckKind.Ue2Erg:
                    res = tInspectionType.Ue2Erg;
                    break;
                case DeclarationCheckKind.Ue2Sabotage:
                    res = tInspectionType.Ue2Sabotage;
                    break;
                case DeclarationCheckKind.Ue3:
                    res = tInspectionType.Ue3;
                    break;
                case DeclarationCheckKind.Ue3Erg:
                    res = tInspectionType.Ue3Erg;
                    break;
                case DeclarationCheckKind.Ue3IE:
                    res = tInspectionType.Ue3IE;
                    break;

                // Any kind not listed above keeps the initial Undef.
                default:
                    break;
            }

            return res;
		}

        /// <summary>
        /// Maps the six listed DeclarationPersonKind values one-to-one onto tInspectionPerson.
        /// </summary>
        private static tInspectionPerson DeclarationPersonKindToInspectionPerson(DeclarationPersonKind kind)
        {
            tInspectionPerson res = tInspectionPerson.Undef;

            switch (kind)
            {
                case DeclarationPersonKind.Soldier:
                    res = tInspectionPerson.Soldier;
                    break;
                case DeclarationPersonKind.EmployeeOrOfficial:
                    res = tInspectionPerson.EmployeeOrOfficial;
                    break;
                case DeclarationPersonKind.VoluntaryMilitaryService:
                    res = tInspectionPerson.VoluntaryMilitaryService;
                    break;
                case DeclarationPersonKind.Other:
                    res = tInspectionPerson.Other;
                    break;
                case DeclarationPersonKind.MADEmployee:
                    res = tInspectionPerson.MADEmployee;
                    break;
                case DeclarationPersonKind.BasicMilitaryService:
                    res = tInspectionPerson.BasicMilitaryService;
                    break;

                // Unlisted person kinds fall through to Undef rather than throwing.
                default:
                    break;
            }

            return res;
        }

		/// <summary>
		/// Male, Female and Diverse map to Maennlich, Weiblich and Divers; every other Sex value
		/// yields Undef.
		/// </summary>
		private static tGeschlecht SexToGeschlecht(Sex sex)
		{
            tGeschlecht res = tGeschlecht.Undef;

            switch (sex)
            {
                case Sex.Male:
                    res = tGeschlecht.Maennlich;
                    break;
                case Sex.Female:
                    res = tGeschlecht.Weiblich;
                    break;
                case Sex.Diverse:
                    res = tGeschlecht.Divers;
                    break;

                default:
                    break;
            }

            return res;
		}

        #endregion Conversion XSD <-> Intern
    }
}
