/*
 * Converts between the XSD-generated XML classes in the Xsd namespace and the document model
 * interfaces, in both directions, for personal data (Personalien, names, nationalities, birth
 * data) and for residence lists (Wohnsitze in Germany, the DDR address list and abroad). Every
 * pair of methods mirrors one section: the "…ToModel" direction builds fresh item lists and sets
 * each item's ParentModel, while the model-to-XML direction sizes arrays to the model list counts.
 * Master-data values travel as strings through DocModelCommonXmlStream, and enums travel as
 * identifiers through PZDIdAttribute. SerializeDocModel and DeserializeDocModel are the public
 * entry points; they wrap these mappings with XmlSerializer on the Xsd.ELSE root type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.Interfaces;
using Else.Base.MasterData;

namespace Else.Persistence
{
    public partial class DocModelElseXmlStream
    {

        #region Person

        ////////////////////////////////////////////////////////////////////
        //
        // Personalien
        //
        //
        private static void PersonalienToPersonalienbPmbPCommonModel(Xsd.tbPPersonalien pers, IPersonalienbPmbPCommonModel persModel)
        {
            //
            // Personalien
            //
            persModel.JahrDesFotos = null;
            // JahrFotoSpecified follows the XmlSerializer convention for optional value-type
            // elements, so the year is copied only when the element was actually present;
            // otherwise it stays null from the line above.
            if (pers.Sonstiges != null && pers.Sonstiges.JahrFotoSpecified)
            {
                persModel.JahrDesFotos = (int)pers.Sonstiges.JahrFoto;
            }

            // When Sonstiges is missing, the confirmation and all Familienstand flags keep
            // whatever value the model already had; they are not reset. Each nullable flag that is
            // absent in the XML becomes false.
            if (pers.Sonstiges != null)
            {
                persModel.PictureRequiredConfirmed.Confirmed = pers.Sonstiges.FotoHinweisBestaetigt;
                persModel.FamilienstandGemeinschaft = pers.Sonstiges.FamilienstandGemeinschaft ?? false;
                persModel.FamilienstandGeschieden = pers.Sonstiges.FamilienstandGeschieden ?? false;
                persModel.FamilienstandGetrennt = pers.Sonstiges.FamilienstandGetrennt ?? false;
                persModel.FamilienstandLebenspartnerschaft = pers.Sonstiges.FamilienstandLebenspartnerschaft ?? false;
                persModel.FamilienstandLedig = pers.Sonstiges.FamilienstandLedig ?? false;
                persModel.FamilienstandVerheiratet = pers.Sonstiges.FamilienstandVerheiratet ?? false;
                persModel.FamilienstandVerwitwet = pers.Sonstiges.FamilienstandVerwitwet ?? false;
                persModel.FamilienstandLebenspartnerVerstorben = pers.Sonstiges.FamilienstandLebenspartnerVerstorben ?? false;
            }

            // Reads Ident.PK without its own null check, so an Ident element is expected to carry
            // PK whenever it is present.
            persModel.Geschlecht = DocModelCommonXmlStream.GeschlechtToSex(pers.Geschlecht);
            if (pers.Ident != null)
            {
                persModel.PersonalNummer = pers.Ident.PersonalNr;
                persModel.GeburtsDatumPKText = pers.Ident.PK.GebDatumKurz;
            }
            //
            // Beruf
            //
            persModel.Beruf = pers.Beruf;
            // The master-data value parsed from the string is cast to MDLocalizedText, the type
            // the model property holds.
            persModel.MDBeruf = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(pers.MDBeruf);
            persModel.Dienstgrad = pers.Dienstgrad;

            //
            // Arbeitgeber
            //
            if (pers.Arbeitgeber != null)
            {
                persModel.Arbeitgeber = pers.Arbeitgeber.Arbeitgeber;
                // The stored country code is parsed, converted to an MDState and passed together
                // with the free-text country name to FixStateFromStateText. Its result becomes the
                // country, while the text itself is kept unchanged on the next line.
                persModel.ArbeitgeberLand = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(pers.Arbeitgeber.ArbeitgeberLand)), pers.Arbeitgeber.ArbeitgeberLandText);
                persModel.ArbeitgeberLandText = pers.Arbeitgeber.ArbeitgeberLandText;

                persModel.ArbeitgeberTelefon = pers.Arbeitgeber.ArbeitgeberTelefon;
                persModel.ArbeitgeberEmail = pers.Arbeitgeber.ArbeitgeberEmail;
            }

            //
            // Staatsangehörigkeiten
            //
            persModel.Staatsangehoerigkeiten = new List<NationalityItem>();
            if (pers.Sonstiges != null)
            {
                // KeineFrueherenStaatsangehoerigkeiten is assigned only when Sonstiges exists;
                // both nationality lists were just replaced with empty lists, so stale items never
                // survive a reload.
                persModel.KeineFrueherenStaatsangehoerigkeiten = pers.Sonstiges.FruehereStaatsAngKeine;
            }
            persModel.FruehereStaatsangehoerigkeiten = new List<NationalityItem>();
            // Entries from StaatsAng are split by status. For example, two entries with statuses
            // Formerly and another value put one item into FruehereStaatsangehoerigkeiten and one
            // into Staatsangehoerigkeiten.
            if (pers.Sonstiges != null && pers.Sonstiges.StaatsAng != null)
            {
                foreach (var pStaatsAng in pers.Sonstiges.StaatsAng)
                {
                    NationalityItem staatsangItem = new NationalityItem();
                    staatsangItem.Nationality = MDState.FixStateFromCitizenShipText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(pStaatsAng.StaatsAng)), pStaatsAng.StaatsAngText);
                    // The text is cleared because it is already used above to resolve Nationality
                    // through FixStateFromCitizenShipText.
                    staatsangItem.NationalityText = null; // veraltet
                    staatsangItem.Status = PZDIdAttribute.GetEnumByPZDId<NationalityStatus>(pStaatsAng.StaatStatus);
                    staatsangItem.Bemerkung = pStaatsAng.StaatsAngBemerkung;

                    staatsangItem.BemerkungNachbearbeitungErforderlich = pStaatsAng.NachbearbeitungErforderlich;
                    staatsangItem.ParentModel = persModel;

                    // Items routed to the former list here do not get IsFormerNationality set;
                    // only items coming from the FruehereStaatsAng array below do.
                    if (staatsangItem.Status.Equals(NationalityStatus.Formerly))
                    {
                        persModel.FruehereStaatsangehoerigkeiten.Add(staatsangItem);
                    }
                    else
                    {
                        persModel.Staatsangehoerigkeiten.Add(staatsangItem);
                    }
                }
            }
            // Every entry of FruehereStaatsAng goes to the former list regardless of its status.
            // For example, one Formerly entry in StaatsAng plus one entry here gives a former list
            // of two items, with only the second marked IsFormerNationality.
            if (pers.Sonstiges != null && pers.Sonstiges.FruehereStaatsAng != null)
            {
                foreach (var pStaatsAng in pers.Sonstiges.FruehereStaatsAng)
                {
                    NationalityItem staatsangItem = new NationalityItem();
                    staatsangItem.Nationality = MDState.FixStateFromCitizenShipText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(pStaatsAng.StaatsAng)), pStaatsAng.StaatsAngText);
                    staatsangItem.NationalityText = null; // veraltet
                    staatsangItem.Status = PZDIdAttribute.GetEnumByPZDId<NationalityStatus>(pStaatsAng.StaatStatus);
                    staatsangItem.Bemerkung = pStaatsAng.StaatsAngBemerkung;

                    staatsangItem.BemerkungNachbearbeitungErforderlich = pStaatsAng.NachbearbeitungErforderlich;
                    staatsangItem.ParentModel = persModel;

                    staatsangItem.IsFormerNationality = true;

                    persModel.FruehereStaatsangehoerigkeiten.Add(staatsangItem);
                }
            }

            // Sonstiges
            persModel.CityNotFromListConfirmed.Confirmed = pers.OrtAbweichendBestaetigt;
            // Both confirmation flags live on the Personalien element itself, not in Sonstiges, so
            // they are copied even when Sonstiges is absent.
            persModel.NationalityDiffersFromBirthStateConfirmed.Confirmed = pers.NationalitaetUngleichGebBestaetigt;

            //
            // Frühere Vornamen
            //
            persModel.KeineFruehereVornamen = pers.Namen.VornamenFrueherKeine;
            // pers.Namen is dereferenced directly above and below, so a Personalien element
            // without Namen cannot be read by this method.
            persModel.FruehereVornamen = new List<FruehererVornameItem>();
            if (pers.Namen.VornamenFrueher != null)
            {
                foreach (Xsd.tVornameFrueher pVornameFrueher in pers.Namen.VornamenFrueher)
                {
                    var vornameItem = new FruehererVornameItem();
                    vornameItem.Vorname = pVornameFrueher.VornameFrueher;
                    vornameItem.ParentModel = persModel;
                    persModel.FruehereVornamen.Add(vornameItem);
                }
            }

            persModel.DoktorTitel = pers.Namen.DoktorTitel;

            // common ...
            PersonalienToPersonalienCommonModel(pers, persModel);

        }

        /// <summary>
        /// Writes into pers.Ident and pers.Namen without creating them, so the caller must allocate
        /// both before calling.
        /// </summary>
        private static void PersonalienCommonModelToPersonalien(IPersonalienCommonModel persModel, Xsd.tbPPersonalien pers)
        {
            // Birth data, birth date and the WohnhaftInDDR flag go to Ident; names go to Namen.
            PersonalienCommonModelToIdent(persModel, pers.Ident);
            NamenModelToNamen(persModel, pers.Namen);
        }

        private static void PersonalienToPersonalienCommonModel(Xsd.tbPPersonalien pers, IPersonalienCommonModel persModel)
        {
            IdentToPersonalienCommonModel(pers.Ident, persModel);
            NamenToNamenModel(pers.Namen, persModel);
        }

        /// <summary>
        /// A new Geburtsdaten object is always created, replacing any existing one in ident.
        /// </summary>
        private static void PersonalienCommonModelToIdent(IPersonalienCommonModel persModel, Xsd.tIdentBase ident)
        {
            //
            // Geburtsdaten
            //
            ident.Geburtsdaten = new Xsd.tGeburtsort();
            ident.Geburtsdaten.Bundesland = DocModelCommonXmlStream.MDValueToString(persModel.Geburtsbundesland);
            ident.Geburtsdaten.Kreis = persModel.Geburtskreis;
            ident.Geburtsdaten.Ort = persModel.Geburtsort;
            ident.Geburtsdaten.Staat = DocModelCommonXmlStream.MDValueToString(persModel.Geburtsstaat);
            // GeburtsstaatText is still written, although reading sets the model value to null and
            // uses the XML text only to resolve Geburtsstaat.
            ident.Geburtsdaten.StaatText = persModel.GeburtsstaatText;

            // An empty or unset model date is turned into a string by TypeDateOrEmptyToString, the
            // reverse of StringToTypeDateOrEmpty used when reading.
            ident.GebDatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(persModel.GeburtsDatum);

            ident.WohnhaftInDDR = persModel.WohnhaftInDDR;
        }

        private static void IdentToPersonalienCommonModel(Xsd.tIdentBase ident, IPersonalienCommonModel persModel)
        {
            // Nothing is read unless both Ident and Geburtsdaten exist, so WohnhaftInDDR and
            // GeburtsDatum, although stored on Ident itself, also stay untouched when Geburtsdaten
            // is missing.
            if (ident != null && ident.Geburtsdaten != null)
            {
                persModel.WohnhaftInDDR = ident.WohnhaftInDDR;
                persModel.GeburtsDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(ident.GebDatum);
                persModel.Geburtsbundesland = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(ident.Geburtsdaten.Bundesland);
                persModel.Geburtskreis = ident.Geburtsdaten.Kreis;
                persModel.Geburtsort = ident.Geburtsdaten.Ort;
                // The birth country text is consumed here by FixStateFromStateText, which is why
                // GeburtsstaatText is cleared on the next line.
                persModel.Geburtsstaat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(ident.Geburtsdaten.Staat)), ident.Geburtsdaten.StaatText);
                persModel.GeburtsstaatText = null;  // veraltet
            }
        }

        private static void NamenModelToNamen(IPersonalienCommonModel persModel, Xsd.tNamen pers)
        {
            //
            // Namen
            //
            pers.Name = persModel.Name;

            pers.Rufname = persModel.Rufname;
            pers.WeitereVornamenKeine = persModel.KeineWeiterenVornamen;

            // A null model list leaves the XML array unassigned; an empty list produces an empty
            // array.
            if (persModel.WeitereVornamen != null)
            {
                pers.Vornamen = new Xsd.tVorname[persModel.WeitereVornamen.Count];
                for (int i = 0; i < persModel.WeitereVornamen.Count; i++)
                {
                    VornameItem vorname = persModel.WeitereVornamen[i];

                    pers.Vornamen[i] = new Xsd.tVorname();
                    pers.Vornamen[i].Vorname = vorname.Vorname;
                }
            }

            pers.NamenFrueherKeine = persModel.KeineFruehereNamen;

            if (persModel.FruehereNamen != null)
            {
                pers.NamenFrueher = new Xsd.tbPmbPNameFrueher[persModel.FruehereNamen.Count];
                for (int i = 0; i < persModel.FruehereNamen.Count; i++)
                {
                    FruehererNameItem frueherName = persModel.FruehereNamen[i];

                    pers.NamenFrueher[i] = new Xsd.tbPmbPNameFrueher();
                    pers.NamenFrueher[i].NameFrueher = frueherName.Name;
                    pers.NamenFrueher[i].DoktorTitelFrueher = frueherName.DoktorTitel;
                    // The NameKind enum is written as its PZD identifier; NamenToNamenModel
                    // reverses this with GetEnumByPZDId.
                    pers.NamenFrueher[i].Namensart = PZDIdAttribute.GetPZDId<NameKind>(frueherName.Namensart);
                }
            }
        }

        private static void NamenToNamenModel(Xsd.tNamen pers, IPersonalienCommonModel persModel)
        {
            // Namen
            persModel.Name = pers.Name;

            persModel.Rufname = pers.Rufname;
            persModel.KeineWeiterenVornamen = pers.WeitereVornamenKeine;
            // The list is always rebuilt, so a missing Vornamen array yields an empty list rather
            // than keeping the model's earlier entries.
            persModel.WeitereVornamen = new List<VornameItem>();
            if (pers.Vornamen != null)
            {
                foreach (Xsd.tVorname pVorname in pers.Vornamen)
                {
                    var vornameItem = new VornameItem();
                    vornameItem.Vorname = pVorname.Vorname;
                    vornameItem.ParentModel = persModel;
                    persModel.WeitereVornamen.Add(vornameItem);
                }
            }
            // The "no further first names" flag is overridden when names exist. For example,
            // WeitereVornamenKeine = true with two Vornamen entries gives KeineWeiterenVornamen =
            // false. KeineFruehereNamen gets no such correction.
            if (persModel.WeitereVornamen.Count > 0)
            {
                persModel.KeineWeiterenVornamen = false;
            }

            persModel.KeineFruehereNamen = pers.NamenFrueherKeine;

            persModel.FruehereNamen = new List<FruehererNameItem>();
            if (pers.NamenFrueher != null)
            {
                foreach (Xsd.tbPmbPNameFrueher pNameFrueher in pers.NamenFrueher)
                {
                    var frueherNameItem = new FruehererNameItem();
                    frueherNameItem.Name = pNameFrueher.NameFrueher;
                    frueherNameItem.DoktorTitel = pNameFrueher.DoktorTitelFrueher;
                    // Converts the stored identifier back into a NameKind value.
                    frueherNameItem.Namensart = PZDIdAttribute.GetEnumByPZDId<NameKind>(pNameFrueher.Namensart);
                    frueherNameItem.ParentModel = persModel;
                    persModel.FruehereNamen.Add(frueherNameItem);
                }
            }
        }

        #endregion

        #region Wohnsitz

        ////////////////////////////////////////////////////////////////////
        //
        // Wohnsitze
        //
        //
        private static void WohnsitzeDeutschlandToWohnsitzeDeu(IWohnsitzDeutschlandModel mod, Xsd.tWohnsitzeDeu xml)
        {
            // A null model writes nothing, so the XML object keeps its defaults.
            if (mod != null)
            {
                xml.WohnsitzeDeuKeine = mod.Keine;
                xml.WohnsitzeDeuKeineDDR = mod.KeineDDR;

                if (mod.Wohnsitze != null)
                {
                    xml.WohnsitzeDeu = new Xsd.tWohnsitzDeu[mod.Wohnsitze.Count];
                    for (int i = 0; i < mod.Wohnsitze.Count; i++)
                    {
                        WohnsitzDeutschlandItem pWohnsitz = mod.Wohnsitze[i];

                        xml.WohnsitzeDeu[i] = new Xsd.tWohnsitzDeu();

                        // Year-month values go through TypeYearMonthOrEmptyToString, and the
                        // main-residence flag goes through TypeBoolOrEmptyToString, so empty model
                        // values are written in the string form the reader parses back.
                        xml.WohnsitzeDeu[i].DauerBis = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(pWohnsitz.BisDatum);
                        xml.WohnsitzeDeu[i].DauerVon = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(pWohnsitz.VonDatum);
                        xml.WohnsitzeDeu[i].Hauptwohnsitz = DocModelCommonXmlStream.TypeBoolOrEmptyToString(pWohnsitz.Hauptwohnung);
                        xml.WohnsitzeDeu[i].Land = DocModelCommonXmlStream.MDValueToString(pWohnsitz.Bundesland);

                        // Each entry gets its own new address object, even when all address fields
                        // are empty.
                        xml.WohnsitzeDeu[i].Wohnort = new Xsd.tAdresseBase();
                        xml.WohnsitzeDeu[i].Wohnort.Hausnummer = pWohnsitz.Hausnummer;
                        xml.WohnsitzeDeu[i].Wohnort.Ort = pWohnsitz.Ort;
                        xml.WohnsitzeDeu[i].Wohnort.Plz = pWohnsitz.Postleitzahl;
                        xml.WohnsitzeDeu[i].Wohnort.Strasse = pWohnsitz.Strasse;


                        xml.WohnsitzeDeu[i].PlzAbweichendBestaetigt = pWohnsitz.PlzNotFromListConfirmed.Confirmed;
                        xml.WohnsitzeDeu[i].OrtAbweichendBestaetigt = pWohnsitz.CityNotFromListConfirmed.Confirmed;
                    }
                }

                // The DDR addresses are stored as a plain string array containing only Anschrift;
                // no other item data is written.
                if (mod.WohnsitzeDDR != null)
                {
                    xml.WohnsitzeDeuDDR = new string[mod.WohnsitzeDDR.Count];

                    for (int i = 0; i < mod.WohnsitzeDDR.Count; i++)
                    {
                        xml.WohnsitzeDeuDDR[i] = mod.WohnsitzeDDR[i].Anschrift;
                    }
                }

                // The current address is written exactly as the model holds it; reading passes it
                // through MultiLineToSingleLine with ", " as separator, so the two directions are
                // not symmetric for this field.
                xml.DerzeitigeAnschrift = mod.DerzeitigeAnschrift;
                xml.DerzeitigeAnschriftBerechnet = mod.DerzeitigeAnschriftBerechnet;
            }
        }

        private static void WohnsitzeDeuToWohnsitzeDeutschland(Xsd.tWohnsitzeDeu xml, IWohnsitzDeutschlandModel mod)
        {
            // Only mod is checked for null; xml is dereferenced directly.
            if (mod != null)
            {
                mod.Keine = xml.WohnsitzeDeuKeine;
                mod.KeineDDR = xml.WohnsitzeDeuKeineDDR;

                // The German residence list is always replaced, but WohnsitzeDDR below is replaced
                // only when the XML has a DDR array, otherwise the model keeps its existing DDR
                // items.
                mod.Wohnsitze = new List<WohnsitzDeutschlandItem>();
                if (xml.WohnsitzeDeu != null)
                {
                    foreach (Xsd.tWohnsitzDeu pWohnsitz in xml.WohnsitzeDeu)
                    {
                        var wohnsitzItem = new WohnsitzDeutschlandItem();

                        wohnsitzItem.BisDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(pWohnsitz.DauerBis);
                        wohnsitzItem.VonDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(pWohnsitz.DauerVon);
                        wohnsitzItem.Bundesland = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(pWohnsitz.Land);
                        wohnsitzItem.Hauptwohnung = DocModelCommonXmlStream.StringToTypeBoolOrEmpty(pWohnsitz.Hauptwohnsitz);

                        // Without a Wohnort element the address fields of the new item keep their
                        // defaults.
                        if (pWohnsitz.Wohnort != null)
                        {
                            wohnsitzItem.Hausnummer = pWohnsitz.Wohnort.Hausnummer;
                            wohnsitzItem.Ort = pWohnsitz.Wohnort.Ort;
                            wohnsitzItem.Postleitzahl = pWohnsitz.Wohnort.Plz;
                            wohnsitzItem.Strasse = pWohnsitz.Wohnort.Strasse;
                        }

                        wohnsitzItem.PlzNotFromListConfirmed.Confirmed = pWohnsitz.PlzAbweichendBestaetigt;
                        wohnsitzItem.CityNotFromListConfirmed.Confirmed = pWohnsitz.OrtAbweichendBestaetigt;

                        wohnsitzItem.ParentModel = mod;
                        mod.Wohnsitze.Add(wohnsitzItem);
                    }
                }

                if (xml.WohnsitzeDeuDDR != null)
                {
                    mod.WohnsitzeDDR = new List<WohnsitzDDRItem>();

                    foreach (string ddrAnschrift in xml.WohnsitzeDeuDDR)
                    {
                        var ddrItem = new WohnsitzDDRItem();

                        ddrItem.Anschrift = ddrAnschrift;
                        ddrItem.ParentModel = mod;

                        mod.WohnsitzeDDR.Add(ddrItem);
                    }
                }

                // The stored current address is passed through MultiLineToSingleLine with ", " as
                // separator before it reaches the model.
                mod.DerzeitigeAnschrift =  DocModelCommonXmlStream.MultiLineToSingleLine(xml.DerzeitigeAnschrift, ", ");
                mod.DerzeitigeAnschriftBerechnet = xml.DerzeitigeAnschriftBerechnet;

            }
        }

        /// <summary>
        /// Writes only the DDR part of a tWohnsitzeDeu (the DDR flag, the DDR address array and the
        /// current address) and leaves the German residence entries untouched.
        /// </summary>
        private static void WohnsitzeDDRModelToWohnsitzeDDR(IWohnsitzeDDRModel mod, Xsd.tWohnsitzeDeu xml)
        {
            if (mod != null)
            {
                xml.WohnsitzeDeuKeineDDR = mod.KeineDDR;

                if (mod.WohnsitzeDDR != null)
                {
                    xml.WohnsitzeDeuDDR = new string[mod.WohnsitzeDDR.Count];

                    for (int i = 0; i < mod.WohnsitzeDDR.Count; i++)
                    {
                        xml.WohnsitzeDeuDDR[i] = mod.WohnsitzeDDR[i].Anschrift;
                    }

                }
                
                xml.DerzeitigeAnschrift = mod.DerzeitigeAnschrift;
                xml.DerzeitigeAnschriftBerechnet = mod.DerzeitigeAnschriftBerechnet;
            }
        }

        /// <summary>
        /// Reads the DDR part of a tWohnsitzeDeu. As in WohnsitzeDeuToWohnsitzeDeutschland, the
        /// model's DDR list is replaced only when the XML array exists.
        /// </summary>
        private static void WohnsitzeDDRToWohnsitzeDDRModel(Xsd.tWohnsitzeDeu xml, IWohnsitzeDDRModel mod)
        {
            if (mod != null)
            {
                mod.KeineDDR = xml.WohnsitzeDeuKeineDDR;

                if (xml.WohnsitzeDeuDDR != null)
                {
                    mod.WohnsitzeDDR = new List<WohnsitzDDRItem>();

                    foreach (string ddrAnschrift in xml.WohnsitzeDeuDDR)
                    {
                        var ddrItem = new WohnsitzDDRItem();
                        ddrItem.Anschrift = ddrAnschrift;
                        ddrItem.ParentModel = mod;

                        mod.WohnsitzeDDR.Add(ddrItem);
                    }
                }

                mod.DerzeitigeAnschrift = DocModelCommonXmlStream.MultiLineToSingleLine(xml.DerzeitigeAnschrift, ", ");
                mod.DerzeitigeAnschriftBerechnet = xml.DerzeitigeAnschriftBerechnet;
            }
        }

        /// <summary>
        /// Writes foreign residences into tWohnsitzeAus, whose array is WohnsitzeAus. The overload
        /// WohnsitzeAuslandToeWohnsitzeAus does the same for tmbPWohnsitzeAus, whose array is named
        /// Wohnsitze.
        /// </summary>
        private static void WohnsitzeAuslandToWohnsitzeAus(IWohnsitzAuslandModel mod, Xsd.tWohnsitzeAus xml)
        {
            if (mod != null)
            {
                xml.WohnsitzeAusKeine = mod.Keine;

                if (mod.Wohnsitze != null)
                {
                    xml.WohnsitzeAus = new Xsd.tWohnsitzAus[mod.Wohnsitze.Count];
                    for (int i = 0; i < mod.Wohnsitze.Count; i++)
                    {
                        WohnsitzAuslandItem pWohnsitz = mod.Wohnsitze[i];

                        xml.WohnsitzeAus[i] = new Xsd.tWohnsitzAus();
                        xml.WohnsitzeAus[i].DauerBis = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(pWohnsitz.BisDatum);
                        xml.WohnsitzeAus[i].DauerVon = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(pWohnsitz.VonDatum);
                        xml.WohnsitzeAus[i].Anlass = pWohnsitz.AnlassDesAufenthalts;
                        xml.WohnsitzeAus[i].Staat = DocModelCommonXmlStream.MDValueToString(pWohnsitz.Staat);
                        xml.WohnsitzeAus[i].StaatText = pWohnsitz.StaatText;

                        xml.WohnsitzeAus[i].Wohnort = new Xsd.tAdresseBase();
                        xml.WohnsitzeAus[i].Wohnort.Hausnummer = pWohnsitz.Hausnummer;
                        xml.WohnsitzeAus[i].Wohnort.Ort = pWohnsitz.Ort;
                        xml.WohnsitzeAus[i].Wohnort.Plz = pWohnsitz.Postleitzahl;
                        xml.WohnsitzeAus[i].Wohnort.Strasse = pWohnsitz.Strasse;
                    }
                }
            }
        }

        private static void WohnsitzeAusToWohnsitzeAusland(Xsd.tWohnsitzeAus xml, IWohnsitzAuslandModel mod)
        {
            if (mod != null)
            {
                mod.Keine = xml.WohnsitzeAusKeine;

                mod.Wohnsitze = new List<WohnsitzAuslandItem>();
                if (xml.WohnsitzeAus != null)
                {
                    foreach (Xsd.tWohnsitzAus pWohnsitz in xml.WohnsitzeAus)
                    {
                        var wohnsitzItem = new WohnsitzAuslandItem();

                        wohnsitzItem.BisDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(pWohnsitz.DauerBis);
                        wohnsitzItem.VonDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(pWohnsitz.DauerVon);
                        // The country text is used twice: to resolve Staat through
                        // FixStateFromStateText, and again, unchanged, as StaatText.
                        wohnsitzItem.Staat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(pWohnsitz.Staat)), pWohnsitz.StaatText);
                        wohnsitzItem.StaatText = pWohnsitz.StaatText;
                        wohnsitzItem.AnlassDesAufenthalts = pWohnsitz.Anlass;

                        if (pWohnsitz.Wohnort != null)
                        {
                            wohnsitzItem.Hausnummer = pWohnsitz.Wohnort.Hausnummer;
                            wohnsitzItem.Ort = pWohnsitz.Wohnort.Ort;
                            wohnsitzItem.Postleitzahl = pWohnsitz.Wohnort.Plz;
                            wohnsitzItem.Strasse = pWohnsitz.Wohnort.Strasse;
                        }

                        wohnsitzItem.ParentModel = mod;
                        mod.Wohnsitze.Add(wohnsitzItem);
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as WohnsitzeAuslandToWohnsitzeAus, but for the tmbPWohnsitzeAus type and
        /// its Wohnsitze array.
        /// </summary>
        private static void WohnsitzeAuslandToeWohnsitzeAus(IWohnsitzAuslandModel mod, Xsd.tmbPWohnsitzeAus xml)
        {
            if (mod != null)
            {
                xml.WohnsitzeAusKeine = mod.Keine;

                if (mod.Wohnsitze != null)
                {
                    xml.Wohnsitze = new Xsd.tWohnsitzAus[mod.Wohnsitze.Count];
                    for (int i = 0; i < mod.Wohnsitze.Count; i++)
                    {
                        WohnsitzAuslandItem pWohnsitz = mod.Wohnsitze[i];

                        xml.Wohnsitze[i] = new Xsd.tWohnsitzAus();
                        xml.Wohnsitze[i].DauerBis = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(pWohnsitz.BisDatum);
                        xml.Wohnsitze[i].DauerVon = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(pWohnsitz.VonDatum);
                        xml.Wohnsitze[i].Anlass = pWohnsitz.AnlassDesAufenthalts;
                        xml.Wohnsitze[i].Staat = DocModelCommonXmlStream.MDValueToString(pWohnsitz.Staat);
                        xml.Wohnsitze[i].StaatText = pWohnsitz.StaatText;

                        xml.Wohnsitze[i].Wohnort = new Xsd.tAdresseBase();
                        xml.Wohnsitze[i].Wohnort.Hausnummer = pWohnsitz.Hausnummer;
                        xml.Wohnsitze[i].Wohnort.Ort = pWohnsitz.Ort;
                        xml.Wohnsitze[i].Wohnort.Plz = pWohnsitz.Postleitzahl;
                        xml.Wohnsitze[i].Wohnort.Strasse = pWohnsitz.Strasse;
                    }
                }
            }
        }
        /// <summary>
        /// Overload of WohnsitzeAusToWohnsitzeAusland for tmbPWohnsitzeAus. The entry mapping is
        /// identical; only the source array differs.
        /// </summary>
        private static void WohnsitzeAusToWohnsitzeAusland(Xsd.tmbPWohnsitzeAus xml, IWohnsitzAuslandModel mod)
        {
            if (mod != null)
            {
                mod.Keine = xml.WohnsitzeAusKeine;

                mod.Wohnsitze = new List<WohnsitzAuslandItem>();
                if (xml.Wohnsitze != null)
                {
                    foreach (Xsd.tWohnsitzAus pWohnsitz in xml.Wohnsitze)
                    {
                        var wohnsitzItem = new WohnsitzAuslandItem();

                        wohnsitzItem.BisDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(pWohnsitz.DauerBis);
                        wohnsitzItem.VonDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(pWohnsitz.DauerVon);
                        wohnsitzItem.Staat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(pWohnsitz.Staat)), pWohnsitz.StaatText);
                        wohnsitzItem.StaatText = pWohnsitz.StaatText;
                        wohnsitzItem.AnlassDesAufenthalts = pWohnsitz.Anlass;

                        if (pWohnsitz.Wohnort != null)
                        {
                            wohnsitzItem.Hausnummer = pWohnsitz.Wohnort.Hausnummer;
                            wohnsitzItem.Ort = pWohnsitz.Wohnort.Ort;
                            wohnsitzItem.Postleitzahl = pWohnsitz.Wohnort.Plz;
                            wohnsitzItem.Strasse = pWohnsitz.Wohnort.Strasse;
                        }

                        wohnsitzItem.ParentModel = mod;
                        mod.Wohnsitze.Add(wohnsitzItem);
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Builds a new Xsd.ELSE object graph from the model through DocModelToElseXsd and writes
        /// it to xw with XmlSerializer. The writer is flushed but not closed, so it stays owned by
        /// the caller.
        /// </summary>
        public static void SerializeDocModel(IDocumentModel docModel, XmlWriter xw)
        {
            Xsd.ELSE pDoc = new Xsd.ELSE();

            DocModelToElseXsd(docModel, pDoc);

            XmlSerializerNamespaces nss = new XmlSerializerNamespaces();
            // Supplying an explicit namespace set stops XmlSerializer from adding its default xsi
            // and xsd declarations; "Else.Internal" is registered under the empty prefix.
            nss.Add("", "Else.Internal");

            XmlSerializer s = new XmlSerializer(typeof(Xsd.ELSE));
            s.Serialize(xw, pDoc, nss);
            xw.Flush();
        }

        /// <summary>
        /// Reads one Xsd.ELSE document from xr into a new DocumentModel. personKind and checkKind
        /// default to Undefined and are passed unchanged to ElseXsdToDocModel.
        /// </summary>
        public static IDocumentModel DeserializeDocModel(XmlReader xr,
            DeclarationPersonKind personKind = DeclarationPersonKind.Undefined, DeclarationCheckKind checkKind = DeclarationCheckKind.Undefined)
        {
            IDocumentModel docModel = new DocumentModel();
    
            XmlSerializer s = new XmlSerializer(typeof(Xsd.ELSE));
            // XmlSerializer.Deserialize throws InvalidOperationException when the input is not
            // well-formed or does not match the Xsd.ELSE root, so no partly filled model is
            // returned in that case.
            Xsd.ELSE pDoc = (Xsd.ELSE)s.Deserialize(xr);

            ElseXsdToDocModel(pDoc, docModel, personKind, checkKind);

            return docModel;
        }

    }
}
