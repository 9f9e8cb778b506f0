/*
 * Copies the training history, the two information contacts, the reference person and the
 * technical save data between the model interfaces and the generated Xsd classes of the ELSE XML
 * document. Each "ToXsd" method copies model values into Xsd objects, and each "XsdTo" method
 * copies them back into the model. Dates, master-data values and sex go through
 * DocModelCommonXmlStream converters, and stored state codes are rebuilt through MDState when
 * read. Write methods either fill an Xsd object the caller supplies or create one through an out
 * parameter, while read methods write into model objects that must already exist.
 */
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using System;
using System.Collections.Generic;

namespace Else.Persistence
{
    public partial class DocModelElseXmlStream
    {
        #region persistence

        /// <summary>
        /// Writes into elseXsd.Ausbildung, which must already be non-null because this method never
        /// creates it. Schulentlassung is written even when the model has no training list.
        /// </summary>
        private static void AusbildungenToXsd(IAusbildungModel a, Xsd.ELSE elseXsd)
        {
            elseXsd.Ausbildung.Schulentlassung = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(a.Schulentlassung);
            // With a null model list, neither the Ausbildungen array nor
            // AusbildungslueckenBestaetigt is assigned, so the gap confirmation is only written
            // together with a list. An empty list yields a zero-length array.
            if (a.Ausbildungen is not null)
            {
                elseXsd.Ausbildung.Ausbildungen = new Xsd.tAusbildung[a.Ausbildungen.Count];
                elseXsd.Ausbildung.AusbildungslueckenBestaetigt = a.AusbildungslueckenConfirmed.Confirmed;
                for (int i = 0; i < a.Ausbildungen.Count; i++)
                {
                    // Each entry gets a fresh tAusbildung with its own address object, and the
                    // model item's flat address fields are grouped into Ausbildungsort. Index i is
                    // shared by list and array, so the order of entries is kept.
                    elseXsd.Ausbildung.Ausbildungen[i] = new Xsd.tAusbildung();
                    elseXsd.Ausbildung.Ausbildungen[i].Ausbildungsort = new Xsd.tAdresseBase();
                    elseXsd.Ausbildung.Ausbildungen[i].Ausbildungsort.Hausnummer = a.Ausbildungen[i].Hausnummer;
                    elseXsd.Ausbildung.Ausbildungen[i].Ausbildungsort.Ort = a.Ausbildungen[i].Ort;
                    elseXsd.Ausbildung.Ausbildungen[i].Ausbildungsort.Plz = a.Ausbildungen[i].Postleitzahl;
                    elseXsd.Ausbildung.Ausbildungen[i].Ausbildungsort.Strasse = a.Ausbildungen[i].Strasse;
                    // Von and Bis are year-month values, turned into strings by the shared helper
                    // that also accepts empty values.
                    elseXsd.Ausbildung.Ausbildungen[i].Bis = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(a.Ausbildungen[i].BisDatum);
                    elseXsd.Ausbildung.Ausbildungen[i].Name = a.Ausbildungen[i].NameBezeichnung;
                    // The state is stored twice, as a master-data string and as free text, because
                    // the reader needs both to rebuild it.
                    elseXsd.Ausbildung.Ausbildungen[i].Staat = DocModelCommonXmlStream.MDValueToString(a.Ausbildungen[i].Staat);
                    elseXsd.Ausbildung.Ausbildungen[i].StaatText = a.Ausbildungen[i].StaatText;
                    elseXsd.Ausbildung.Ausbildungen[i].Taetigkeit = a.Ausbildungen[i].Taetigkeit;
                    elseXsd.Ausbildung.Ausbildungen[i].Von = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(a.Ausbildungen[i].VonDatum);
                    elseXsd.Ausbildung.Ausbildungen[i].PlzAbweichendBestaetigt = a.Ausbildungen[i].PlzNotFromListConfirmed.Confirmed;
                    elseXsd.Ausbildung.Ausbildungen[i].OrtAbweichendBestaetigt = a.Ausbildungen[i].CityNotFromListConfirmed.Confirmed;
                    elseXsd.Ausbildung.Ausbildungen[i].NichtBeschaeftigung = a.Ausbildungen[i].NichtBeschaeftigung;
                }
            }
        }

        /// <summary>
        /// If the document has no Ausbildung element, the model is left entirely unchanged.
        /// Otherwise Schulentlassung and the gap confirmation are overwritten.
        /// </summary>
        private static void XsdToAusbildungen(Xsd.ELSE elseXsd, IAusbildungModel a)
        {
            if (elseXsd.Ausbildung is not null)
            {
                a.Schulentlassung = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(elseXsd.Ausbildung.Schulentlassung);
                a.AusbildungslueckenConfirmed.Confirmed = elseXsd.Ausbildung.AusbildungslueckenBestaetigt;
                // The model's list is replaced by a new one rather than merged. When the document
                // carries no array, the model keeps whatever list it already held.
                if (elseXsd.Ausbildung.Ausbildungen is not null)
                {
                    a.Ausbildungen = new List<AusbildungItem>();
                    foreach (var ausbildung in elseXsd.Ausbildung.Ausbildungen)
                    {
                        var newAusbildung = new AusbildungItem();
                        newAusbildung.VonDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(ausbildung.Von);
                        newAusbildung.BisDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(ausbildung.Bis);
                        newAusbildung.NameBezeichnung = ausbildung.Name;
                        // Every entry read here is expected to carry an Ausbildungsort object,
                        // since its fields are read without a null check.
                        newAusbildung.Hausnummer = ausbildung.Ausbildungsort.Hausnummer;
                        newAusbildung.Ort = ausbildung.Ausbildungsort.Ort;
                        newAusbildung.Postleitzahl = ausbildung.Ausbildungsort.Plz;
                        // The stored string is parsed to a master-data value, converted by
                        // MDState.Convert, then passed with StaatText to FixStateFromStateText.
                        // StaatText itself is also kept unchanged on the item.
                        newAusbildung.Staat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(ausbildung.Staat)), ausbildung.StaatText);
                        newAusbildung.StaatText = ausbildung.StaatText;
                        newAusbildung.Strasse = ausbildung.Ausbildungsort.Strasse;
                        newAusbildung.Taetigkeit = ausbildung.Taetigkeit;
                        newAusbildung.PlzNotFromListConfirmed.Confirmed = ausbildung.PlzAbweichendBestaetigt;
                        newAusbildung.CityNotFromListConfirmed.Confirmed = ausbildung.OrtAbweichendBestaetigt;
                        newAusbildung.NichtBeschaeftigung = ausbildung.NichtBeschaeftigung;
                        ((ModelItemBase)newAusbildung).ParentModel = (IModel)a;
                        // Just before this, the item's ParentModel is set to the owning model, so
                        // every added item points back to a.
                        a.Ausbildungen.Add(newAusbildung);
                    }
                }
            }
        }

        /// <summary>
        /// The out value stays null when there is nothing to write, that is when Entfaellt has no
        /// value and both persons are null, so callers must handle a null result. For example, with
        /// Entfaellt unset and only ErsteAuskunftsPerson present, an object is created with Person1
        /// filled and Person2 left null.
        /// </summary>
        private static void AuskunftspersonToXsd(IAuskunftspersonenModel ap, out Xsd.tAuskunftsperson elseXsd)
        {
            elseXsd = null;
            if (ap.Entfaellt.HasValue || ap.ErsteAuskunftsPerson is not null || ap.ZweiteAuskunftsPerson is not null)
            {
                elseXsd = new Xsd.tAuskunftsperson();
                elseXsd.AuskunftEntfaellt = ap.Entfaellt;
                elseXsd.EntfaelltBemerkung = ap.EntfaelltBemerkung;
                elseXsd.NachbearbeitungErforderlich = ap.EntfaelltBemerkungNachbearbeitungErforderlich;

                // The two persons are mapped independently with the same field layout. Vornamen
                // becomes Vorname, the birth date goes through the date helper, and birth state
                // and federal state both become master-data strings.
                if (ap.ErsteAuskunftsPerson is not null)
                {
                    elseXsd.Person1 = new Xsd.tAuskunftspersonBase();
                    elseXsd.Person1.Anschrift = ap.ErsteAuskunftsPerson.Anschrift;
                    elseXsd.Person1.Beziehung = ap.ErsteAuskunftsPerson.Beziehung;
                    elseXsd.Person1.Name = ap.ErsteAuskunftsPerson.Name;
                    elseXsd.Person1.Telefon = ap.ErsteAuskunftsPerson.Telefon;
                    elseXsd.Person1.Vorname = ap.ErsteAuskunftsPerson.Vornamen;
                    elseXsd.Person1.Geburtsdatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(ap.ErsteAuskunftsPerson.GeburtsDatum);
                    elseXsd.Person1.Geburtsstaat = DocModelCommonXmlStream.MDValueToString(ap.ErsteAuskunftsPerson.Geburtsstaat);
                    elseXsd.Person1.GeburtsstaatText = ap.ErsteAuskunftsPerson.GeburtsstaatText;
                    elseXsd.Person1.Geburtsbundesland = DocModelCommonXmlStream.MDValueToString(ap.ErsteAuskunftsPerson.Geburtsbundesland);
                    elseXsd.Person1.Geburtsort = ap.ErsteAuskunftsPerson.Geburtsort;
                    elseXsd.Person1.Geburtskreis = ap.ErsteAuskunftsPerson.Geburtskreis;
                }

                if (ap.ZweiteAuskunftsPerson is not null)
                {
                    elseXsd.Person2 = new Xsd.tAuskunftspersonBase();
                    elseXsd.Person2.Anschrift = ap.ZweiteAuskunftsPerson.Anschrift;
                    elseXsd.Person2.Beziehung = ap.ZweiteAuskunftsPerson.Beziehung;
                    elseXsd.Person2.Name = ap.ZweiteAuskunftsPerson.Name;
                    elseXsd.Person2.Telefon = ap.ZweiteAuskunftsPerson.Telefon;
                    elseXsd.Person2.Vorname = ap.ZweiteAuskunftsPerson.Vornamen;
                    elseXsd.Person2.Geburtsdatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(ap.ZweiteAuskunftsPerson.GeburtsDatum);
                    elseXsd.Person2.Geburtsstaat = DocModelCommonXmlStream.MDValueToString(ap.ZweiteAuskunftsPerson.Geburtsstaat);
                    elseXsd.Person2.GeburtsstaatText = ap.ZweiteAuskunftsPerson.GeburtsstaatText;
                    elseXsd.Person2.Geburtsbundesland = DocModelCommonXmlStream.MDValueToString(ap.ZweiteAuskunftsPerson.Geburtsbundesland);
                    elseXsd.Person2.Geburtsort = ap.ZweiteAuskunftsPerson.Geburtsort;
                    elseXsd.Person2.Geburtskreis = ap.ZweiteAuskunftsPerson.Geburtskreis;
                }
            }
        }

        /// <summary>
        /// elseXsd must be non-null. The three Entfaellt fields are always copied, but person data
        /// is written into the existing ErsteAuskunftsPerson and ZweiteAuskunftsPerson objects. A
        /// missing Person1 or Person2 leaves that model person unchanged.
        /// </summary>
        private static void XsdToAuskunftsperson(Xsd.tAuskunftsperson elseXsd, IAuskunftspersonenModel ap)
        {
            ap.Entfaellt = elseXsd.AuskunftEntfaellt;
            ap.EntfaelltBemerkung = elseXsd.EntfaelltBemerkung;
            ap.EntfaelltBemerkungNachbearbeitungErforderlich = elseXsd.NachbearbeitungErforderlich;

            if (elseXsd.Person1 is not null)
            {
                // Multi-line addresses are joined with ", " only when reading. Writing sends the
                // text unchanged, so a multi-line address from a file comes back as a single line.
                ap.ErsteAuskunftsPerson.Anschrift = DocModelCommonXmlStream.MultiLineToSingleLine(elseXsd.Person1.Anschrift, ", ");
                ap.ErsteAuskunftsPerson.Beziehung = elseXsd.Person1.Beziehung;
                ap.ErsteAuskunftsPerson.Name = elseXsd.Person1.Name;
                ap.ErsteAuskunftsPerson.Telefon = elseXsd.Person1.Telefon;
                ap.ErsteAuskunftsPerson.Vornamen = elseXsd.Person1.Vorname;
                ap.ErsteAuskunftsPerson.GeburtsDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(elseXsd.Person1.Geburtsdatum);
                // The birth state is rebuilt the same way as the training state. The federal
                // state, in contrast, is cast straight to MDLocalizedText without any MDState
                // conversion.
                ap.ErsteAuskunftsPerson.Geburtsstaat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(elseXsd.Person1.Geburtsstaat)), elseXsd.Person1.GeburtsstaatText);
                ap.ErsteAuskunftsPerson.GeburtsstaatText = elseXsd.Person1.GeburtsstaatText;
                ap.ErsteAuskunftsPerson.Geburtsbundesland = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(elseXsd.Person1.Geburtsbundesland);
                ap.ErsteAuskunftsPerson.Geburtsort = elseXsd.Person1.Geburtsort;
                ap.ErsteAuskunftsPerson.Geburtskreis = elseXsd.Person1.Geburtskreis;
            }

            if (elseXsd.Person2 is not null)
            {
                ap.ZweiteAuskunftsPerson.Anschrift = DocModelCommonXmlStream.MultiLineToSingleLine(elseXsd.Person2.Anschrift, ", ");
                ap.ZweiteAuskunftsPerson.Beziehung = elseXsd.Person2.Beziehung;
                ap.ZweiteAuskunftsPerson.Name = elseXsd.Person2.Name;
                ap.ZweiteAuskunftsPerson.Telefon = elseXsd.Person2.Telefon;
                ap.ZweiteAuskunftsPerson.Vornamen = elseXsd.Person2.Vorname;
                ap.ZweiteAuskunftsPerson.GeburtsDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(elseXsd.Person2.Geburtsdatum);
                ap.ZweiteAuskunftsPerson.Geburtsstaat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(elseXsd.Person2.Geburtsstaat)), elseXsd.Person2.GeburtsstaatText);
                ap.ZweiteAuskunftsPerson.GeburtsstaatText = elseXsd.Person2.GeburtsstaatText;
                ap.ZweiteAuskunftsPerson.Geburtsbundesland = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(elseXsd.Person2.Geburtsbundesland);
                ap.ZweiteAuskunftsPerson.Geburtsort = elseXsd.Person2.Geburtsort;
                ap.ZweiteAuskunftsPerson.Geburtskreis = elseXsd.Person2.Geburtskreis;
            }
        }

        /// <summary>
        /// Unlike the information contacts, a reference person object is always created, even when
        /// every model field is empty.
        /// </summary>
        private static void ReferenzpersonToXsd(IReferenzPersonModel rp, out Xsd.tReferenzperson elseXsd)
        {
            elseXsd = new Xsd.tReferenzperson();
            elseXsd.Beruf = rp.Beruf;
            elseXsd.BerufAnschrift = rp.AnschriftBeruf;
            elseXsd.BerufTelefon = rp.TelefonBeruf;
            elseXsd.BerufEmail = rp.EmailBeruf;
            elseXsd.Name = rp.Name;
            elseXsd.PrivatAnschrift = rp.AnschriftPrivat;
            elseXsd.PrivatTelefon = rp.TelefonPrivat;
            elseXsd.PrivatEmail = rp.EmailPrivat;
            // Seit is optional in the schema. SeitSpecified follows the XmlSerializer pattern
            // where the flag decides whether Seit is emitted at all. The value is narrowed to
            // ushort, so a model value of 2010 is stored as 2010.
            elseXsd.SeitSpecified = rp.Seit.HasValue;
            if (rp.Seit.HasValue)
            {
                elseXsd.Seit = (ushort)rp.Seit.Value;
            }
            elseXsd.BeruflicherKontakt = rp.BeruflicherKontakt;
            elseXsd.PrivaterKontakt = rp.PrivaterKontakt;
            elseXsd.Vorname = rp.Vorname;
            elseXsd.NameBestaetigt = rp.RelativeNameConfirmed.Confirmed;
            // Birth data uses the same converters as the information contacts: date helper for the
            // birth date, master-data strings for state and federal state.
            elseXsd.Geburtsdatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(rp.GeburtsDatum);
            elseXsd.Geburtsstaat = DocModelCommonXmlStream.MDValueToString(rp.Geburtsstaat);
            elseXsd.GeburtsstaatText = rp.GeburtsstaatText;
            elseXsd.Geburtsbundesland = DocModelCommonXmlStream.MDValueToString(rp.Geburtsbundesland);
            elseXsd.Geburtsort = rp.Geburtsort;
            elseXsd.Geburtskreis = rp.Geburtskreis;
            // Sex is translated by SexToGeschlecht. The confirmation that no sex was chosen is
            // stored as a separate flag, so an empty Geschlecht can be told apart from an
            // unconfirmed one.
            elseXsd.Geschlecht = DocModelCommonXmlStream.SexToGeschlecht(rp.Geschlecht);
            elseXsd.KeineGeschlechtsangabeBestaetigt = rp.NoSexSelectedConfirmed.Confirmed;
        }
           
        /// <summary>
        /// Both the work and the private address are collapsed to single lines, the same as for
        /// information contacts.
        /// </summary>
        private static void XsdToReferenzperson(Xsd.tReferenzperson elseXsd, IReferenzPersonModel rp)
        {
            rp.AnschriftBeruf = DocModelCommonXmlStream.MultiLineToSingleLine(elseXsd.BerufAnschrift, ", ");
            rp.AnschriftPrivat = DocModelCommonXmlStream.MultiLineToSingleLine(elseXsd.PrivatAnschrift, ", ");
            rp.Beruf = elseXsd.Beruf;
            rp.Name = elseXsd.Name;
            // When SeitSpecified is false, rp.Seit is not assigned and keeps its previous value
            // instead of being cleared.
            if (elseXsd.SeitSpecified)
            {
                rp.Seit = elseXsd.Seit;
            }
            rp.BeruflicherKontakt = elseXsd.BeruflicherKontakt;
            rp.PrivaterKontakt = elseXsd.PrivaterKontakt;
            rp.TelefonBeruf = elseXsd.BerufTelefon;
            rp.EmailBeruf = elseXsd.BerufEmail;
            rp.TelefonPrivat = elseXsd.PrivatTelefon;
            rp.EmailPrivat = elseXsd.PrivatEmail;
            rp.Vorname = elseXsd.Vorname;
            rp.RelativeNameConfirmed.Confirmed = elseXsd.NameBestaetigt;
            rp.GeburtsDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(elseXsd.Geburtsdatum);
            // Reading the birth state follows the same MDState path as the other read methods.
            // Geburtsbundesland is a plain cast, and the sex goes through GeschlechtToSex,
            // mirroring the write side.
            rp.Geburtsstaat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(elseXsd.Geburtsstaat)), elseXsd.GeburtsstaatText);
            rp.GeburtsstaatText = elseXsd.GeburtsstaatText;
            rp.Geburtsbundesland = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(elseXsd.Geburtsbundesland);
            rp.Geburtsort = elseXsd.Geburtsort;
            rp.Geburtskreis = elseXsd.Geburtskreis;
            rp.Geschlecht = DocModelCommonXmlStream.GeschlechtToSex(elseXsd.Geschlecht);
            rp.NoSexSelectedConfirmed.Confirmed = elseXsd.KeineGeschlechtsangabeBestaetigt;
        }

        /// <summary>
        /// Only the save timestamp is written. The target object comes from the caller and must be
        /// non-null.
        /// </summary>
        private static void TechnischeDatenToXsd(ITechnischeDatenModel td, Xsd.tTechnischeDaten elseXsd)
        {
            elseXsd.SpeicherDatumZeit = DocModelCommonXmlStream.TypeDateTimeOrEmptyToDateTime(td.SpeicherZeitpunkt);
        }

        /// <summary>
        /// The stored timestamp is assigned directly, without the helper the write side uses.
        /// </summary>
        private static void XsdToTechnischeDaten(Xsd.tTechnischeDaten elseXsd, ITechnischeDatenModel td)
        {
            td.SpeicherZeitpunkt = elseXsd.SpeicherDatumZeit;
        }

        #endregion
    }
}
