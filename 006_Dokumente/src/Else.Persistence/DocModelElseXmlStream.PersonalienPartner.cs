/*
 * Copies personal data in both directions between the domain models (the Ue1, Ue23 and partner
 * interfaces) and the XML serialization classes tbPPersonalien and tmbPPersonalien. The Ue1 and
 * Ue23 writers and readers handle their own few fields and then delegate to the shared bPmbP
 * routines, which in turn hand off to the common-model routine. The partner pair does all of its
 * mapping itself and calls only the Ident and Namen helpers. Its hasMbp flag decides whether
 * identity-card, occupation and employer fields are mapped at all. The writers expect Sonstiges,
 * Ident, Namen and Arbeitgeber to exist on the target, while the readers skip sections that are
 * null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.XPath;

using Else.Model.Types;
using Else.Model.MasterData;
using Else.Base;
using Else.Base.Model;
using Else.Base.MasterData;
using Else.Model.Interfaces;
using Else.Model;
using Else.Model.Items;

namespace Else.Persistence
{
	// Interfaces von PersoDocument auf xml serialisierungsklasse
    public partial class DocModelElseXmlStream
    {
        /// <summary>
        /// Writes the Ue1 child count first, then the shared bPmbP fields; the caller must supply
        /// pers with Sonstiges already created.
        /// </summary>
        private static void PersonalienUe1ModelToPersonalien(IPersonalienUe1Model ue1Model, Else.Xsd.tbPPersonalien pers)
        {
            // The Specified flag follows the XmlSerializer convention for optional value-type
            // elements, so a null count makes the AnzahlKinder element be left out instead of
            // written as 0.
            pers.Sonstiges.AnzahlKinderSpecified = ue1Model.AnzahlKinder.HasValue;
            if (ue1Model.AnzahlKinder.HasValue)
                pers.Sonstiges.AnzahlKinder = (ushort)ue1Model.AnzahlKinder.Value;

            // The shared part runs after the Ue1-specific field and writes Sonstiges again; it
            // does not touch AnzahlKinder, so the count set here survives.
            PersonalienbPmbPCommonModelToPersonalien(ue1Model, pers);
        }

        /// <summary>
        /// The reverse of the Ue1 writer: reads the child count, then the shared bPmbP fields.
        /// </summary>
        private static void PersonalienToPersonalienUe1Model(Else.Xsd.tbPPersonalien pers, IPersonalienUe1Model ue1Model)
        {
            if (pers.Sonstiges != null)
            {
                // Resetting to null before checking Specified means a document without the element
                // clears an earlier count instead of keeping it; if Sonstiges itself is missing,
                // the model keeps its current count.
                ue1Model.AnzahlKinder = null;
                if (pers.Sonstiges.AnzahlKinderSpecified)
                    ue1Model.AnzahlKinder = pers.Sonstiges.AnzahlKinder;
            }

            // The common fields are read after the child count, the same order as when writing.
            PersonalienToPersonalienbPmbPCommonModel(pers, ue1Model);
        }

        /// <summary>
        /// The Ue23 variant adds identity-card number, issuing authority and issue date to the Ue1
        /// mapping; pers.Ident must already exist.
        /// </summary>
        private static void PersonalienUe23ModelToPersonalien(IPersonalienUe23Model ue23Model, Else.Xsd.tbPPersonalien pers)
        {
            pers.Ident.AusweisNr = ue23Model.AusweisNummerText;
            pers.Ident.AusstellendeBehoerde = ue23Model.AusstellendeBehoerde;
            // The date is stored as a string; the helper turns an empty model date into the form
            // that StringToTypeDateOrEmpty reads back.
            pers.Ident.Ausstellungsdatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(ue23Model.Ausstellungsdatum);

            pers.Sonstiges.AnzahlKinderSpecified = ue23Model.AnzahlKinder.HasValue;
            if (ue23Model.AnzahlKinder.HasValue)
                pers.Sonstiges.AnzahlKinder = (ushort)ue23Model.AnzahlKinder.Value;

            PersonalienbPmbPCommonModelToPersonalien(ue23Model, pers);
        }

        /// <summary>
        /// Reads the Ue23 identity-card data and child count, then the shared bPmbP fields.
        /// </summary>
        private static void PersonalienToPersonalienUe23Model(Else.Xsd.tbPPersonalien pers, IPersonalienUe23Model ue23Model)
        {
            // Without an Ident section the three card fields on the model are left as they were,
            // not cleared.
            if (pers.Ident != null)
            {
                ue23Model.AusweisNummerText = pers.Ident.AusweisNr;
                ue23Model.AusstellendeBehoerde = pers.Ident.AusstellendeBehoerde;
                ue23Model.Ausstellungsdatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(pers.Ident.Ausstellungsdatum);
            }

            if (pers.Sonstiges != null)
            {
                // Same reset-then-read pattern as the Ue1 reader, so a missing AnzahlKinder
                // element gives null.
                ue23Model.AnzahlKinder = null;
                if (pers.Sonstiges.AnzahlKinderSpecified)
                    ue23Model.AnzahlKinder = pers.Sonstiges.AnzahlKinder;
            }

            PersonalienToPersonalienbPmbPCommonModel(pers, ue23Model);
        }

        /// <summary>
        /// Writes a partner model into tmbPPersonalien without using the bPmbP helper; hasMbp
        /// controls whether identity-card, occupation and employer data are written.
        /// </summary>
        private static void PersonalienLebenspartnerModelToPersonalien(IPersonalienLebenspartnerModel partnerModel, Else.Xsd.tmbPPersonalien pers, bool hasMbp)
        {
            pers.Entfaellt = partnerModel.Entfaellt;
            // Confirmation objects are reduced to their Confirmed flag; the reader writes the flag
            // back into the existing confirmation objects on the model.
            pers.PartnerOhneDatenBestaetigt = partnerModel.PartnerOhneDatenConfirmed.Confirmed;

            pers.Sonstiges.JahrFotoSpecified = partnerModel.JahrDesFotos.HasValue;
            if (partnerModel.JahrDesFotos.HasValue)
                pers.Sonstiges.JahrFoto = (ushort)partnerModel.JahrDesFotos.Value;

            pers.Sonstiges.FotoHinweisBestaetigt = partnerModel.PictureRequiredConfirmed.Confirmed;
            if (pers.Sonstiges != null)
            {
                // Each marital-status flag is copied one to one; the reader maps a missing value
                // back to false with ?? false.
                pers.Sonstiges.FamilienstandGemeinschaft = partnerModel.FamilienstandGemeinschaft;
                pers.Sonstiges.FamilienstandGeschieden = partnerModel.FamilienstandGeschieden;
                pers.Sonstiges.FamilienstandGetrennt = partnerModel.FamilienstandGetrennt;
                pers.Sonstiges.FamilienstandLebenspartnerschaft = partnerModel.FamilienstandLebenspartnerschaft;
                pers.Sonstiges.FamilienstandLedig = partnerModel.FamilienstandLedig;
                pers.Sonstiges.FamilienstandVerheiratet = partnerModel.FamilienstandVerheiratet;
                pers.Sonstiges.FamilienstandVerwitwet = partnerModel.FamilienstandVerwitwet;
                pers.Sonstiges.FamilienstandLebenspartnerVerstorben = partnerModel.FamilienstandLebenspartnerVerstorben;
            }

            pers.Ident.PersonalNr = partnerModel.PersonalNummer;
            // A fresh tPK replaces any PK object already on Ident, so only the short birth date is
            // carried over.
            pers.Ident.PK = new Xsd.tPK();
            pers.Ident.PK.GebDatumKurz = partnerModel.GeburtsDatumPKText;

            // When hasMbp is false the card, occupation and employer fields of pers keep whatever
            // they held before this call.
            if (hasMbp)
            {
                pers.Ident.AusweisNr = partnerModel.AusweisNummerText;
                pers.Ident.AusstellendeBehoerde = partnerModel.AusstellendeBehoerde;
                pers.Ident.Ausstellungsdatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(partnerModel.Ausstellungsdatum);

                pers.Beruf = partnerModel.Beruf;
                pers.MDBeruf = DocModelCommonXmlStream.MDValueToString(partnerModel.MDBeruf);
                pers.Dienstgrad = partnerModel.Dienstgrad;
                // Employer data is written only when the caller has created the Arbeitgeber
                // object; otherwise it is dropped without an error.
                if (pers.Arbeitgeber != null)
                {
                    pers.Arbeitgeber.Arbeitgeber = partnerModel.Arbeitgeber;
                    pers.Arbeitgeber.ArbeitgeberLand = DocModelCommonXmlStream.MDValueToString(partnerModel.ArbeitgeberLand);
                    pers.Arbeitgeber.ArbeitgeberLandText = partnerModel.ArbeitgeberLandText;
                    pers.Arbeitgeber.ArbeitgeberTelefon = partnerModel.ArbeitgeberTelefon;
                    pers.Arbeitgeber.ArbeitgeberEmail = partnerModel.ArbeitgeberEmail;
                }
            }

            // The array is sized to the list and filled index by index. For example, two
            // nationalities give StaatsAng[0] and StaatsAng[1]. A null list leaves the XML array
            // unassigned, and an empty list gives a zero-length array.
            if (partnerModel.Staatsangehoerigkeiten != null)
            {
                pers.Sonstiges.StaatsAng = new Xsd.tStaatsAng[partnerModel.Staatsangehoerigkeiten.Count];
                for (int i = 0; i < partnerModel.Staatsangehoerigkeiten.Count; i++)
                {
                    NationalityItem nationality = partnerModel.Staatsangehoerigkeiten[i];
                    pers.Sonstiges.StaatsAng[i] = new Xsd.tStaatsAng();
                    pers.Sonstiges.StaatsAng[i].StaatsAng = DocModelCommonXmlStream.MDValueToString(nationality.Nationality);
                    pers.Sonstiges.StaatsAng[i].StaatsAngText = nationality.NationalityText;
                    // The status enum is stored as its PZD ID; the reader turns it back with
                    // GetEnumByPZDId.
                    pers.Sonstiges.StaatsAng[i].StaatStatus = PZDIdAttribute.GetPZDId(nationality.Status);
                    pers.Sonstiges.StaatsAng[i].StaatsAngBemerkung = nationality.Bemerkung;
                    pers.Sonstiges.StaatsAng[i].NachbearbeitungErforderlich = nationality.BemerkungNachbearbeitungErforderlich;
                }
            }

            // Unlike in the bPmbP writer, the "no former nationalities" flag is written whether or
            // not the list is null.
            pers.Sonstiges.FruehereStaatsAngKeine = partnerModel.KeineFrueherenStaatsangehoerigkeiten;
            if (partnerModel.FruehereStaatsangehoerigkeiten != null)
            {
                pers.Sonstiges.FruehereStaatsAng = new Xsd.tStaatsAng[partnerModel.FruehereStaatsangehoerigkeiten.Count];
                for (int i = 0; i < partnerModel.FruehereStaatsangehoerigkeiten.Count; i++)
                {
                    NationalityItem nationality = partnerModel.FruehereStaatsangehoerigkeiten[i];
                    pers.Sonstiges.FruehereStaatsAng[i] = new Xsd.tStaatsAng();
                    pers.Sonstiges.FruehereStaatsAng[i].StaatsAng = DocModelCommonXmlStream.MDValueToString(nationality.Nationality);
                    pers.Sonstiges.FruehereStaatsAng[i].StaatsAngText = nationality.NationalityText;
                    pers.Sonstiges.FruehereStaatsAng[i].StaatStatus = PZDIdAttribute.GetPZDId(nationality.Status);
                    pers.Sonstiges.FruehereStaatsAng[i].StaatsAngBemerkung = nationality.Bemerkung;
                    pers.Sonstiges.FruehereStaatsAng[i].NachbearbeitungErforderlich = nationality.BemerkungNachbearbeitungErforderlich;
                }
            }

            // Gender goes through the shared SexToGeschlecht mapping; GeschlechtToSex in the
            // reader is its counterpart.
            pers.Geschlecht = DocModelCommonXmlStream.SexToGeschlecht(partnerModel.Geschlecht);

            pers.OrtAbweichendBestaetigt = partnerModel.CityNotFromListConfirmed.Confirmed;
            pers.NationalitaetUngleichGebBestaetigt = partnerModel.NationalityDiffersFromBirthStateConfirmed.Confirmed;

            // Former first names follow the same pattern as the nationality arrays: the flag is
            // always written, and the array is built only from a non-null list.
            pers.Namen.VornamenFrueherKeine = partnerModel.KeineFruehereVornamen;
            if (partnerModel.FruehereVornamen != null)
            {
                pers.Namen.VornamenFrueher = new Xsd.tVornameFrueher[partnerModel.FruehereVornamen.Count];
                for (int i = 0; i < partnerModel.FruehereVornamen.Count; i++)
                {
                    FruehererVornameItem fruehererVorname = partnerModel.FruehereVornamen[i];
                    pers.Namen.VornamenFrueher[i] = new Xsd.tVornameFrueher();
                    pers.Namen.VornamenFrueher[i].VornameFrueher = fruehererVorname.Vorname;
                }
            }
            pers.Namen.DoktorTitel = partnerModel.DoktorTitel;

            // The common identity and name fields are written last, after the partner-specific
            // ones.
            PersonalienCommonModelToIdent(partnerModel, pers.Ident);
            NamenModelToNamen(partnerModel, pers.Namen);
        }

        /// <summary>
        /// Reads tmbPPersonalien back into a partner model; hasMbp must match the value used when
        /// writing, or the card, occupation and employer fields are not read.
        /// </summary>
        private static void PersonalienToPersonalienLebenspartnerModel(Else.Xsd.tmbPPersonalien pers, IPersonalienLebenspartnerModel partnerModel, bool hasMbp)
        {
            partnerModel.Entfaellt = pers.Entfaellt;
            partnerModel.PartnerOhneDatenConfirmed.Confirmed = pers.PartnerOhneDatenBestaetigt;
            // The photo year is cleared even when Sonstiges is missing, so a partner without that
            // section ends up with no year.
            partnerModel.JahrDesFotos = null;
            if (pers.Sonstiges != null)
            {
                if (pers.Sonstiges.JahrFotoSpecified)
                    partnerModel.JahrDesFotos = pers.Sonstiges.JahrFoto;
                partnerModel.PictureRequiredConfirmed.Confirmed = pers.Sonstiges.FotoHinweisBestaetigt;
                // A missing marital-status value in the XML reads as false, so the model flags are
                // never left null or stale when Sonstiges is present.
                partnerModel.FamilienstandGemeinschaft = pers.Sonstiges.FamilienstandGemeinschaft ?? false;
                partnerModel.FamilienstandGeschieden = pers.Sonstiges.FamilienstandGeschieden ?? false;
                partnerModel.FamilienstandGetrennt = pers.Sonstiges.FamilienstandGetrennt ?? false;
                partnerModel.FamilienstandLebenspartnerschaft = pers.Sonstiges.FamilienstandLebenspartnerschaft ?? false;
                partnerModel.FamilienstandLedig = pers.Sonstiges.FamilienstandLedig ?? false;
                partnerModel.FamilienstandVerheiratet = pers.Sonstiges.FamilienstandVerheiratet ?? false;
                partnerModel.FamilienstandVerwitwet = pers.Sonstiges.FamilienstandVerwitwet ?? false;
                partnerModel.FamilienstandLebenspartnerVerstorben = pers.Sonstiges.FamilienstandLebenspartnerVerstorben ?? false;
            }

            if (pers.Ident != null)
            {
                partnerModel.PersonalNummer = pers.Ident.PersonalNr;
                // The short birth date is taken from PK, which the writer always creates next to
                // PersonalNr.
                partnerModel.GeburtsDatumPKText = pers.Ident.PK.GebDatumKurz;
            }

            // Identity-card data is read only when both hasMbp is set and Ident exists; occupation
            // and employer need only hasMbp.
            if (hasMbp)
            {
                if (pers.Ident != null)
                {
                    partnerModel.AusweisNummerText = pers.Ident.AusweisNr;
                    partnerModel.AusstellendeBehoerde = pers.Ident.AusstellendeBehoerde;
                    partnerModel.Ausstellungsdatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(pers.Ident.Ausstellungsdatum);
                }

                partnerModel.Beruf = pers.Beruf;
                // The generic master-data value from StringToMDValue is cast to MDLocalizedText,
                // the type MDBeruf holds on the model.
                partnerModel.MDBeruf = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(pers.MDBeruf);
                partnerModel.Dienstgrad = pers.Dienstgrad;
                if (pers.Arbeitgeber != null)
                {
                    partnerModel.Arbeitgeber = pers.Arbeitgeber.Arbeitgeber;
                    // The stored country code is converted to an MDState and passed with the
                    // stored country text to FixStateFromStateText; the result of that call is
                    // what the model receives.
                    partnerModel.ArbeitgeberLand = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(pers.Arbeitgeber.ArbeitgeberLand)), pers.Arbeitgeber.ArbeitgeberLandText);
                    partnerModel.ArbeitgeberLandText = pers.Arbeitgeber.ArbeitgeberLandText;
                    partnerModel.ArbeitgeberTelefon = pers.Arbeitgeber.ArbeitgeberTelefon;
                    partnerModel.ArbeitgeberEmail = pers.Arbeitgeber.ArbeitgeberEmail;
                }
            }

            // Both nationality lists are replaced with new lists, so any entries already on the
            // model are discarded before reading.
            partnerModel.Staatsangehoerigkeiten = new List<NationalityItem>();
            if (pers.Sonstiges != null)
                partnerModel.KeineFrueherenStaatsangehoerigkeiten = pers.Sonstiges.FruehereStaatsAngKeine;
            partnerModel.FruehereStaatsangehoerigkeiten = new List<NationalityItem>();
            if (pers.Sonstiges != null && pers.Sonstiges.StaatsAng != null)
            {
                foreach (Xsd.tStaatsAng staats in pers.Sonstiges.StaatsAng)
                {
                    NationalityItem item = new NationalityItem();
                    // As with the employer country, the nationality code is converted and then
                    // passed with its text to FixStateFromCitizenShipText.
                    item.Nationality = MDState.FixStateFromCitizenShipText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(staats.StaatsAng)), staats.StaatsAngText);
                    // The stored text is only used as input to the fix-up above and is not kept on
                    // the item.
                    item.NationalityText = null;
                    item.Status = PZDIdAttribute.GetEnumByPZDId<NationalityStatus>(staats.StaatStatus);
                    item.Bemerkung = staats.StaatsAngBemerkung;
                    item.BemerkungNachbearbeitungErforderlich = staats.NachbearbeitungErforderlich;
                    item.ParentModel = partnerModel;
                    // An entry in the current-nationality array whose status is Formerly moves to
                    // the former list, but unlike entries read from FruehereStaatsAng it is not
                    // flagged IsFormerNationality.
                    if (item.Status.Equals(NationalityStatus.Formerly))
                        partnerModel.FruehereStaatsangehoerigkeiten.Add(item);
                    else
                        partnerModel.Staatsangehoerigkeiten.Add(item);
                }
            }
            if (pers.Sonstiges != null && pers.Sonstiges.FruehereStaatsAng != null)
            {
                foreach (Xsd.tStaatsAng staats in pers.Sonstiges.FruehereStaatsAng)
                {
                    NationalityItem item = new NationalityItem();
                    item.Nationality = MDState.FixStateFromCitizenShipText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(staats.StaatsAng)), staats.StaatsAngText);
                    item.NationalityText = null;
                    item.Status = PZDIdAttribute.GetEnumByPZDId<NationalityStatus>(staats.StaatStatus);
                    item.Bemerkung = staats.StaatsAngBemerkung;
                    item.BemerkungNachbearbeitungErforderlich = staats.NachbearbeitungErforderlich;
                    item.ParentModel = partnerModel;
                    // Every entry from the FruehereStaatsAng array is marked as a former
                    // nationality and added to the former list, whatever its status.
                    item.IsFormerNationality = true;
                    partnerModel.FruehereStaatsangehoerigkeiten.Add(item);
                }
            }

            partnerModel.Geschlecht = DocModelCommonXmlStream.GeschlechtToSex(pers.Geschlecht);

            partnerModel.CityNotFromListConfirmed.Confirmed = pers.OrtAbweichendBestaetigt;
            partnerModel.NationalityDiffersFromBirthStateConfirmed.Confirmed = pers.NationalitaetUngleichGebBestaetigt;

            // Without a Namen section, the former first names, their "none" flag and the doctor
            // title keep their previous model values, and NamenToNamenModel is skipped.
            if (pers.Namen != null)
            {
                partnerModel.KeineFruehereVornamen = pers.Namen.VornamenFrueherKeine;
                partnerModel.FruehereVornamen = new List<FruehererVornameItem>();
                if (pers.Namen.VornamenFrueher != null)
                {
                    foreach (Xsd.tVornameFrueher vorname in pers.Namen.VornamenFrueher)
                    {
                        FruehererVornameItem item = new FruehererVornameItem();
                        item.Vorname = vorname.VornameFrueher;
                        item.ParentModel = partnerModel;
                        partnerModel.FruehereVornamen.Add(item);
                    }
                }
                partnerModel.DoktorTitel = pers.Namen.DoktorTitel;
            }

            // The common identity fields are read last, matching the writer's order.
            IdentToPersonalienCommonModel(pers.Ident, partnerModel);
            if (pers.Namen != null)
                NamenToNamenModel(pers.Namen, partnerModel);
        }

        /// <summary>
        /// Shared writer for the Ue1 and Ue23 models: fills Sonstiges, gender, Ident, occupation,
        /// employer, nationalities and first names, then hands off to the common writer. Sonstiges,
        /// Ident, Arbeitgeber and Namen must already exist on pers.
        /// </summary>
        private static void PersonalienbPmbPCommonModelToPersonalien(IPersonalienbPmbPCommonModel persModel, Else.Xsd.tbPPersonalien pers)
        {
            // Sonstiges
            pers.Sonstiges.JahrFotoSpecified = persModel.JahrDesFotos.HasValue;
            if (persModel.JahrDesFotos.HasValue)
                pers.Sonstiges.JahrFoto = (ushort)persModel.JahrDesFotos.Value;
            pers.Sonstiges.FotoHinweisBestaetigt = persModel.PictureRequiredConfirmed.Confirmed;
            pers.Sonstiges.FamilienstandGemeinschaft = persModel.FamilienstandGemeinschaft;
            pers.Sonstiges.FamilienstandGeschieden = persModel.FamilienstandGeschieden;
            pers.Sonstiges.FamilienstandGetrennt = persModel.FamilienstandGetrennt;
            pers.Sonstiges.FamilienstandLebenspartnerschaft = persModel.FamilienstandLebenspartnerschaft;
            pers.Sonstiges.FamilienstandLedig = persModel.FamilienstandLedig;
            pers.Sonstiges.FamilienstandVerheiratet = persModel.FamilienstandVerheiratet;
            pers.Sonstiges.FamilienstandVerwitwet = persModel.FamilienstandVerwitwet;
            pers.Sonstiges.FamilienstandLebenspartnerVerstorben = persModel.FamilienstandLebenspartnerVerstorben;

            // Gender is written here for bPmbP documents; the partner writer does the same itself.
            pers.Geschlecht = DocModelCommonXmlStream.SexToGeschlecht(persModel.Geschlecht);

            // Ident
            pers.Ident.PersonalNr = persModel.PersonalNummer;
            // As in the partner writer, a new PK object replaces any existing one and holds only
            // the short birth date.
            pers.Ident.PK = new Xsd.tPK();
            pers.Ident.PK.GebDatumKurz = persModel.GeburtsDatumPKText;

            // Beruf
            pers.Beruf = persModel.Beruf;
            pers.MDBeruf = DocModelCommonXmlStream.MDValueToString(persModel.MDBeruf);
            pers.Dienstgrad = persModel.Dienstgrad;
            // Employer fields are written without the null check the partner writer uses, so
            // Arbeitgeber must be present on pers.
            pers.Arbeitgeber.Arbeitgeber = persModel.Arbeitgeber;
            pers.Arbeitgeber.ArbeitgeberLand = DocModelCommonXmlStream.MDValueToString(persModel.ArbeitgeberLand);
            pers.Arbeitgeber.ArbeitgeberLandText = persModel.ArbeitgeberLandText;
            pers.Arbeitgeber.ArbeitgeberTelefon = persModel.ArbeitgeberTelefon;
            pers.Arbeitgeber.ArbeitgeberEmail = persModel.ArbeitgeberEmail;

            // Namen ist im gemeinsamen CommonPart

            // Staatsangehörigkeiten
            if (persModel.Staatsangehoerigkeiten != null)
            {
                // The array is built from a non-null list with one tStaatsAng per entry at the
                // same index, for example three nationalities give indices 0 to 2.
                pers.Sonstiges.StaatsAng = new Xsd.tStaatsAng[persModel.Staatsangehoerigkeiten.Count];
                for (int i = 0; i < persModel.Staatsangehoerigkeiten.Count; i++)
                {
                    NationalityItem nationality = persModel.Staatsangehoerigkeiten[i];
                    pers.Sonstiges.StaatsAng[i] = new Xsd.tStaatsAng();
                    pers.Sonstiges.StaatsAng[i].StaatsAng = DocModelCommonXmlStream.MDValueToString(nationality.Nationality);
                    pers.Sonstiges.StaatsAng[i].StaatsAngText = nationality.NationalityText;
                    pers.Sonstiges.StaatsAng[i].StaatStatus = PZDIdAttribute.GetPZDId(nationality.Status);
                    pers.Sonstiges.StaatsAng[i].StaatsAngBemerkung = nationality.Bemerkung;
                    pers.Sonstiges.StaatsAng[i].NachbearbeitungErforderlich = nationality.BemerkungNachbearbeitungErforderlich;
                }
            }

            // Frühere Staatsangehörigkeiten (Familiennamen im CommonPart)
            if (persModel.FruehereStaatsangehoerigkeiten != null)
            {
                // Here the "no former nationalities" flag is written only when the former list is
                // non-null; a null list leaves both the flag and the array as they were on pers.
                pers.Sonstiges.FruehereStaatsAngKeine = persModel.KeineFrueherenStaatsangehoerigkeiten;
                pers.Sonstiges.FruehereStaatsAng = new Xsd.tStaatsAng[persModel.FruehereStaatsangehoerigkeiten.Count];
                for (int i = 0; i < persModel.FruehereStaatsangehoerigkeiten.Count; i++)
                {
                    NationalityItem nationality = persModel.FruehereStaatsangehoerigkeiten[i];
                    pers.Sonstiges.FruehereStaatsAng[i] = new Xsd.tStaatsAng();
                    pers.Sonstiges.FruehereStaatsAng[i].StaatsAng = DocModelCommonXmlStream.MDValueToString(nationality.Nationality);
                    pers.Sonstiges.FruehereStaatsAng[i].StaatsAngText = nationality.NationalityText;
                    pers.Sonstiges.FruehereStaatsAng[i].StaatStatus = PZDIdAttribute.GetPZDId(nationality.Status);
                    pers.Sonstiges.FruehereStaatsAng[i].StaatsAngBemerkung = nationality.Bemerkung;
                    pers.Sonstiges.FruehereStaatsAng[i].NachbearbeitungErforderlich = nationality.BemerkungNachbearbeitungErforderlich;
                }
            }

            // Bestätigungen für Nationalität/Staatsangehrigkeit und nicht aus Liste
            pers.OrtAbweichendBestaetigt = persModel.CityNotFromListConfirmed.Confirmed;
            pers.NationalitaetUngleichGebBestaetigt = persModel.NationalityDiffersFromBirthStateConfirmed.Confirmed;

            // Frühere Vornamen
            pers.Namen.VornamenFrueherKeine = persModel.KeineFruehereVornamen;
            if (persModel.FruehereVornamen != null)
            {
                pers.Namen.VornamenFrueher = new Xsd.tVornameFrueher[persModel.FruehereVornamen.Count];
                for (int i = 0; i < persModel.FruehereVornamen.Count; i++)
                {
                    FruehererVornameItem fruehererVorname = persModel.FruehereVornamen[i];
                    pers.Namen.VornamenFrueher[i] = new Xsd.tVornameFrueher();
                    pers.Namen.VornamenFrueher[i].VornameFrueher = fruehererVorname.Vorname;
                }
            }
            pers.Namen.DoktorTitel = persModel.DoktorTitel;

            // The common writer runs last and receives the whole pers, not only Ident and Namen as
            // in the partner writer.
            PersonalienCommonModelToPersonalien(persModel, pers);
        }
    }
}
