/*
 * Maps several sections of the ELSE schema object to and from the document model: relations to
 * foreign states with trips and foreign residences, relations to criminal associations and to
 * organisations, pending proceedings and foreign convictions, earlier checks, supplementary
 * remarks, the personal interview and contact reachability. Each section has a ToXsd method that
 * copies model properties onto an already allocated ELSE graph, and an XsdTo method that fills a
 * model back from it, so both must change together when a field is added. Date and master-data
 * values pass through DocModelCommonXmlStream helpers in both directions. On reading, each rebuilt
 * list item gets ParentModel set to its owning model, and most lists are replaced rather than
 * merged.
 */
using Else.Model;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Xsd;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Else.Persistence
{
    /// <summary>
    /// Es können die verschiedenen Objekte im <see cref="ELSE"/>-Format nach XML serialisiert und auch wieder eingelesen werden 
    /// </summary>
    public partial class DocModelElseXmlStream
    {
        /// <summary>
        /// Writes the state-relations section: two remark blocks, the trip list, and the residence
        /// lists for BP and MbP. It assigns into elseXsd.BeziehungStaaten without creating it, so
        /// the caller must have allocated that object. The child elements are created fresh here,
        /// which replaces any previous content.
        /// </summary>
        private static void BeziehungenInStaatenToXsd(IBeziehungenInStaatenModel bs, ELSE elseXsd)
        {
            // BezAngehoerige and BezSonstige have the same tAuswahlMitBemerkung shape: a Vorhanden
            // value, a remark and a follow-up flag.
            elseXsd.BeziehungStaaten.BezAngehoerige = new tAuswahlMitBemerkung();
            elseXsd.BeziehungStaaten.BezAngehoerige.Bemerkung = bs.BemerkungZuAngehoerigen;
            elseXsd.BeziehungStaaten.BezAngehoerige.Vorhanden = bs.AngehoerigeInStaaten;
            elseXsd.BeziehungStaaten.BezAngehoerige.NachbearbeitungErforderlich = bs.BemerkungZuAngehoerigenNachbearbeitungErforderlich;
            elseXsd.BeziehungStaaten.BezSonstige = new tAuswahlMitBemerkung();
            elseXsd.BeziehungStaaten.BezSonstige.Bemerkung = bs.BemerkungZuSonstigeBeziehungen;
            elseXsd.BeziehungStaaten.BezSonstige.Vorhanden = bs.SonstigeBeziehungenZuStaaten;
            elseXsd.BeziehungStaaten.BezSonstige.NachbearbeitungErforderlich = bs.BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich;
            // The Reisen wrapper is always created, so BezStaatenReisenInStaaten is written even
            // when the model has no trip list; in that case the trip array stays null.
            elseXsd.BeziehungStaaten.Reisen = new tReisen();
            elseXsd.BeziehungStaaten.Reisen.BezStaatenReisenInStaaten = bs.ReisenInStaaten;
            if (bs.Reisen != null)
            {
                // The array is sized exactly to the list count and filled by index, so three trips
                // give indices 0 to 2. An empty list yields an empty array rather than null.
                elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen = new tBezStaatenReise[bs.Reisen.Count];
                for (int i = 0; i < bs.Reisen.Count; i++)
                {
                    elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen[i] = new tBezStaatenReise();
                    // Dates are written as strings by the common helper. The format string is
                    // stored beside each date so that reading can restore how the date was
                    // entered.
                    elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen[i].Bis =
                        DocModelCommonXmlStream.TypeDateOrEmptyToString(bs.Reisen[i].BisDatum);
                    elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen[i].BisFormat = bs.Reisen[i].BisDatumFormat;
                    elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen[i].Von =
                        DocModelCommonXmlStream.TypeDateOrEmptyToString(bs.Reisen[i].VonDatum);
                    elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen[i].VonFormat = bs.Reisen[i].VonDatumFormat;
                    // The traveller is converted to the schema type by a shared helper, and
                    // XsdToBeziehungenInStaaten uses the reverse helper.
                    elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen[i].Wer =
                        DocModelCommonXmlStream.TripPersonTotTripPerson(bs.Reisen[i].Person);
                    elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen[i].Ziel = bs.Reisen[i].ZielAnlass;
                }
            }
            // The wrapper is created unconditionally, but WohnsitzeAusKeine and the array are set
            // only when the model's list is non-null; with a null list the element is written
            // empty. bs.WohnsitzeBP itself is dereferenced, so it must not be null.
            elseXsd.BeziehungStaaten.WohnsitzeBP = new tWohnsitzeAus();
            if (bs.WohnsitzeBP.Wohnsitze != null)
            {
                elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAusKeine = bs.WohnsitzeBP.Keine;
                elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus = new tWohnsitzAus[bs.WohnsitzeBP.Wohnsitze.Count];
                for (int i = 0; i < bs.WohnsitzeBP.Wohnsitze.Count; i++)
                {
                    // Each residence becomes a tWohnsitzAus. Its period is stored as year-month
                    // strings, and its address fields move into a nested tAdresseBase.
                    var wa = bs.WohnsitzeBP.Wohnsitze[i];
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i] = new tWohnsitzAus();
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].DauerBis = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(wa.BisDatum);
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].DauerVon = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(wa.VonDatum);
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].Anlass = wa.AnlassDesAufenthalts;
                    // Staat is serialised from its master-data value, and StaatText is copied
                    // alongside so the reader can reconcile the two.
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].Staat = DocModelCommonXmlStream.MDValueToString(wa.Staat);
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].StaatText = wa.StaatText;
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].Wohnort = new tAdresseBase();
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].Wohnort.Hausnummer = wa.Hausnummer;
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].Wohnort.Ort = wa.Ort;
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].Wohnort.Plz = wa.Postleitzahl;
                    elseXsd.BeziehungStaaten.WohnsitzeBP.WohnsitzeAus[i].Wohnort.Strasse = wa.Strasse;
                }
            }
            // Same mapping as the BP block above, applied to the MbP residences. A change to one
            // block needs the same change in the other block and in the shared reading loop.
            elseXsd.BeziehungStaaten.WohnsitzeMbP = new tWohnsitzeAus();
            if (bs.WohnsitzeMbP.Wohnsitze != null)
            {
                elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAusKeine = bs.WohnsitzeMbP.Keine;
                elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus = new tWohnsitzAus[bs.WohnsitzeMbP.Wohnsitze.Count];
                for (int i = 0; i < bs.WohnsitzeMbP.Wohnsitze.Count; i++)
                {
                    var wa = bs.WohnsitzeMbP.Wohnsitze[i];
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i] = new tWohnsitzAus();
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].DauerBis = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(wa.BisDatum);
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].DauerVon = DocModelCommonXmlStream.TypeYearMonthOrEmptyToString(wa.VonDatum);
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].Anlass = wa.AnlassDesAufenthalts;
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].Staat = DocModelCommonXmlStream.MDValueToString(wa.Staat);
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].StaatText = wa.StaatText;
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].Wohnort = new tAdresseBase();
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].Wohnort.Hausnummer = wa.Hausnummer;
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].Wohnort.Ort = wa.Ort;
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].Wohnort.Plz = wa.Postleitzahl;
                    elseXsd.BeziehungStaaten.WohnsitzeMbP.WohnsitzeAus[i].Wohnort.Strasse = wa.Strasse;
                }
            }
        }

        /// <summary>
        /// Fills the state-relations part of the model from the schema object. BeziehungStaaten and
        /// its BezAngehoerige, BezSonstige and Reisen children are dereferenced without checks, so
        /// input lacking any of them throws a NullReferenceException.
        /// </summary>
        private static void XsdToBeziehungenInStaaten(ELSE elseXsd, IBeziehungenInStaatenModel bs)
        {
            // <BeziehungStaaten>
            bs.AngehoerigeInStaaten = elseXsd.BeziehungStaaten.BezAngehoerige.Vorhanden;
            bs.BemerkungZuAngehoerigen = elseXsd.BeziehungStaaten.BezAngehoerige.Bemerkung;
            bs.BemerkungZuAngehoerigenNachbearbeitungErforderlich = elseXsd.BeziehungStaaten.BezAngehoerige.NachbearbeitungErforderlich;
            bs.BemerkungZuSonstigeBeziehungen = elseXsd.BeziehungStaaten.BezSonstige.Bemerkung;
            bs.SonstigeBeziehungenZuStaaten = elseXsd.BeziehungStaaten.BezSonstige.Vorhanden;
            bs.BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich = elseXsd.BeziehungStaaten.BezSonstige.NachbearbeitungErforderlich;
            bs.ReisenInStaaten = elseXsd.BeziehungStaaten.Reisen.BezStaatenReisenInStaaten;
            // The trip list is always replaced with a new one, so an absent BezStaatenReisen array
            // leaves the model with zero trips instead of its previous ones.
            bs.Reisen = new List<ReiseItem>();
            if (elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen != null)
            {
                foreach (var entry in elseXsd.BeziehungStaaten.Reisen.BezStaatenReisen)
                {
                    ReiseItem reise = new ReiseItem();
                    reise.VonDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(entry.Von);
                    reise.VonDatumFormat = entry.VonFormat;
                    // A missing format falls back to "mmyyyy". The writer copies formats
                    // unchanged, so a document saved without formats reads back with this default.
                    if (reise.VonDatumFormat == null) 
                        reise.VonDatumFormat = "mmyyyy";
                    reise.BisDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(entry.Bis);
                    reise.BisDatumFormat = entry.BisFormat;
                    if (reise.BisDatumFormat == null) 
                        reise.BisDatumFormat = "mmyyyy";
                    reise.Person = DocModelCommonXmlStream.tTripPersonToTripPerson(entry.Wer);
                    reise.ZielAnlass = entry.Ziel;
                    // ParentModel links each trip back to the model that owns the list.
                    reise.ParentModel = bs;
                    bs.Reisen.Add(reise);
                }
            }
            // Loops over two (schema, model) pairs so that BP and MbP residences share one reading
            // routine; BP is handled first, then MbP.
            foreach ((tWohnsitzeAus wa, IWohnsitzAuslandModel ma) in new[] { (elseXsd.BeziehungStaaten.WohnsitzeBP, bs.WohnsitzeBP), (elseXsd.BeziehungStaaten.WohnsitzeMbP, bs.WohnsitzeMbP) })
            {
                // The list is reset before the null check, so a missing wrapper leaves an empty
                // list and keeps the earlier Keine value.
                ma.Wohnsitze = new List<Model.Items.WohnsitzAuslandItem>();
                if (wa != null)
                {
                    ma.Keine = wa.WohnsitzeAusKeine;
                    // continue moves on to the next pair. Keine has already been taken over at
                    // this point, and the list stays empty.
                    if (wa.WohnsitzeAus == null)
                        continue;
                    foreach (var entry in wa.WohnsitzeAus)
                    {
                        WohnsitzAuslandItem wi = new WohnsitzAuslandItem();
                        wi.BisDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(entry.DauerBis);
                        wi.VonDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(entry.DauerVon);
                        // The state code string is turned into a master-data value and converted
                        // by MDState.Convert. It is then passed together with StaatText to
                        // MDState.FixStateFromStateText, whose result becomes the item's state.
                        wi.Staat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(entry.Staat)), entry.StaatText);
                        wi.StaatText = entry.StaatText;
                        wi.AnlassDesAufenthalts = entry.Anlass;
                        // Address fields are taken only when a Wohnort element exists; otherwise
                        // they keep the values a new WohnsitzAuslandItem starts with.
                        if (entry.Wohnort != null)
                        {
                            wi.Hausnummer = entry.Wohnort.Hausnummer;
                            wi.Ort = entry.Wohnort.Ort;
                            wi.Postleitzahl = entry.Wohnort.Plz;
                            wi.Strasse = entry.Wohnort.Strasse;
                        }
                        wi.ParentModel = ma;
                        ma.Wohnsitze.Add(wi);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the presence and interview values for criminal associations.
        /// BeziehungVereinigungen must already exist on elseXsd.
        /// </summary>
        private static void BeziehungenKriminelleVereinigungenToXsd(IBeziehungenKriminelleVereinigungenModel bkv, ELSE elseXsd)
        {
            elseXsd.BeziehungVereinigungen.Vorhanden = bkv.Beziehungen;
            elseXsd.BeziehungVereinigungen.Gespraech = bkv.Gespraech;
        }

        /// <summary>
        /// Reads back the same two values that BeziehungenKriminelleVereinigungenToXsd writes.
        /// </summary>
        private static void XsdToBeziehungenKriminelleVereinigungen(ELSE elseXsd, IBeziehungenKriminelleVereinigungenModel bkv)
        {
            bkv.Beziehungen = elseXsd.BeziehungVereinigungen.Vorhanden;
            bkv.Gespraech = elseXsd.BeziehungVereinigungen.Gespraech;
        }

        /// <summary>
        /// Writes the presence and interview values to BeziehungOrganisationen, which the caller
        /// must have allocated.
        /// </summary>
        private static void BeziehungenVerfassungsfeindlicheOrganisationenToXsd(IBeziehungenVerfassungsfeindlicheOrganisationenModel bvo, ELSE elseXsd)
        {
            elseXsd.BeziehungOrganisationen.Vorhanden = bvo.Beziehungen;
            elseXsd.BeziehungOrganisationen.Gespraech = bvo.Gespraech;
        }

        /// <summary>
        /// Reads back the two values written by
        /// BeziehungenVerfassungsfeindlicheOrganisationenToXsd.
        /// </summary>
        private static void XsdToBeziehungenVerfassungsfeindlicheOrganisationen(ELSE elseXsd, IBeziehungenVerfassungsfeindlicheOrganisationenModel bvo)
        {
            bvo.Beziehungen = elseXsd.BeziehungOrganisationen.Vorhanden;
            bvo.Gespraech = elseXsd.BeziehungOrganisationen.Gespraech;
        }

        /// <summary>
        /// Writes pending proceedings and foreign convictions, each as a remark, a presence value
        /// and a follow-up flag. Both target objects must already be allocated.
        /// </summary>
        private static void AnhaengigeVerfahrenToXsd(IAnhaengigeVerfahrenModel av, ELSE elseXsd)
        {
            elseXsd.Strafverfahren.Bemerkung = av.Bemerkungen;
            elseXsd.Strafverfahren.Vorhanden = av.Verfahren;
            elseXsd.Strafverfahren.NachbearbeitungErforderlich = av.BemerkungenNachbearbeitungErforderlich;
            elseXsd.AuslandsVerurteilungen.Bemerkung = av.BemerkungenZuAuslandsVerurteilungen;
            elseXsd.AuslandsVerurteilungen.Vorhanden = av.AuslandsVerurteilungen;
            elseXsd.AuslandsVerurteilungen.NachbearbeitungErforderlich = av.BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich;
        }

        /// <summary>
        /// Proceedings are read unconditionally, but foreign convictions only when that element is
        /// present. Input without it leaves the model's conviction fields unchanged.
        /// </summary>
        private static void XsdToAnhaengigeVerfahren(ELSE elseXsd, IAnhaengigeVerfahrenModel av)
        {
            av.Bemerkungen = elseXsd.Strafverfahren.Bemerkung;
            av.Verfahren = elseXsd.Strafverfahren.Vorhanden;
            av.BemerkungenNachbearbeitungErforderlich = elseXsd.Strafverfahren.NachbearbeitungErforderlich;
            if (elseXsd.AuslandsVerurteilungen != null)
            {
                av.BemerkungenZuAuslandsVerurteilungen = elseXsd.AuslandsVerurteilungen.Bemerkung;
                av.AuslandsVerurteilungen = elseXsd.AuslandsVerurteilungen.Vorhanden;
                av.BemerkungenZuAuslandsVerurteilungenNachbearbeitungErforderlich = elseXsd.AuslandsVerurteilungen.NachbearbeitungErforderlich;
            }
        }

        /// <summary>
        /// A null model writes nothing, so the Sonstiges element stays as the caller created it.
        /// </summary>
        private static void SonstigesToXsd(ISonstigesModel s, ELSE elseXsd)
        {
            if (s == null)
                return;
            elseXsd.Sonstiges.SonstUmstaende = s.SonstigeUmstaende;
            elseXsd.Sonstiges.SonstUmstGespraech = s.Gespraech;
            elseXsd.Sonstiges.Sue = s.VorherigeUeberpruefung;
            // Earlier checks become a tSueFrueher array of the same length, holding the date, its
            // format, the kind of check and the checking body for each entry. A null list leaves
            // SueFrueher unset.
            if (s.FruehereUeberpruefungen != null)
            {
                elseXsd.Sonstiges.SueFrueher = new tSueFrueher[s.FruehereUeberpruefungen.Count];
                for (int i = 0; i < s.FruehereUeberpruefungen.Count; i++)
                {
                    elseXsd.Sonstiges.SueFrueher[i] = new tSueFrueher();
                    elseXsd.Sonstiges.SueFrueher[i].Am = DocModelCommonXmlStream.TypeDateOrEmptyToString(s.FruehereUeberpruefungen[i].Datum);
                    elseXsd.Sonstiges.SueFrueher[i].AmFormat = s.FruehereUeberpruefungen[i].DatumFormat;
                    elseXsd.Sonstiges.SueFrueher[i].Art = s.FruehereUeberpruefungen[i].Ueberpruefungsart;
                    elseXsd.Sonstiges.SueFrueher[i].Von = s.FruehereUeberpruefungen[i].UeberpruefendeStelle;
                }
            }
        }

        /// <summary>
        /// A null model is ignored. Otherwise the earlier-checks list is always replaced, so a
        /// document without SueFrueher yields an empty list.
        /// </summary>
        private static void XsdToSonstiges(ELSE elseXsd, ISonstigesModel s)
        {
            if (s == null)
                return;
            s.SonstigeUmstaende = elseXsd.Sonstiges.SonstUmstaende;
            s.Gespraech = elseXsd.Sonstiges.SonstUmstGespraech;
            s.VorherigeUeberpruefung = elseXsd.Sonstiges.Sue;
            s.FruehereUeberpruefungen = new List<Model.Items.FruehereUeberpruefungItem>();
            if (elseXsd.Sonstiges.SueFrueher != null)
            {
                foreach (var entry in elseXsd.Sonstiges.SueFrueher)
                {
                    FruehereUeberpruefungItem fu = new FruehereUeberpruefungItem();
                    // Unlike the trip dates, a missing AmFormat is taken over as null with no
                    // default.
                    fu.Datum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(entry.Am);
                    fu.DatumFormat = entry.AmFormat;
                    fu.UeberpruefendeStelle = entry.Von;
                    fu.Ueberpruefungsart = entry.Art;
                    fu.ParentModel = s;
                    s.FruehereUeberpruefungen.Add(fu);
                }
            }
        }

        /// <summary>
        /// Writes the supplementary remarks and skips every entry whose Generiert flag is set; a
        /// null model writes nothing.
        /// </summary>
        private static void ErgaenzendeAngabenToXsd(IErgaenzendeAngabenModel ea, ELSE elseXsd)
        {
            if (ea == null)
                return;
            elseXsd.ErgAngaben.AngabenKeine = ea.Keine;
            if (ea.ErgaenzendeAngaben != null)
            {
                // Only non-generated entries are stored. With five entries of which two are
                // generated, the array gets three elements, indexed 0 to 2, and the Generiert
                // value written is false for each of them.
                var noGeneratedNotes = ea.ErgaenzendeAngaben.Where(x => !x.Generiert);
                var noGeneratedNotesArray = noGeneratedNotes.ToArray();
                elseXsd.ErgAngaben.Angaben = new tAngaben[noGeneratedNotesArray.Length];
                for (int i = 0; i < noGeneratedNotesArray.Length; i++)
                {
                    elseXsd.ErgAngaben.Angaben[i] = new tAngaben();
                    var nota = noGeneratedNotesArray[i];
                    elseXsd.ErgAngaben.Angaben[i].Bemerkung = nota.Bemerkung;
                    elseXsd.ErgAngaben.Angaben[i].Nr = nota.Nummer;
                    elseXsd.ErgAngaben.Angaben[i].NrZusatz = nota.Suffix;
                    elseXsd.ErgAngaben.Angaben[i].Generiert = nota.Generiert;
                    elseXsd.ErgAngaben.Angaben[i].NachbearbeitungErforderlich = nota.NachbearbeitungErforderlich;
                }
            }
        }

        /// <summary>
        /// A null model is ignored; otherwise ea.Keine is always read.
        /// </summary>
        private static void XsdToErgaenzendeAngaben(ELSE elseXsd, IErgaenzendeAngabenModel ea)
        {
            if (ea == null)
                return;
            ea.Keine = elseXsd.ErgAngaben.AngabenKeine;
            // The list is replaced only when the Angaben array exists, so a missing array leaves
            // the existing entries in place.
            if (elseXsd.ErgAngaben.Angaben != null)
            {
                ea.ErgaenzendeAngaben = new List<Model.Items.ErgaenzendeAngabenItem>();
                for (int i = 0; i < elseXsd.ErgAngaben.Angaben.Length; i++)
                {
                    ErgaenzendeAngabenItem ergItem = new ErgaenzendeAngabenItem();
                    ergItem.Bemerkung = elseXsd.ErgAngaben.Angaben[i].Bemerkung;
                    ergItem.Nummer = elseXsd.ErgAngaben.Angaben[i].Nr;
                    ergItem.Suffix = elseXsd.ErgAngaben.Angaben[i].NrZusatz;
                    ergItem.Generiert = elseXsd.ErgAngaben.Angaben[i].Generiert;
                    ergItem.NachbearbeitungErforderlich = elseXsd.ErgAngaben.Angaben[i].NachbearbeitungErforderlich;
                    // Entries marked as generated are dropped on reading as well, so they never
                    // enter the model from XML. Only the items actually added receive a
                    // ParentModel.
                    if (!ergItem.Generiert)
                    {
                        ea.ErgaenzendeAngaben.Add(ergItem);
                        ergItem.ParentModel = ea;
                    }
                }
            }

        }


        /// <summary>
        /// Copies the three interview flags: KeinGespraech, MAD and SiBe.
        /// </summary>
        private static void PersoenlichesGespraechToXsd(IPersoenlichesGespraechModel pg, ELSE elseXsd)
        {
            elseXsd.Gespraech.KeinGespraech = pg.KeinGespraech;
            elseXsd.Gespraech.GespraechMAD = pg.MAD;
            elseXsd.Gespraech.GespraechSiBe = pg.SiBe;
        }

        /// <summary>
        /// Reads the three interview flags back; elseXsd.Gespraech must be present.
        /// </summary>
        private static void XsdToPersoenlichesGespraech(ELSE elseXsd, IPersoenlichesGespraechModel pg)
        {
            pg.KeinGespraech = elseXsd.Gespraech.KeinGespraech;
            pg.MAD = elseXsd.Gespraech.GespraechMAD;
            pg.SiBe = elseXsd.Gespraech.GespraechSiBe;
        }

        /// <summary>
        /// Writes BP contact data into Gespraech and MbP contact data into GespraechMbp. Each
        /// person gets a job and a private tGespraechTel holding a time window, a landline, a
        /// mobile number and an e-mail address; the private block also has a second e-mail. A null
        /// contact model leaves the matching elements untouched.
        /// </summary>
        private static void ErreichbarkeitToXsd(IErreichbarkeitModel ek, ELSE elseXsd)
        {
            if (ek.KontaktBp != null)
            {
                elseXsd.Gespraech.TelefonBeruf = new tGespraechTel();
                elseXsd.Gespraech.TelefonBeruf.TelefonZeit = ek.KontaktBp.UhrzeitVonBisBeruf;
                elseXsd.Gespraech.TelefonBeruf.TelefonNummer = ek.KontaktBp.TelefonnummerBeruf;
                elseXsd.Gespraech.TelefonBeruf.TelefonNummer2 = ek.KontaktBp.MobilfunknummerBeruf;
                elseXsd.Gespraech.TelefonBeruf.EmailAdresse = ek.KontaktBp.EmailBeruf;
                elseXsd.Gespraech.TelefonPrivat = new tGespraechTel();
                elseXsd.Gespraech.TelefonPrivat.TelefonZeit = ek.KontaktBp.UhrzeitVonBisPrivat;
                elseXsd.Gespraech.TelefonPrivat.TelefonNummer = ek.KontaktBp.TelefonnummerPrivat;
                elseXsd.Gespraech.TelefonPrivat.TelefonNummer2 = ek.KontaktBp.MobilfunknummerPrivat;
                elseXsd.Gespraech.TelefonPrivat.EmailAdresse = ek.KontaktBp.EmailPrivat;
                elseXsd.Gespraech.TelefonPrivat.EmailAdresse2 = ek.KontaktBp.WeitereEmailPrivat;
            }
            if (ek.KontaktMbp != null)
            {
                elseXsd.GespraechMbp.TelefonBeruf = new tGespraechTel();
                elseXsd.GespraechMbp.TelefonBeruf.TelefonZeit = ek.KontaktMbp.UhrzeitVonBisBeruf;
                elseXsd.GespraechMbp.TelefonBeruf.TelefonNummer = ek.KontaktMbp.TelefonnummerBeruf;
                elseXsd.GespraechMbp.TelefonBeruf.TelefonNummer2 = ek.KontaktMbp.MobilfunknummerBeruf;
                elseXsd.GespraechMbp.TelefonBeruf.EmailAdresse = ek.KontaktMbp.EmailBeruf;
                elseXsd.GespraechMbp.TelefonPrivat = new tGespraechTel();
                elseXsd.GespraechMbp.TelefonPrivat.TelefonZeit = ek.KontaktMbp.UhrzeitVonBisPrivat;
                elseXsd.GespraechMbp.TelefonPrivat.TelefonNummer = ek.KontaktMbp.TelefonnummerPrivat;
                elseXsd.GespraechMbp.TelefonPrivat.TelefonNummer2 = ek.KontaktMbp.MobilfunknummerPrivat;
                elseXsd.GespraechMbp.TelefonPrivat.EmailAdresse = ek.KontaktMbp.EmailPrivat;
                elseXsd.GespraechMbp.TelefonPrivat.EmailAdresse2 = ek.KontaktMbp.WeitereEmailPrivat;
            }
        }

        /// <summary>
        /// Builds a TelefonEmailKontaktModel for a person only if at least one of that person's two
        /// telephone blocks exists. Otherwise KontaktBp or KontaktMbp keeps its earlier value.
        /// </summary>
        private static void XsdToErreichbarkeit(ELSE elseXsd, IErreichbarkeitModel ek)
        {
            if (elseXsd.Gespraech.TelefonBeruf != null || elseXsd.Gespraech.TelefonPrivat != null)
            {
                // ParentModel is set at creation. If only the private block exists, the job fields
                // stay at their defaults, and the reverse also holds.
                var ta = new TelefonEmailKontaktModel() { ParentModel = ek };
                if (elseXsd.Gespraech.TelefonBeruf != null)
                {
                    ta.UhrzeitVonBisBeruf = elseXsd.Gespraech.TelefonBeruf.TelefonZeit;
                    ta.TelefonnummerBeruf = elseXsd.Gespraech.TelefonBeruf.TelefonNummer;
                    ta.MobilfunknummerBeruf = elseXsd.Gespraech.TelefonBeruf.TelefonNummer2;
                    ta.EmailBeruf = elseXsd.Gespraech.TelefonBeruf.EmailAdresse;
                }
                if (elseXsd.Gespraech.TelefonPrivat != null)
                {
                    ta.UhrzeitVonBisPrivat = elseXsd.Gespraech.TelefonPrivat.TelefonZeit;
                    ta.TelefonnummerPrivat = elseXsd.Gespraech.TelefonPrivat.TelefonNummer;
                    ta.MobilfunknummerPrivat = elseXsd.Gespraech.TelefonPrivat.TelefonNummer2;
                    ta.EmailPrivat = elseXsd.Gespraech.TelefonPrivat.EmailAdresse;
                    ta.WeitereEmailPrivat = elseXsd.Gespraech.TelefonPrivat.EmailAdresse2;
                }
                ek.KontaktBp = ta;
            }
            // Same reading for the MbP contact. GespraechMbp is dereferenced directly, so it must
            // be present.
            if (elseXsd.GespraechMbp.TelefonBeruf != null || elseXsd.GespraechMbp.TelefonPrivat != null)
            {
                var ta = new TelefonEmailKontaktModel() { ParentModel = ek };
                if (elseXsd.GespraechMbp.TelefonBeruf != null)
                {
                    ta.UhrzeitVonBisBeruf = elseXsd.GespraechMbp.TelefonBeruf.TelefonZeit;
                    ta.TelefonnummerBeruf = elseXsd.GespraechMbp.TelefonBeruf.TelefonNummer;
                    ta.MobilfunknummerBeruf = elseXsd.GespraechMbp.TelefonBeruf.TelefonNummer2;
                    ta.EmailBeruf = elseXsd.GespraechMbp.TelefonBeruf.EmailAdresse;
                }
                if (elseXsd.GespraechMbp.TelefonPrivat != null)
                {
                    ta.UhrzeitVonBisPrivat = elseXsd.GespraechMbp.TelefonPrivat.TelefonZeit;
                    ta.TelefonnummerPrivat = elseXsd.GespraechMbp.TelefonPrivat.TelefonNummer;
                    ta.MobilfunknummerPrivat = elseXsd.GespraechMbp.TelefonPrivat.TelefonNummer2;
                    ta.EmailPrivat = elseXsd.GespraechMbp.TelefonPrivat.EmailAdresse;
                    ta.WeitereEmailPrivat = elseXsd.GespraechMbp.TelefonPrivat.EmailAdresse2;
                }
                ek.KontaktMbp = ta;
            }
        }
    }
}
