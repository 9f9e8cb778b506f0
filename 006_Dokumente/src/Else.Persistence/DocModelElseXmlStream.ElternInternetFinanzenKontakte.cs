/*
 * Maps person, parent, internet-presence, financial and intelligence-contact data between the Else
 * model interfaces and the generated Else.Xsd classes, in both directions. Writers copy model
 * values into Xsd objects and readers build fresh model items from Xsd arrays. Both rely on
 * DocModelCommonXmlStream helpers to turn dates and master-data values into strings and back, and
 * on PZDIdAttribute to map enums to and from their PZD ids. Readers set ParentModel on every item
 * they create, linking it to the owning model. All methods are static and keep no shared state.
 * Several of them dereference an Xsd section without a null check, so the caller must supply that
 * section.
 */
using System.Collections.Generic;

using Else.Base.MasterData;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;

using MasterData = Else.Model.MasterData;

namespace Else.Persistence
{
    /// <summary>
    /// Stellt Funktionalitäten zum Persistieren von Else-Modellen zur Verfügung.<br/>
    /// Auf diese Weise ist ein von einem Else-Modell unabhängiger Zugriff auf die Daten möglich.
    /// </summary>
    public partial class DocModelElseXmlStream
    {
        /// <summary>
        /// Fills wp from the WeiterePersonalien section and does nothing when wp is null. When the
        /// section or its WeiterePersonen container is missing, wp also keeps its current values.
        /// When the container exists, Entfaellt is copied and WeiterePersonen is replaced by a new
        /// list, discarding earlier entries. A missing inner array therefore leaves an empty list;
        /// otherwise each Xsd person becomes one WeiterePersonModel, appended in file order.
        /// </summary>
        private static void XsdToWeiterePersonalien(Else.Xsd.ELSE elseXsd, IWeiterePersonalienModel wp)
        {
            if (wp == null)
                return;
            if (elseXsd.WeiterePersonalien != null && elseXsd.WeiterePersonalien.WeiterePersonen != null)
            {
                wp.Entfaellt = elseXsd.WeiterePersonalien.WeiterePersonen.PersonEntfaellt;
                wp.WeiterePersonen = new List<WeiterePersonModel>();
                if (elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen != null)
                {
                    foreach (var person in elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen)
                    {
                        var p = new WeiterePersonModel();

                        // WeiterePersonModel
                        p.Unbekannt = person.Unbekannt;

                        // WeiterePersonModel
                        p.IstGeschwister = person.IstGeschwister;

                        // WeiterePersonModel
                        p.Beziehung = person.Beziehung;

                        //PersonalienCommonModel (global)
                        p.KeineFruehereNamen = person.NamenFrueherKeine;
                        // FruehereNamen is only created when at least one former name is present.
                        // For a null or empty array the model keeps whatever a new
                        // WeiterePersonModel holds.
                        if (person.NamenFrueher?.Length > 0)
                        {
                            p.FruehereNamen = new List<FruehererNameItem>();
                        }
                        // If NamenFrueher is null, the null-conditional Length yields null and the
                        // lifted comparison 0 < null is false. The loop then never runs and never
                        // calls Add on a list that was not created above.
                        for (int i = 0; i < person.NamenFrueher?.Length; i++)
                        {
                            // Namensart is stored as a PZD id string and is turned back into the
                            // NameKind enum. ParentModel ties the item to the person being built.
                            p.FruehereNamen.Add(new FruehererNameItem
                            {
                                Name = person.NamenFrueher[i].NameFrueher,
                                Namensart = PZDIdAttribute.GetEnumByPZDId<NameKind>(person.NamenFrueher[i].Namensart),
                                ParentModel = p
                            });
                        }

                        //PersonalienCommonModel (global)
                        p.Geburtsbundesland = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(person.Geburtsbundesland);

                        //PersonalienCommonModel (global)
                        p.GeburtsDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(person.Geburtsdatum);

                        //PersonalienCommonModel (global)
                        p.Geburtskreis = person.Geburtskreis;

                        //PersonalienCommonModel (global)
                        p.Geburtsort = person.Geburtsort;

                        //PersonalienCommonModel (global)
                        p.Geburtsstaat =
                            MasterData.MDState.FixStateFromStateText(
                                MasterData.MDState.Convert(
                                    DocModelCommonXmlStream.StringToMDValue(
                                        person.Geburtsstaat)),
                                person.GeburtsstaatText);

                        //PersonalienCommonModel (global)
                        p.GeburtsstaatText = person.GeburtsstaatText;

                        //PersonalienCommonModel (global)
                        p.Name = person.Name;

                        //PersonalienCommonModel (global)
                        p.Rufname = person.Rufname;

                        //PersonalienCommonModel (global)
                        p.KeineWeiterenVornamen = person.WeitereVornamenKeine;

                        // Das Flag der Abweichung muss ausgelesen werden, da sonst beim erneuten Öffnen
                        // und Speichern die Abweichung als Bemerkung übertragen wird.
                        p.CityNotFromListConfirmed.Confirmed = person.OrtAbweichendBestaetigt;

                        //PersonalienCommonModel (global)
                        if (person.Vornamen?.Length > 0)
                        {
                            // The list is created only when first names exist. Clearing
                            // KeineWeiterenVornamen here overrides the value copied from
                            // WeitereVornamenKeine a few lines above: a file that says "no further
                            // first names" yet lists one ends up with false.
                            p.WeitereVornamen = new List<VornameItem>();
                            p.KeineWeiterenVornamen = false;
                        }
                        // This uses the same null-safe bound as the former-names loop. With a null
                        // Vornamen array the condition is false from the start.
                        for (int v = 0; v < person.Vornamen?.Length; v++)
                        {
                            p.WeitereVornamen.Add(new VornameItem
                            {
                                Vorname = person.Vornamen[v].Vorname,
                                ParentModel = p
                            });
                        }

                        // Personalien.Staatsangehoerigkeiten
                        p.Staatsangehoerigkeiten = new List<NationalityItem>();
                        // Staatsangehoerigkeiten is always a new list. A person without StaatsAng
                        // entries gets an empty list, not null.
                        if (person.StaatsAng != null)
                        {
                            foreach (var staatsAng in person.StaatsAng)
                            {
                                var st = new NationalityItem();

                                // The stored code is converted to a master-data value, then to an
                                // MDState, and finally passed with the citizenship text to
                                // FixStateFromCitizenShipText. The birth state above goes through
                                // FixStateFromStateText instead.
                                st.Nationality =
                                    MasterData.MDState.FixStateFromCitizenShipText(
                                        MasterData.MDState.Convert(
                                            DocModelCommonXmlStream.StringToMDValue(
                                                staatsAng.StaatsAng)),
                                        staatsAng.StaatsAngText);

                                // The free text is kept next to the resolved state as well, so
                                // both survive a later write.
                                st.NationalityText = staatsAng.StaatsAngText;

                                // The status comes straight from its PZD id. Unlike XsdToEltern,
                                // no Verstorben flag overrides it here.
                                st.Status = PZDIdAttribute.GetEnumByPZDId<NationalityStatus>(staatsAng.StaatStatus);

                                st.Bemerkung = staatsAng.StaatsAngBemerkung;

                                st.BemerkungNachbearbeitungErforderlich = staatsAng.NachbearbeitungErforderlich;

                                st.ParentModel = p;

                                p.Staatsangehoerigkeiten.Add(st);
                            }
                        }
                        // The Xsd gender value is translated by GeschlechtToSex. The confirmation
                        // that no gender was chosen is restored separately on the next line.
                        p.Geschlecht = DocModelCommonXmlStream.GeschlechtToSex(person.Geschlecht);
                        p.NoSexSelectedConfirmed.Confirmed = person.KeineGeschlechtsangabeBestaetigt;
                        // The parent link is set before the person is added to wp.WeiterePersonen.
                        p.ParentModel = wp;
                        wp.WeiterePersonen.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Produces a new tAngehoeriger for a parent, or sets ang to null when pe is null.
        /// Geburtsort and Wohnort are always created, even when all their fields are empty. For
        /// each collection, a null model list leaves the Xsd array null, while an empty list gives
        /// a zero-length array.
        /// </summary>
        private static void ElternToXsd(IPersonalienElternModel pe, out Else.Xsd.tAngehoeriger ang)
        {
            ang = null;
            if (pe != null)
            {
                ang = new Else.Xsd.tAngehoeriger();

                ang.Unbekannt = pe.Unbekannt;
                ang.Bemerkung = pe.BemerkungenZuUnbekannt;
                ang.NachbearbeitungErforderlich = pe.BemerkungenZuUnbekanntNachbearbeitungErforderlich;
                // The birth date is written via TypeDateOrEmptyToString, the counterpart of
                // StringToTypeDateOrEmpty used when reading.
                ang.Geburtsdatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(pe.GeburtsDatum);
                ang.Geburtsort = new Else.Xsd.tGeburtsort();
                // Master-data values such as Bundesland and Staat become strings through
                // MDValueToString. XsdToEltern reverses this with StringToMDValue.
                ang.Geburtsort.Bundesland = DocModelCommonXmlStream.MDValueToString(pe.Geburtsbundesland);
                ang.Geburtsort.Kreis = pe.Geburtskreis;
                ang.Geburtsort.Ort = pe.Geburtsort;
                ang.Geburtsort.Staat = DocModelCommonXmlStream.MDValueToString(pe.Geburtsstaat);
                ang.Geburtsort.StaatText = pe.GeburtsstaatText;
                ang.Name = pe.Name;
                ang.Rufname = pe.Rufname;
                ang.WeitereVornamenKeine = pe.KeineWeiterenVornamen;
                if (pe.Staatsangehoerigkeiten != null)
                {
                    // The array is sized to the model list, so index i in the file matches index i
                    // in the model.
                    ang.StaatsAngehoerigkeiten = new Else.Xsd.tStaatsAng[pe.Staatsangehoerigkeiten.Count];
                    for (int i = 0; i < pe.Staatsangehoerigkeiten.Count; i++)
                    {
                        var staat = pe.Staatsangehoerigkeiten[i];
                        ang.StaatsAngehoerigkeiten[i] = new Else.Xsd.tStaatsAng();
                        ang.StaatsAngehoerigkeiten[i].StaatsAng = DocModelCommonXmlStream.MDValueToString(staat.Nationality);
                        ang.StaatsAngehoerigkeiten[i].StaatsAngText = staat.NationalityText;
                        // The status enum is written as its PZD id, mirroring GetEnumByPZDId on
                        // the read side.
                        ang.StaatsAngehoerigkeiten[i].StaatStatus = PZDIdAttribute.GetPZDId<NationalityStatus>(staat.Status);
                        ang.StaatsAngehoerigkeiten[i].StaatsAngBemerkung = staat.Bemerkung;
                        ang.StaatsAngehoerigkeiten[i].NachbearbeitungErforderlich = staat.BemerkungNachbearbeitungErforderlich;
                    }
                }
                // Verstorben is written unchanged. When read back, a true value replaces every
                // nationality status with Unknown.
                ang.Verstorben = pe.Verstorben;
                ang.Wohnort = new Else.Xsd.tAngehoerigerAdresse();
                ang.Wohnort.Staat = DocModelCommonXmlStream.MDValueToString(pe.Staat);
                ang.Wohnort.StaatText = pe.StaatText;
                ang.Wohnort.Hausnummer = pe.Hausnummer;
                ang.Wohnort.Ort = pe.Ort;
                ang.Wohnort.Plz = pe.Postleitzahl;
                ang.Wohnort.Strasse = pe.Strasse;
                // The three "not from list" confirmations are written so that deviating postcode,
                // city and residence entries stay confirmed after reloading.
                ang.PlzAbweichendBestaetigt = pe.PlzNotFromListConfirmed.Confirmed;

                // Das Flag der Abweichung muss ausgelesen werden, da sonst beim erneuten Öffnen
                // und Speichern die Abweichung als Bemerkung übertragen wird.
                ang.OrtAbweichendBestaetigt = pe.CityNotFromListConfirmed.Confirmed;

                ang.ResidenzAbweichendBestaetigt = pe.ResidenceNotFromListConfirmed.Confirmed;
                // The "no former names" flag is written independently of the list below. Both may
                // therefore appear together in the file.
                ang.NamenFrueherKeine = pe.KeineFruehereNamen;
                if (pe.FruehereNamen != null)
                {
                    ang.NamenFrueher = new Else.Xsd.tNameFrueher[pe.FruehereNamen.Count];
                    for (int i = 0; i < pe.FruehereNamen.Count; i++)
                    {
                        var fr = pe.FruehereNamen[i];
                        ang.NamenFrueher[i] = new Else.Xsd.tNameFrueher();
                        ang.NamenFrueher[i].NameFrueher = fr.Name;
                        // Only the name and its kind go to the file. ParentModel exists only in
                        // the model and is rebuilt by XsdToEltern.
                        ang.NamenFrueher[i].Namensart = PZDIdAttribute.GetPZDId<NameKind>(fr.Namensart);
                    }
                }
                // Only the first name is written for each entry. A null WeitereVornamen leaves the
                // Vornamen array null.
                if (pe.WeitereVornamen != null)
                {
                    ang.Vornamen = new Else.Xsd.tVorname[pe.WeitereVornamen.Count];
                    for (int i = 0; i < pe.WeitereVornamen.Count; i++)
                    {
                        var wv = pe.WeitereVornamen[i];
                        ang.Vornamen[i] = new Else.Xsd.tVorname();
                        ang.Vornamen[i].Vorname = wv.Vorname;
                    }
                }
            }
        }

        /// <summary>
        /// Fills pe from a tAngehoeriger. Both arguments are dereferenced directly, so neither may
        /// be null. Nationalities, former names and first names are always replaced by new lists,
        /// so data already in pe is discarded. Missing Geburtsort or Wohnort blocks leave the
        /// matching fields of pe unchanged.
        /// </summary>
        private static void XsdToEltern(Else.Xsd.tAngehoeriger ang, IPersonalienElternModel pe)
        {
            pe.Unbekannt = ang.Unbekannt;
            pe.BemerkungenZuUnbekannt = ang.Bemerkung;
            pe.BemerkungenZuUnbekanntNachbearbeitungErforderlich = ang.NachbearbeitungErforderlich;
            pe.GeburtsDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(ang.Geburtsdatum);
            pe.Name = ang.Name;
            pe.Rufname = ang.Rufname;
            pe.KeineWeiterenVornamen = ang.WeitereVornamenKeine;
            pe.Staatsangehoerigkeiten = new List<NationalityItem>();
            if (ang.StaatsAngehoerigkeiten != null)
            {
                foreach (var staat in ang.StaatsAngehoerigkeiten)
                {
                    var st = new NationalityItem();

                    // The resolution chain is the same as for further persons: string to
                    // master-data value, then MDState, then correction with the citizenship text.
                    st.Nationality =
                        MasterData.MDState.FixStateFromCitizenShipText(
                            MasterData.MDState.Convert(
                                DocModelCommonXmlStream.StringToMDValue(
                                    staat.StaatsAng)),
                            staat.StaatsAngText);

                    // The original text is kept alongside the resolved state.
                    st.NationalityText = staat.StaatsAngText;

                    // Hier wird der Staatsangehörigkeits-Status aus Konsistenzgründen initialisiert,
                    // wenn das Elternteil verstorben ist, obwohl der Status im XML gesetzt sein könnten,
                    // da in einer aeltere Version des Modells ein Verstorben-Flag eingelesen worden sein 
                    // könnte, welches aber jetzt nicht mehr gesetzt bzw. nicht mehr gelesen werden sollte, da 
                    // das Staatsangehoerigkeit-Modell entweder mit dem Staatsangehörigkeits-Status oder über
                    // die Checkboxen "Verstorden/nicht mehr" leben verfügt.
                    st.Status =
                        (ang.Verstorben == true)
                            ? NationalityStatus.Unknown
                            : PZDIdAttribute.GetEnumByPZDId<NationalityStatus>(staat.StaatStatus);

                    // Remark and follow-up flag are copied one to one from the Xsd entry.
                    st.Bemerkung = staat.StaatsAngBemerkung;

                    st.BemerkungNachbearbeitungErforderlich = staat.NachbearbeitungErforderlich;

                    // The parent link lets the nationality item reach its owning parent model.
                    st.ParentModel = pe;

                    pe.Staatsangehoerigkeiten.Add(st);
                }
            }
            // Order does not matter here, because the status override above reads ang.Verstorben
            // directly rather than pe.Verstorben.
            pe.Verstorben = ang.Verstorben;
            // Without a Geburtsort block the birth fields keep their previous values. The birth
            // state is a direct cast of the stored value to MDState, without the Convert and
            // FixStateFromStateText steps used for the residence state below.
            if (ang.Geburtsort != null)
            {
                pe.Geburtsbundesland = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(ang.Geburtsort.Bundesland);
                pe.Geburtskreis = ang.Geburtsort.Kreis;
                pe.Geburtsort = ang.Geburtsort.Ort;
                pe.Geburtsstaat = (MasterData.MDState)DocModelCommonXmlStream.StringToMDValue(ang.Geburtsort.Staat);
                pe.GeburtsstaatText = ang.Geburtsort.StaatText;
            }
            if (ang.Wohnort != null)
            {
                // The residence state is resolved with the state text through
                // FixStateFromStateText, the same way as a further person's birth state.
                pe.Staat =
                    MasterData.MDState.FixStateFromStateText(
                        MasterData.MDState.Convert(
                            DocModelCommonXmlStream.StringToMDValue(
                                ang.Wohnort.Staat)),
                        ang.Wohnort.StaatText);

                pe.StaatText = ang.Wohnort.StaatText;
                pe.Hausnummer = ang.Wohnort.Hausnummer;
                pe.Ort = ang.Wohnort.Ort;
                pe.Postleitzahl = ang.Wohnort.Plz;
                pe.Strasse = ang.Wohnort.Strasse;
            }
            // The confirmation flags are read even when Wohnort is missing, because they sit
            // directly on tAngehoeriger.
            pe.PlzNotFromListConfirmed.Confirmed = ang.PlzAbweichendBestaetigt;

            // Das Flag der Abweichung muss ausgelesen werden, da sonst beim erneuten Öffnen
            // und Speichern die Abweichung als Bemerkung übertragen wird.
            pe.CityNotFromListConfirmed.Confirmed = ang.OrtAbweichendBestaetigt;

            pe.ResidenceNotFromListConfirmed.Confirmed = ang.ResidenzAbweichendBestaetigt;
                        
            // The flag is restored as stored. Unlike the first names, the presence of former names
            // does not clear it.
            pe.KeineFruehereNamen = ang.NamenFrueherKeine;
            // A new list is created before the null check, so an absent NamenFrueher array gives
            // an empty list.
            pe.FruehereNamen = new List<FruehererNameItem>();
            if (ang.NamenFrueher != null)
            {
                foreach (var fr in ang.NamenFrueher)
                {
                    var fn = new FruehererNameItem();
                    fn.Name = fr.NameFrueher;
                    // The PZD id string is mapped back to NameKind, the reverse of GetPZDId in
                    // ElternToXsd.
                    fn.Namensart = PZDIdAttribute.GetEnumByPZDId<NameKind>(fr.Namensart);
                    fn.ParentModel = pe;
                    pe.FruehereNamen.Add(fn);
                }
            }

            // WeitereVornamen is always a new list, even when the file has no Vornamen array.
            pe.WeitereVornamen = new List<VornameItem>();
            if (ang.Vornamen != null)
            {
                foreach (var wv in ang.Vornamen)
                {
                    var v = new VornameItem();
                    v.Vorname = wv.Vorname;
                    v.ParentModel = pe;
                    pe.WeitereVornamen.Add(v);
                }

                // Wird mindestens ein weiterer Vorname angegeben, ist KeineWeiteren = false.
                if (pe.WeitereVornamen.Count > 0)
                {
                    // This only runs when a Vornamen array exists. For example,
                    // WeitereVornamenKeine = true together with one Vorname entry leaves
                    // KeineWeiterenVornamen = false.
                    pe.KeineWeiterenVornamen = false;
                }
            }
        }

        /// <summary>
        /// Writes internet presences and social-network memberships into elseXsd.InternetPraesenz,
        /// which must already exist. The Bp lists are written whenever non-null, so an empty list
        /// becomes a zero-length array. The Mbp lists are written only when they contain at least
        /// one entry. Otherwise the Mbp arrays on the Xsd object are not assigned here.
        /// </summary>
        private static void InternetPraesenzToXsd(IMADInternetSozialeNetzeModel isn, Else.Xsd.ELSE elseXsd)
        {
            // The yes/no answer is written separately from the list of pages. Either may be set
            // without the other.
            elseXsd.InternetPraesenz.EigeneInternetSeiten = isn.EigeneInternetSeiten;
            if (isn.InternetpraesenzenBp != null)
            {
                elseXsd.InternetPraesenz.Internetpraesenzen = new Else.Xsd.tMADInternetPraesenz[isn.InternetpraesenzenBp.Count];
                for (int i = 0; i < isn.InternetpraesenzenBp.Count; i++)
                {
                    // Each entry copies only Bezeichnung and Adresse, and the array keeps the
                    // model's order.
                    var ip = isn.InternetpraesenzenBp[i];
                    elseXsd.InternetPraesenz.Internetpraesenzen[i] = new Else.Xsd.tMADInternetPraesenz();
                    elseXsd.InternetPraesenz.Internetpraesenzen[i].Bezeichnung = ip.Bezeichnung;
                    elseXsd.InternetPraesenz.Internetpraesenzen[i].Adresse = ip.Adresse;
                }
            }
            // The added Count > 0 test is the one difference from the Bp branch above. An empty
            // Mbp list produces no array, whereas an empty Bp list produces an empty one.
            if (isn.InternetpraesenzenMbp != null && isn.InternetpraesenzenMbp.Count > 0)
            {
                elseXsd.InternetPraesenz.InternetpraesenzenMbp = new Else.Xsd.tMADInternetPraesenz[isn.InternetpraesenzenMbp.Count];
                for (int i = 0; i < isn.InternetpraesenzenMbp.Count; i++)
                {
                    var ip = isn.InternetpraesenzenMbp[i];
                    elseXsd.InternetPraesenz.InternetpraesenzenMbp[i] = new Else.Xsd.tMADInternetPraesenz();
                    elseXsd.InternetPraesenz.InternetpraesenzenMbp[i].Bezeichnung = ip.Bezeichnung;
                    elseXsd.InternetPraesenz.InternetpraesenzenMbp[i].Adresse = ip.Adresse;
                }
            }
            // The membership answer is written before and independently of the list of networks.
            elseXsd.InternetPraesenz.MitgliedschaftSozialeNetze = isn.MitgliedschaftSozialeNetze;
            if (isn.SozialeNetzeBp != null)
            {
                elseXsd.InternetPraesenz.SozialeNetze = new Else.Xsd.tMADSozialesNetz[isn.SozialeNetzeBp.Count];
                for (int i = 0; i < isn.SozialeNetzeBp.Count; i++)
                {
                    // Each network copies only Name and Nutzerkennung.
                    var sn = isn.SozialeNetzeBp[i];
                    elseXsd.InternetPraesenz.SozialeNetze[i] = new Else.Xsd.tMADSozialesNetz();
                    elseXsd.InternetPraesenz.SozialeNetze[i].Name = sn.Name;
                    elseXsd.InternetPraesenz.SozialeNetze[i].Nutzerkennung = sn.Nutzerkennung;
                }
            }
            // Like the Mbp presences, Mbp networks are skipped when the list is empty.
            if (isn.SozialeNetzeMbp != null && isn.SozialeNetzeMbp.Count > 0)
            {
                elseXsd.InternetPraesenz.SozialeNetzeMbp = new Else.Xsd.tMADSozialesNetz[isn.SozialeNetzeMbp.Count];
                for (int i = 0; i < isn.SozialeNetzeMbp.Count; i++)
                {
                    var sn = isn.SozialeNetzeMbp[i];
                    elseXsd.InternetPraesenz.SozialeNetzeMbp[i] = new Else.Xsd.tMADSozialesNetz();
                    elseXsd.InternetPraesenz.SozialeNetzeMbp[i].Name = sn.Name;
                    elseXsd.InternetPraesenz.SozialeNetzeMbp[i].Nutzerkennung = sn.Nutzerkennung;
                }
            }
        }

        /// <summary>
        /// Reads the InternetPraesenz section into isn and does nothing when that section is
        /// absent. Each of the four lists is replaced only when its Xsd array exists; otherwise the
        /// model keeps its existing list. A present but empty array yields an empty list.
        /// </summary>
        private static void XsdToInternetPraesenz(Else.Xsd.ELSE elseXsd, IMADInternetSozialeNetzeModel isn)
        {
            if (elseXsd.InternetPraesenz != null)
            {
                isn.EigeneInternetSeiten = elseXsd.InternetPraesenz.EigeneInternetSeiten;
                if (elseXsd.InternetPraesenz.Internetpraesenzen != null)
                {
                    // A fresh list replaces any earlier one. Each item gets its values and a
                    // parent link back to isn.
                    isn.InternetpraesenzenBp = new List<InternetPraesenzItem>();
                    foreach (var ip in elseXsd.InternetPraesenz.Internetpraesenzen)
                    {
                        var p = new InternetPraesenzItem();
                        p.Bezeichnung = ip.Bezeichnung;
                        p.Adresse = ip.Adresse;
                        p.ParentModel = isn;
                        isn.InternetpraesenzenBp.Add(p);
                    }
                }
                // Mbp entries have the same item type as Bp entries and are kept in a separate
                // list.
                if (elseXsd.InternetPraesenz.InternetpraesenzenMbp != null)
                {
                    isn.InternetpraesenzenMbp = new List<InternetPraesenzItem>();
                    foreach (var ip in elseXsd.InternetPraesenz.InternetpraesenzenMbp)
                    {
                        var p = new InternetPraesenzItem();
                        p.Bezeichnung = ip.Bezeichnung;
                        p.Adresse = ip.Adresse;
                        p.ParentModel = isn;
                        isn.InternetpraesenzenMbp.Add(p);
                    }
                }
                // The membership flag is copied before the network lists, mirroring the writer.
                isn.MitgliedschaftSozialeNetze = elseXsd.InternetPraesenz.MitgliedschaftSozialeNetze;
                if (elseXsd.InternetPraesenz.SozialeNetze != null)
                {
                    // Each Xsd network becomes a SozialesNetzwerkItem carrying Name, Nutzerkennung
                    // and the parent link.
                    isn.SozialeNetzeBp = new List<SozialesNetzwerkItem>();
                    foreach (var sn in elseXsd.InternetPraesenz.SozialeNetze)
                    {
                        var p = new SozialesNetzwerkItem();
                        p.Name = sn.Name;
                        p.Nutzerkennung = sn.Nutzerkennung;
                        p.ParentModel = isn;
                        isn.SozialeNetzeBp.Add(p);
                    }
                }
                // An absent SozialeNetzeMbp array leaves isn.SozialeNetzeMbp unchanged.
                if (elseXsd.InternetPraesenz.SozialeNetzeMbp != null)
                {
                    isn.SozialeNetzeMbp = new List<SozialesNetzwerkItem>();
                    foreach (var sn in elseXsd.InternetPraesenz.SozialeNetzeMbp)
                    {
                        var p = new SozialesNetzwerkItem();
                        p.Name = sn.Name;
                        p.Nutzerkennung = sn.Nutzerkennung;
                        p.ParentModel = isn;
                        isn.SozialeNetzeMbp.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Copies six scalar fields into elseXsd.FinanzielleSituation, which must already exist.
        /// Note the differing names, such as Bemerkungen to Bemerkung and Zwangsvollstreckungen to
        /// Zwang.
        /// </summary>
        private static void FinanzielleSituationToXsd(IFinanzielleSituationModel fs, Else.Xsd.ELSE elseXsd)
        {
            elseXsd.FinanzielleSituation.Bemerkung = fs.Bemerkungen;
            elseXsd.FinanzielleSituation.NachbearbeitungErforderlich = fs.BemerkungenNachbearbeitungErforderlich;
            elseXsd.FinanzielleSituation.Gespraech = fs.Gespraech;
            elseXsd.FinanzielleSituation.Verpflichtung = fs.Verpflichtungen;
            elseXsd.FinanzielleSituation.Zwang = fs.Zwangsvollstreckungen;
            elseXsd.FinanzielleSituation.ZwangGespraech = fs.ZwangsvollstreckungenGespraech;
        }

        /// <summary>
        /// This is the exact reverse of FinanzielleSituationToXsd. The section is read without a
        /// null check, so the file must contain it.
        /// </summary>
        private static void XsdToFinanzielleSituation(Else.Xsd.ELSE elseXsd, IFinanzielleSituationModel fs)
        {
            fs.Bemerkungen = elseXsd.FinanzielleSituation.Bemerkung;
            fs.BemerkungenNachbearbeitungErforderlich = elseXsd.FinanzielleSituation.NachbearbeitungErforderlich;
            fs.Gespraech = elseXsd.FinanzielleSituation.Gespraech;
            fs.Verpflichtungen = elseXsd.FinanzielleSituation.Verpflichtung;
            fs.Zwangsvollstreckungen = elseXsd.FinanzielleSituation.Zwang;
            fs.ZwangsvollstreckungenGespraech = elseXsd.FinanzielleSituation.ZwangGespraech;
        }

        /// <summary>
        /// Writes the contacts answer and its interview field into the existing
        /// KontakteNachrichtendienste section.
        /// </summary>
        private static void KontakteNachrichtendiensteToXsd(IKontakteNachrichtendiensteModel kn, Else.Xsd.ELSE elseXsd)
        {
            elseXsd.KontakteNachrichtendienste.Kontakt = kn.Kontakte;
            elseXsd.KontakteNachrichtendienste.KontaktGespraech = kn.Gespraech;
        }

        /// <summary>
        /// Reads both fields back without a null check on the section. The order of the two
        /// assignments does not matter.
        /// </summary>
        private static void XsdToKontakteNachrichtendienste(Else.Xsd.ELSE elseXsd, IKontakteNachrichtendiensteModel kn)
        {
            kn.Gespraech = elseXsd.KontakteNachrichtendienste.KontaktGespraech;
            kn.Kontakte = elseXsd.KontakteNachrichtendienste.Kontakt;
        }
    }
}
