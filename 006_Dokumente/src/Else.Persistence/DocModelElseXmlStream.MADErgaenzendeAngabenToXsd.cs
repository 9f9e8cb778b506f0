/*
 * Copies an IMADErgaenzendeAngabenModel onto an existing tErgaenzendeSue object from Else.Xsd, one
 * section at a time: AngabenZuKindern, AngabenZuGeschwistern, AbgeschlosseneVerfahren,
 * KontakteNachrichtendiensteMAD, the two Auskunftsperson lists and ErgaenzendeAngaben. Each
 * section is read only when its model property is non-null, and is then written to a newly created
 * target object. Model lists become target arrays, element by element in list order. Value
 * conversions go to helpers: PZDIdAttribute.GetPZDId for enum-like values, DocModelCommonXmlStream
 * for dates, master-data values and sex, and AuskunftspersonToXsd for reference persons. The
 * caller must create the target; the method fills it and returns nothing.
 */
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Types;
using Else.Xsd;
using System.Linq;

namespace Else.Persistence
{
    public partial class DocModelElseXmlStream
    {
        /// <summary>
        /// Fills ergSue in place and returns nothing. A section whose model property is null leaves
        /// its target property unassigned, so the target keeps whatever it already held. ergSue is
        /// dereferenced without a check, so callers must pass an instance.
        /// </summary>
        private static void MADErgaenzendeAngabenToXsd(IMADErgaenzendeAngabenModel ea, tErgaenzendeSue ergSue)
        {
            // A null model writes nothing at all, not even the Auskunftspersonen container that
            // every other path creates.
            if (ea == null)
                return;

            #region Angaben zu Kindern

            // The tAlleKinder object, and with it the KinderKeine flag, is only created when the
            // model carries this section.
            if (ea.AngabenZuKindern != null)
            {
                ergSue.Kinder = new tAlleKinder();
                // The Entfaellt flag and the Kinder list are copied independently. Nothing here
                // checks that a "no children" flag and a non-empty list agree.
                ergSue.Kinder.KinderKeine = ea.AngabenZuKindern.Entfaellt;

                // A null list leaves Kinder null in the output. An empty list produces a
                // zero-length array, so the two cases stay distinct after serialization.
                if (ea.AngabenZuKindern.Kinder != null)
                {
                    // The array is sized to Count and filled by index, so output position i always
                    // matches model position i. For example, three children give indices 0 to 2.
                    ergSue.Kinder.Kinder = new tKind[ea.AngabenZuKindern.Kinder.Count];
                    for (int i = 0; i < ea.AngabenZuKindern.Kinder.Count; i++)
                    {
                        var itemxsd = ea.AngabenZuKindern.Kinder[i];
                        ergSue.Kinder.Kinder[i] = new tKind();
                        #region allgemeine Daten

                        ergSue.Kinder.Kinder[i].Unbekannt = itemxsd.Unbekannt;
                        // Children convert their relation through GetPZDId<ChildRelation>.
                        // Siblings copy Beziehung unchanged, so the two relation fields differ in
                        // type and must not be mapped alike.
                        ergSue.Kinder.Kinder[i].Beziehung = PZDIdAttribute.GetPZDId<ChildRelation>(itemxsd.Beziehung);
                        ergSue.Kinder.Kinder[i].Name = itemxsd.Name;
                        ergSue.Kinder.Kinder[i].Rufname = itemxsd.Rufname;
                        ergSue.Kinder.Kinder[i].WeitereVornamenKeine = itemxsd.KeineWeiterenVornamen;
                        ergSue.Kinder.Kinder[i].NamenFrueherKeine = itemxsd.KeineFruehereNamen;

                        // FruehereNamen and WeitereVornamen are copied only when present. The
                        // matching KeineFruehereNamen and KeineWeiterenVornamen flags were already
                        // written above, whatever the lists contain.
                        if (itemxsd.FruehereNamen != null)
                        {
                            ergSue.Kinder.Kinder[i].NamenFrueher = new tNameFrueher[itemxsd.FruehereNamen.Count];
                            for (int j = 0; j < itemxsd.FruehereNamen.Count; j++)
                            {
                                var nameitem = itemxsd.FruehereNamen[j];
                                ergSue.Kinder.Kinder[i].NamenFrueher[j] = new tNameFrueher();
                                ergSue.Kinder.Kinder[i].NamenFrueher[j].NameFrueher = nameitem.Name;
                                ergSue.Kinder.Kinder[i].NamenFrueher[j].Namensart = PZDIdAttribute.GetPZDId<NameKind>(nameitem.Namensart);
                            }
                        }
                        // Only the Vorname text of each further first name is carried over.
                        if (itemxsd.WeitereVornamen != null)
                        {
                            ergSue.Kinder.Kinder[i].Vornamen = new tVorname[itemxsd.WeitereVornamen.Count];
                            for (int j = 0; j < itemxsd.WeitereVornamen.Count; j++)
                            {
                                var vornameitem = itemxsd.WeitereVornamen[j];
                                ergSue.Kinder.Kinder[i].Vornamen[j] = new tVorname();
                                ergSue.Kinder.Kinder[i].Vornamen[j].Vorname = vornameitem.Vorname;
                            }
                        }
                        // Birth dates go through TypeDateOrEmptyToString, which turns the model's
                        // date type into the string form the XSD field holds. Geburtsbundesland
                        // and Geburtsstaat go through MDValueToString, while GeburtsstaatText is
                        // copied as free text.
                        ergSue.Kinder.Kinder[i].Geburtsdatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(itemxsd.GeburtsDatum);
                        ergSue.Kinder.Kinder[i].Geburtsort = itemxsd.Geburtsort;
                        ergSue.Kinder.Kinder[i].Geburtskreis = itemxsd.Geburtskreis;
                        ergSue.Kinder.Kinder[i].Geburtsbundesland = DocModelCommonXmlStream.MDValueToString(itemxsd.Geburtsbundesland);
                        ergSue.Kinder.Kinder[i].Geburtsstaat = DocModelCommonXmlStream.MDValueToString(itemxsd.Geburtsstaat);
                        ergSue.Kinder.Kinder[i].GeburtsstaatText = itemxsd.GeburtsstaatText;
                        // WohntBeiBP and WohnsitzBerechnet exist only on children. The sibling
                        // mapping below copies Wohnsitz alone.
                        ergSue.Kinder.Kinder[i].WohntBeiBP = itemxsd.WohntBeiBP;
                        ergSue.Kinder.Kinder[i].Wohnsitz = itemxsd.Wohnsitz;
                        ergSue.Kinder.Kinder[i].WohnsitzBerechnet = itemxsd.WohnsitzBerechnet;
                        // Each nationality entry becomes one tStaatsAng. The code, the free text,
                        // the GetPZDId-converted status, the remark and its follow-up flag are all
                        // copied from the same list element.
                        if (itemxsd.Staatsangehoerigkeiten != null)
                        {
                            ergSue.Kinder.Kinder[i].StaatsAng = new tStaatsAng[itemxsd.Staatsangehoerigkeiten.Count];
                            for (int j = 0; j < itemxsd.Staatsangehoerigkeiten.Count; j++)
                            {
                                var stitem = itemxsd.Staatsangehoerigkeiten[j];
                                ergSue.Kinder.Kinder[i].StaatsAng[j] = new tStaatsAng();
                                ergSue.Kinder.Kinder[i].StaatsAng[j].StaatsAng = DocModelCommonXmlStream.MDValueToString(stitem.Nationality);
                                ergSue.Kinder.Kinder[i].StaatsAng[j].StaatsAngText = stitem.NationalityText;
                                ergSue.Kinder.Kinder[i].StaatsAng[j].StaatStatus = PZDIdAttribute.GetPZDId<NationalityStatus>(stitem.Status);
                                ergSue.Kinder.Kinder[i].StaatsAng[j].StaatsAngBemerkung = stitem.Bemerkung;
                                ergSue.Kinder.Kinder[i].StaatsAng[j].NachbearbeitungErforderlich = stitem.BemerkungNachbearbeitungErforderlich;
                            }
                        }
                        // The sex and its confirmation flag are child-only fields. The sibling
                        // mapping writes neither.
                        ergSue.Kinder.Kinder[i].Geschlecht = DocModelCommonXmlStream.SexToGeschlecht(itemxsd.Geschlecht);
                        // NoSexSelectedConfirmed and CityNotFromListConfirmed are dereferenced
                        // directly, so every child item must carry both confirmation objects.
                        ergSue.Kinder.Kinder[i].KeineGeschlechtsangabeBestaetigt = itemxsd.NoSexSelectedConfirmed.Confirmed;
                        ergSue.Kinder.Kinder[i].OrtAbweichendBestaetigt = itemxsd.CityNotFromListConfirmed.Confirmed;

                        #endregion allgemeine Daten
                    }
                }
            }

            #endregion Angaben zu Kindern

            #region Angaben zu Geschwister(n)

            // The sibling section follows the same pattern as the children: a new
            // tAlleGeschwister, the Entfaellt flag, then one tWeiterePerson per entry of
            // WeiterePersonen.
            if (ea.AngabenZuGeschwistern != null)
            {
                ergSue.Geschw = new tAlleGeschwister();
                ergSue.Geschw.GeschwKeine = ea.AngabenZuGeschwistern.Entfaellt;
                if (ea.AngabenZuGeschwistern.WeiterePersonen != null)
                {
                    // The array is sized to WeiterePersonen.Count and indexed in parallel with it,
                    // like the children array.
                    ergSue.Geschw.Geschwister = new tWeiterePerson[ea.AngabenZuGeschwistern.WeiterePersonen.Count];
                    for (int i = 0; i < ea.AngabenZuGeschwistern.WeiterePersonen.Count; i++)
                    {
                        var itemxsd = ea.AngabenZuGeschwistern.WeiterePersonen[i];
                        ergSue.Geschw.Geschwister[i] = new tWeiterePerson();
                        #region allgemeine Daten

                        ergSue.Geschw.Geschwister[i].Unbekannt = itemxsd.Unbekannt;
                        // IstGeschwister exists only on this type, so each entry in the list
                        // carries its own flag and is not assumed to be a sibling.
                        ergSue.Geschw.Geschwister[i].IstGeschwister = itemxsd.IstGeschwister;
                        ergSue.Geschw.Geschwister[i].Beziehung = itemxsd.Beziehung;
                        ergSue.Geschw.Geschwister[i].Name = itemxsd.Name;
                        ergSue.Geschw.Geschwister[i].Rufname = itemxsd.Rufname;
                        ergSue.Geschw.Geschwister[i].WeitereVornamenKeine = itemxsd.KeineWeiterenVornamen;
                        ergSue.Geschw.Geschwister[i].NamenFrueherKeine = itemxsd.KeineFruehereNamen;

                        if (itemxsd.FruehereNamen != null)
                        {
                            ergSue.Geschw.Geschwister[i].NamenFrueher = new tNameFrueher[itemxsd.FruehereNamen.Count];
                            for (int j = 0; j < itemxsd.FruehereNamen.Count; j++)
                            {
                                var nameitem = itemxsd.FruehereNamen[j];
                                ergSue.Geschw.Geschwister[i].NamenFrueher[j] = new tNameFrueher();
                                ergSue.Geschw.Geschwister[i].NamenFrueher[j].NameFrueher = nameitem.Name;
                                ergSue.Geschw.Geschwister[i].NamenFrueher[j].Namensart = PZDIdAttribute.GetPZDId<NameKind>(nameitem.Namensart);
                            }
                        }
                        if (itemxsd.WeitereVornamen != null)
                        {
                            ergSue.Geschw.Geschwister[i].Vornamen = new tVorname[itemxsd.WeitereVornamen.Count];
                            for (int j = 0; j < itemxsd.WeitereVornamen.Count; j++)
                            {
                                var vornameitem = itemxsd.WeitereVornamen[j];
                                ergSue.Geschw.Geschwister[i].Vornamen[j] = new tVorname();
                                ergSue.Geschw.Geschwister[i].Vornamen[j].Vorname = vornameitem.Vorname;
                            }
                        }
                        ergSue.Geschw.Geschwister[i].Geburtsdatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(itemxsd.GeburtsDatum);
                        ergSue.Geschw.Geschwister[i].Geburtsort = itemxsd.Geburtsort;
                        ergSue.Geschw.Geschwister[i].Geburtskreis = itemxsd.Geburtskreis;
                        ergSue.Geschw.Geschwister[i].Geburtsbundesland = DocModelCommonXmlStream.MDValueToString(itemxsd.Geburtsbundesland);
                        ergSue.Geschw.Geschwister[i].Geburtsstaat = DocModelCommonXmlStream.MDValueToString(itemxsd.Geburtsstaat);
                        ergSue.Geschw.Geschwister[i].GeburtsstaatText = itemxsd.GeburtsstaatText;
                        ergSue.Geschw.Geschwister[i].Wohnsitz = itemxsd.Wohnsitz;
                        if (itemxsd.Staatsangehoerigkeiten != null)
                        {
                            ergSue.Geschw.Geschwister[i].StaatsAng = new tStaatsAng[itemxsd.Staatsangehoerigkeiten.Count];
                            for (int j = 0; j < itemxsd.Staatsangehoerigkeiten.Count; j++)
                            {
                                var stitem = itemxsd.Staatsangehoerigkeiten[j];
                                ergSue.Geschw.Geschwister[i].StaatsAng[j] = new tStaatsAng();
                                ergSue.Geschw.Geschwister[i].StaatsAng[j].StaatsAng = DocModelCommonXmlStream.MDValueToString(stitem.Nationality);
                                ergSue.Geschw.Geschwister[i].StaatsAng[j].StaatsAngText = stitem.NationalityText;
                                ergSue.Geschw.Geschwister[i].StaatsAng[j].StaatStatus = PZDIdAttribute.GetPZDId<NationalityStatus>(stitem.Status);
                                ergSue.Geschw.Geschwister[i].StaatsAng[j].StaatsAngBemerkung = stitem.Bemerkung;
                                ergSue.Geschw.Geschwister[i].StaatsAng[j].NachbearbeitungErforderlich = stitem.BemerkungNachbearbeitungErforderlich;
                            }
                        }
                        // Only CityNotFromListConfirmed is read for siblings, so here it is the
                        // only confirmation object that must be present.
                        ergSue.Geschw.Geschwister[i].OrtAbweichendBestaetigt = itemxsd.CityNotFromListConfirmed.Confirmed;

                        #endregion allgemeine Daten
                    }
                }
            }

            #endregion Angaben zu Geschwister(n)

            #region Disziplinarmaßnahmen, Strafverfahren

            // The tVerfahren object is created as soon as AbgeschlosseneVerfahren exists, even
            // when both of its lists are null.
            if (ea.AbgeschlosseneVerfahren != null)
            {
                ergSue.Verfahren = new tVerfahren();
                // The two "none" flags are copied before, and independently of, the two lists they
                // describe.
                ergSue.Verfahren.KeineDisziplinarverfahren = ea.AbgeschlosseneVerfahren.KeineDisziplinarmassnahmen;
                ergSue.Verfahren.KeineErmittlungsStrafverfahren = ea.AbgeschlosseneVerfahren.KeineErmittlungsStrafverfahren;

                // Each ErmittlungsStrafverfahren entry maps to one tErmittlungsStrafverfahren.
                // Only Abschluss is converted, through GetPZDId<Verfahrensabschluss>; Aktenzeichen
                // is written to the field named Akte.
                if (ea.AbgeschlosseneVerfahren.ErmittlungsStrafverfahren != null)
                {
                    ergSue.Verfahren.ErmittlungsStrafverfahren = new tErmittlungsStrafverfahren[ea.AbgeschlosseneVerfahren.ErmittlungsStrafverfahren.Count];
                    for (int i = 0; i < ea.AbgeschlosseneVerfahren.ErmittlungsStrafverfahren.Count; i++)
                    {
                        var item = ea.AbgeschlosseneVerfahren.ErmittlungsStrafverfahren[i];
                        ergSue.Verfahren.ErmittlungsStrafverfahren[i] = new tErmittlungsStrafverfahren();
                        ergSue.Verfahren.ErmittlungsStrafverfahren[i].Anschuldigung = item.Anschuldigung;
                        ergSue.Verfahren.ErmittlungsStrafverfahren[i].Abschluss = PZDIdAttribute.GetPZDId<Verfahrensabschluss>(item.Abschluss);
                        ergSue.Verfahren.ErmittlungsStrafverfahren[i].Paragraph = item.Paragraph;
                        ergSue.Verfahren.ErmittlungsStrafverfahren[i].Strafmass = item.Strafmass;
                        ergSue.Verfahren.ErmittlungsStrafverfahren[i].StelleName = item.StelleName;
                        ergSue.Verfahren.ErmittlungsStrafverfahren[i].StelleOrt = item.StelleOrt;
                        ergSue.Verfahren.ErmittlungsStrafverfahren[i].Akte = item.Aktenzeichen;
                    }
                }

                // Disziplinarmassnahmen fill Massnahmen by index. Art, Grund, Stelle and
                // Aktenzeichen are copied without conversion.
                if (ea.AbgeschlosseneVerfahren.Disziplinarmassnahmen != null)
                {
                    ergSue.Verfahren.Massnahmen = new tMassnahme[ea.AbgeschlosseneVerfahren.Disziplinarmassnahmen.Count];
                    for (int i = 0; i < ea.AbgeschlosseneVerfahren.Disziplinarmassnahmen.Count; i++)
                    {
                        var item = ea.AbgeschlosseneVerfahren.Disziplinarmassnahmen[i];
                        ergSue.Verfahren.Massnahmen[i] = new tMassnahme();
                        ergSue.Verfahren.Massnahmen[i].DisziplinArt = item.Art;
                        ergSue.Verfahren.Massnahmen[i].DisziplinGrund = item.Grund;
                        ergSue.Verfahren.Massnahmen[i].DisziplinStelle = item.Stelle;
                        ergSue.Verfahren.Massnahmen[i].DisziplinAkte = item.Aktenzeichen;
                    }
                }
            }

                #region Kontakte zu ausländischen Nachrichtendiensten

                // This block sits outside the AbgeschlosseneVerfahren check, so it runs whether or
                // not that section exists.
                if (ea.KontakteNachrichtendiensteMAD != null)
                {
                    ergSue.Nachrichtendienst = new tNachrichtendienst();
                    ergSue.Nachrichtendienst.Gespraech = ea.KontakteNachrichtendiensteMAD.Gespraech;
                    ergSue.Nachrichtendienst.SonstKontakteKeine = ea.KontakteNachrichtendiensteMAD.Kontakte;
                    // Each contact's start and end dates are converted with
                    // TypeDateOrEmptyToString. Their VonDatumFormat and BisDatumFormat values are
                    // copied alongside unchanged, so date and format must be read together.
                    if (ea.KontakteNachrichtendiensteMAD.NachrichtendienstKontakte != null)
                    {
                        ergSue.Nachrichtendienst.SonstKontakte = new tSonstKontakt[ea.KontakteNachrichtendiensteMAD.NachrichtendienstKontakte.Count];
                        for (int i = 0; i < ea.KontakteNachrichtendiensteMAD.NachrichtendienstKontakte.Count; i++)
                        {
                            var item = ea.KontakteNachrichtendiensteMAD.NachrichtendienstKontakte[i];
                            ergSue.Nachrichtendienst.SonstKontakte[i] = new tSonstKontakt();
                            ergSue.Nachrichtendienst.SonstKontakte[i].ZeitraumVon = DocModelCommonXmlStream.TypeDateOrEmptyToString(item.VonDatum);
                            ergSue.Nachrichtendienst.SonstKontakte[i].ZeitraumVonFormat = item.VonDatumFormat;
                            ergSue.Nachrichtendienst.SonstKontakte[i].ZeitraumBis = DocModelCommonXmlStream.TypeDateOrEmptyToString(item.BisDatum);
                            ergSue.Nachrichtendienst.SonstKontakte[i].ZeitraumBisFormat = item.BisDatumFormat;
                            ergSue.Nachrichtendienst.SonstKontakte[i].Bezeichnung = item.Bezeichnung;
                            ergSue.Nachrichtendienst.SonstKontakte[i].Art = item.Kontaktart;
                        }
                    }
                }

                #endregion Kontakte zu ausländischen Nachrichtendiensten

                #region Auskunftsperson(en)

                // The Auskunftspersonen container is created on every non-null model, even when
                // both source lists are null and it stays empty.
                ergSue.Auskunftspersonen = new tAuskunftspersonen();
                // One out variable serves both calls. Each assignment to the target property
                // happens before the next call replaces ap.
                tAuskunftsperson ap = null;
                if (ea.EigeneAuskunftsPersonen != null)
                {
                    // The own list goes to Auskunftsperson and the partner list to
                    // AuskunftspersonMbP. Swapping the two calls would swap the two properties.
                    AuskunftspersonToXsd(ea.EigeneAuskunftsPersonen, out ap);
                    ergSue.Auskunftspersonen.Auskunftsperson = ap;
                }
                if (ea.PartnerAuskunftsPersonen != null)
                {
                    AuskunftspersonToXsd(ea.PartnerAuskunftsPersonen, out ap);
                    ergSue.Auskunftspersonen.AuskunftspersonMbP = ap;
                }

                #endregion Auskunftsperson(en)

                #region Ergänzende Angaben

                // ErgAngaben is built only from entries the user entered. The AngabenKeine flag is
                // taken from Keine regardless of the list.
                if (ea.ErgaenzendeAngaben != null)
                {
                    ergSue.ErgAngaben = new tErgAngaben();
                    ergSue.ErgAngaben.AngabenKeine = ea.ErgaenzendeAngaben.Keine;
                    if (ea.ErgaenzendeAngaben.ErgaenzendeAngaben != null)
                    {
                        // Where keeps list order, and entries with Generiert true are dropped. For
                        // example, five entries of which two are generated yield a three-element
                        // array. The filter runs before sizing, so the array length is the
                        // filtered count.
                        var erg = ea.ErgaenzendeAngaben.ErgaenzendeAngaben.Where(x => x.Generiert == false).ToArray();
                        ergSue.ErgAngaben.Angaben = new tAngaben[erg.Length];
                        for (int i = 0; i < erg.Length; i++)
                        {
                            ergSue.ErgAngaben.Angaben[i] = new tAngaben();
                            var item = erg[i];
                            ergSue.ErgAngaben.Angaben[i].Bemerkung = item.Bemerkung;
                            // Nummer and Suffix are copied as they are, not renumbered. If entries
                            // 1, 2 and 3 are kept except a generated 2, the output numbers read 1
                            // and 3.
                            ergSue.ErgAngaben.Angaben[i].Nr = item.Nummer;
                            ergSue.ErgAngaben.Angaben[i].NrZusatz = item.Suffix;
                            // After the filter above, this field is false for every entry written.
                            ergSue.ErgAngaben.Angaben[i].Generiert = item.Generiert;
                            ergSue.ErgAngaben.Angaben[i].NachbearbeitungErforderlich = item.NachbearbeitungErforderlich;
                        }
                    }
                }

                #endregion Ergänzende Angaben

            #endregion Disziplinarmaßnahmen, Strafverfahren
        }
    }
}
