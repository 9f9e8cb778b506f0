/*
 * Copies the supplementary-information part of a deserialized XML document into an
 * IMADErgaenzendeAngabenModel that the caller already holds. A single static method works through
 * the sections in a fixed order: children, siblings and other persons, concluded proceedings,
 * intelligence-service contacts, free additional text, information persons, and numbered
 * supplementary entries. Most sections are written only when their XML element is present. A list
 * that is written is replaced by a new list, and each new item gets a ParentModel link back to the
 * section that owns it. Code values are translated through PZDIdAttribute and MDState, and dates,
 * gender and multi-line text go through DocModelCommonXmlStream helpers.
 */
using Else.Base;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Models;
using Else.Xsd;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Linq;
using Else.Model.Types;
using System.Text;
using Else.Model.MasterData;
using System.Xml.Schema;
using Else.Model;
using Else.Model.Interfaces;

namespace Else.Persistence
{
    public partial class DocModelElseXmlStream
    {
        /// <summary>
        /// Mutates ea in place and returns nothing. A section whose XML element is null keeps
        /// whatever values the model already had.
        /// </summary>
        private static void XsdToMADErgaenzendeAngaben(tErgaenzendeSue ergSue, IMADErgaenzendeAngabenModel? ea)
        {
            // With no target model there is nothing to fill, so the XML is ignored without error.
            if (ea is null) { return; }

            if (ergSue.Kinder is not null)
            {
                // The "no children" flag is copied even when no child list follows, so a document
                // can set it without any entries.
                ea.AngabenZuKindern.Entfaellt = ergSue.Kinder.KinderKeine;
                if (ergSue.Kinder.Kinder is not null)
                {
                    // A fresh list replaces any earlier children instead of appending to them. If
                    // the Kinder array is null, the previous list is left as it was.
                    ea.AngabenZuKindern.Kinder = new List<KindModel>();
                    foreach (tKind child in ergSue.Kinder.Kinder)
                    {
                        KindModel childModel = new KindModel();

                        childModel.Unbekannt = child.Unbekannt;
                        // The XML carries a PZD id, which is translated into the ChildRelation
                        // enum.
                        childModel.Beziehung = PZDIdAttribute.GetEnumByPZDId<ChildRelation>(child.Beziehung);
                        childModel.KeineFruehereNamen = child.NamenFrueherKeine;
                        // The list is created only when at least one former name exists. With a
                        // null array, null > 0 is false, so no list is created. For example, two
                        // former names produce a list of two items, each parented to childModel.
                        if (child.NamenFrueher?.Length > 0)
                            childModel.FruehereNamen = new List<FruehererNameItem>();
                        // With a null array, i < null is false, so the loop never touches the list
                        // that was not created.
                        for (int i = 0; i < child.NamenFrueher?.Length; i++)
                            childModel.FruehereNamen.Add(new FruehererNameItem()
                            {
                                Name = child.NamenFrueher[i].NameFrueher,
                                Namensart = PZDIdAttribute.GetEnumByPZDId<NameKind>(child.NamenFrueher[i].Namensart),
                                ParentModel = childModel
                            });
                        // The birth-state code string is looked up as a master-data value and cast
                        // to MDLocalizedText.
                        childModel.Geburtsbundesland = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(child.Geburtsbundesland);
                        childModel.GeburtsDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(child.Geburtsdatum);
                        childModel.Geburtskreis = child.Geburtskreis;
                        childModel.Geburtsort = child.Geburtsort;
                        // The birth country code is converted to an MDState. FixStateFromStateText
                        // then receives that state together with the free text, and its result is
                        // stored. The raw text is also kept on the next line.
                        childModel.Geburtsstaat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(child.Geburtsstaat)), child.GeburtsstaatText);
                        childModel.GeburtsstaatText = child.GeburtsstaatText;
                        childModel.Name = child.Name;
                        childModel.Rufname = child.Rufname;
                        childModel.KeineWeiterenVornamen = child.WeitereVornamenKeine;
                        // Any listed first name forces KeineWeiterenVornamen to false, overriding
                        // the XML flag set just above. For example, flag true plus one name gives
                        // false.
                        if (child.Vornamen?.Length > 0)
                        {
                            childModel.WeitereVornamen = new List<VornameItem>();
                            childModel.KeineWeiterenVornamen = false;
                        }
                        // Same null-safe loop pattern as for former names. The list exists only
                        // when the length check above created it.
                        for (int j = 0; j < child.Vornamen?.Length; j++)
                            childModel.WeitereVornamen.Add(new VornameItem()
                            {
                                Vorname = child.Vornamen[j].Vorname,
                                ParentModel = childModel
                            });
                        childModel.WohntBeiBP = child.WohntBeiBP;

                        // Residence lines from the XML are joined into one string separated by ",
                        // ".
                        childModel.Wohnsitz = DocModelCommonXmlStream.MultiLineToSingleLine(child.Wohnsitz, ", ");
                        childModel.WohnsitzBerechnet = child.WohnsitzBerechnet;

                        // Unlike the other child lists, this one is created unconditionally. A
                        // child without nationality elements therefore ends up with an empty list,
                        // not null.
                        childModel.Staatsangehoerigkeiten = new List<NationalityItem>();
                        if (child.StaatsAng is not null)
                        {
                            foreach (tStaatsAng staatAng in child.StaatsAng)
                            {
                                var nationalityItem = new NationalityItem();

                                // The nationality code goes through MDState.Convert and is then
                                // resolved together with the citizenship free text by
                                // FixStateFromCitizenShipText.
                                nationalityItem.Nationality = MDState.FixStateFromCitizenShipText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(staatAng.StaatsAng)), staatAng.StaatsAngText);
                                nationalityItem.NationalityText = staatAng.StaatsAngText;
                                // The status arrives as a PZD id and is mapped to the
                                // NationalityStatus enum.
                                nationalityItem.Status = PZDIdAttribute.GetEnumByPZDId<NationalityStatus>(staatAng.StaatStatus);
                                nationalityItem.Bemerkung = staatAng.StaatsAngBemerkung;
                                nationalityItem.BemerkungNachbearbeitungErforderlich = staatAng.NachbearbeitungErforderlich;
                                nationalityItem.ParentModel = childModel;

                                childModel.Staatsangehoerigkeiten.Add(nationalityItem);
                            }
                        }
                        // The XML gender string is translated to the model's sex value by
                        // GeschlechtToSex.
                        childModel.Geschlecht = DocModelCommonXmlStream.GeschlechtToSex(child.Geschlecht);
                        // The confirmation flags are written into the confirmation objects of the
                        // new model rather than replacing those objects.
                        childModel.NoSexSelectedConfirmed.Confirmed = child.KeineGeschlechtsangabeBestaetigt;
                        childModel.CityNotFromListConfirmed.Confirmed = child.OrtAbweichendBestaetigt;
                        // Back-link from the child to the children section. It is set before the
                        // child is added to that section's list.
                        childModel.ParentModel = ea.AngabenZuKindern;

                        ea.AngabenZuKindern.Kinder.Add(childModel);
                    }
                }
            }

            // Siblings and other persons map almost like children. The differences: Beziehung is
            // copied without an enum lookup, IstGeschwister is added, and the WohntBeiBP,
            // computed-residence, gender and no-gender confirmation fields are not set.
            if (ergSue.Geschw is not null)
            {
                ea.AngabenZuGeschwistern.Entfaellt = ergSue.Geschw.GeschwKeine;
                if (ergSue.Geschw.Geschwister is not null)
                {
                    // A new list replaces previous entries, but only when the Geschwister array is
                    // present.
                    ea.AngabenZuGeschwistern.WeiterePersonen = new List<WeiterePersonModel>();
                    foreach (tWeiterePerson child in ergSue.Geschw.Geschwister)
                    {
                        WeiterePersonModel childModel = new WeiterePersonModel();
                        childModel.Unbekannt = child.Unbekannt;
                        childModel.IstGeschwister = child.IstGeschwister;
                        // Here the relation is taken over as it stands, with no PZD translation as
                        // the children section uses.
                        childModel.Beziehung = child.Beziehung;
                        childModel.KeineFruehereNamen = child.NamenFrueherKeine;
                        if (child.NamenFrueher?.Length > 0)
                            childModel.FruehereNamen = new List<FruehererNameItem>();
                        for (int i = 0; i < child.NamenFrueher?.Length; i++)
                            childModel.FruehereNamen.Add(new FruehererNameItem()
                            {
                                Name = child.NamenFrueher[i].NameFrueher,
                                Namensart = PZDIdAttribute.GetEnumByPZDId<NameKind>(child.NamenFrueher[i].Namensart),
                                ParentModel = childModel
                            });
                        childModel.Geburtsbundesland = (MDLocalizedText)DocModelCommonXmlStream.StringToMDValue(child.Geburtsbundesland);
                        childModel.GeburtsDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(child.Geburtsdatum);
                        childModel.Geburtskreis = child.Geburtskreis;
                        childModel.Geburtsort = child.Geburtsort;
                        childModel.Geburtsstaat = MDState.FixStateFromStateText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(child.Geburtsstaat)), child.GeburtsstaatText);
                        childModel.GeburtsstaatText = child.GeburtsstaatText;
                        childModel.Name = child.Name;
                        childModel.Rufname = child.Rufname;
                        childModel.KeineWeiterenVornamen = child.WeitereVornamenKeine;
                        // As for children, any listed first name overrides the "no further first
                        // names" flag to false.
                        if (child.Vornamen?.Length > 0)
                        {
                            childModel.WeitereVornamen = new List<VornameItem>();
                            childModel.KeineWeiterenVornamen = false;
                        }
                        for (int i = 0; i < child.Vornamen?.Length; i++)
                            childModel.WeitereVornamen.Add(new VornameItem()
                            {
                                Vorname = child.Vornamen[i].Vorname,
                                ParentModel = childModel
                            });

                        childModel.Wohnsitz = DocModelCommonXmlStream.MultiLineToSingleLine(child.Wohnsitz, ", ");

                        // Created unconditionally, so every imported person has a nationality
                        // list, which may be empty.
                        childModel.Staatsangehoerigkeiten = new List<NationalityItem>();
                        if (child.StaatsAng is not null)
                        {
                            foreach (tStaatsAng staatAng in child.StaatsAng)
                            {
                                var nationalityItem = new NationalityItem();

                                nationalityItem.Nationality = MDState.FixStateFromCitizenShipText(MDState.Convert(DocModelCommonXmlStream.StringToMDValue(staatAng.StaatsAng)), staatAng.StaatsAngText);
                                nationalityItem.NationalityText = staatAng.StaatsAngText;
                                nationalityItem.Status = PZDIdAttribute.GetEnumByPZDId<NationalityStatus>(staatAng.StaatStatus);
                                nationalityItem.Bemerkung = staatAng.StaatsAngBemerkung;
                                nationalityItem.BemerkungNachbearbeitungErforderlich = staatAng.NachbearbeitungErforderlich;
                                nationalityItem.ParentModel = childModel;

                                childModel.Staatsangehoerigkeiten.Add(nationalityItem);
                            }
                        }
                        // The only confirmation flag carried for siblings is the
                        // city-not-from-list confirmation.
                        childModel.CityNotFromListConfirmed.Confirmed = child.OrtAbweichendBestaetigt;
                        childModel.ParentModel = ea.AngabenZuGeschwistern;

                        ea.AngabenZuGeschwistern.WeiterePersonen.Add(childModel);
                    }
                }
            }

            if (ergSue.Verfahren is not null)
            {
                // Both "none" flags are set independently of whether proceedings or measures
                // follow below.
                ea.AbgeschlosseneVerfahren.KeineDisziplinarmassnahmen = ergSue.Verfahren.KeineDisziplinarverfahren;
                ea.AbgeschlosseneVerfahren.KeineErmittlungsStrafverfahren = ergSue.Verfahren.KeineErmittlungsStrafverfahren;
                if (ergSue.Verfahren.ErmittlungsStrafverfahren is not null)
                {
                    // Criminal or investigative proceedings replace the previous list. The closing
                    // outcome is mapped from a PZD id, and the XML Akte becomes Aktenzeichen.
                    ea.AbgeschlosseneVerfahren.ErmittlungsStrafverfahren = new List<ErmittlungsStrafVerfahrenItem>();
                    foreach (tErmittlungsStrafverfahren item in ergSue.Verfahren.ErmittlungsStrafverfahren)
                    {
                        ErmittlungsStrafVerfahrenItem itemModel = new ErmittlungsStrafVerfahrenItem();
                        itemModel.Anschuldigung = item.Anschuldigung;
                        itemModel.Abschluss = PZDIdAttribute.GetEnumByPZDId<Verfahrensabschluss>(item.Abschluss);
                        itemModel.Paragraph = item.Paragraph;
                        itemModel.Strafmass = item.Strafmass;
                        itemModel.StelleName = item.StelleName;
                        itemModel.StelleOrt = item.StelleOrt;
                        itemModel.Aktenzeichen = item.Akte;
                        itemModel.ParentModel = ea.AbgeschlosseneVerfahren;

                        ea.AbgeschlosseneVerfahren.ErmittlungsStrafverfahren.Add(itemModel);
                    }
                }

                if (ergSue.Verfahren.Massnahmen is not null)
                {
                    // Disciplinary measures from the XML Massnahmen array are stored as
                    // VerfahrenItem entries. Their Disziplin-prefixed fields fill Art, Grund,
                    // Stelle and Aktenzeichen.
                    ea.AbgeschlosseneVerfahren.Disziplinarmassnahmen = new List<VerfahrenItem>();
                    foreach (tMassnahme item in ergSue.Verfahren.Massnahmen)
                    {
                        VerfahrenItem itemModel = new VerfahrenItem();
                        itemModel.Art = item.DisziplinArt;
                        itemModel.Grund = item.DisziplinGrund;
                        itemModel.Stelle = item.DisziplinStelle;
                        itemModel.Aktenzeichen = item.DisziplinAkte;
                        itemModel.ParentModel = ea.AbgeschlosseneVerfahren;

                        ea.AbgeschlosseneVerfahren.Disziplinarmassnahmen.Add(itemModel);
                    }
                }
            }

            if (ergSue.Nachrichtendienst is not null)
            {
                // The interview flag and the contacts flag are copied before the optional contact
                // list is processed.
                ea.KontakteNachrichtendiensteMAD.Gespraech = ergSue.Nachrichtendienst.Gespraech;
                ea.KontakteNachrichtendiensteMAD.Kontakte = ergSue.Nachrichtendienst.SonstKontakteKeine;
                if (ergSue.Nachrichtendienst.SonstKontakte is not null)
                {
                    ea.KontakteNachrichtendiensteMAD.NachrichtendienstKontakte = new List<NachrichtendienstKontaktItem>();
                    foreach (tSonstKontakt item in ergSue.Nachrichtendienst.SonstKontakte)
                    {
                        NachrichtendienstKontaktItem itemModel = new NachrichtendienstKontaktItem();

                        // Only ZeitraumVon decides the date form. If it is year-month, both start
                        // and end are parsed as YearMonth and the format is fixed to "mmyyyy".
                        // Otherwise both are parsed as full dates, and their formats come from the
                        // XML.
                        if (DocModelCommonXmlStream.IsStringYearMonthFormat(item.ZeitraumVon))
                        {
                            YearMonth? vonDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(item.ZeitraumVon);
                            // A YearMonth is converted to DateTime and then wrapped in Date. A
                            // missing or empty value gives null.
                            itemModel.VonDatum = vonDatum.HasValue ? new Date((DateTime)vonDatum.Value) : null;
                            itemModel.VonDatumFormat = "mmyyyy";

                            // The end date is parsed as year-month because of the start date's
                            // form, whatever form ZeitraumBis itself has.
                            YearMonth? bisDatum = DocModelCommonXmlStream.StringToTypeYearMonthOrEmpty(item.ZeitraumBis);
                            itemModel.BisDatum = bisDatum.HasValue ? new Date((DateTime)bisDatum.Value) : null;
                            itemModel.BisDatumFormat = "mmyyyy";
                        }
                        else
                        {
                            // In the full-date branch, each format string is taken from the XML
                            // separately for start and end.
                            itemModel.VonDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(item.ZeitraumVon);
                            itemModel.VonDatumFormat = item.ZeitraumVonFormat;
                            itemModel.BisDatum = DocModelCommonXmlStream.StringToTypeDateOrEmpty(item.ZeitraumBis);
                            itemModel.BisDatumFormat = item.ZeitraumBisFormat;
                        }
                        itemModel.Bezeichnung = item.Bezeichnung;
                        // The XML Art field becomes Kontaktart, and the item is parented to the
                        // contacts section.
                        itemModel.Kontaktart = item.Art;
                        itemModel.ParentModel = ea.KontakteNachrichtendiensteMAD;

                        ea.KontakteNachrichtendiensteMAD.NachrichtendienstKontakte.Add(itemModel);
                    }
                }
            }

            // Copied without a presence check, so an absent value in the XML replaces whatever
            // additional text the model held.
            ea.ZusaetzlicheAngaben = ergSue.ZusAngaben;

            if (ergSue.Auskunftspersonen is not null)
            {
                // The same helper fills two lists: own information persons from Auskunftsperson,
                // and partner information persons from AuskunftspersonMbP.
                XsdToAuskunftsperson(ergSue.Auskunftspersonen.Auskunftsperson, ea.EigeneAuskunftsPersonen);
                XsdToAuskunftsperson(ergSue.Auskunftspersonen.AuskunftspersonMbP, ea.PartnerAuskunftsPersonen);
            }

            if (ergSue.ErgAngaben is not null)
            {
                // The "no supplementary entries" flag is copied before the list is rebuilt.
                ea.ErgaenzendeAngaben.Keine = ergSue.ErgAngaben.AngabenKeine;
                if (ergSue.ErgAngaben.Angaben is not null)
                {
                    ea.ErgaenzendeAngaben.ErgaenzendeAngaben = new List<ErgaenzendeAngabenItem>();
                    for (int i = 0; i < ergSue.ErgAngaben.Angaben.Length; i++)
                    {
                        var item = new ErgaenzendeAngabenItem();
                        item.Bemerkung = ergSue.ErgAngaben.Angaben[i].Bemerkung;
                        // The number and its suffix (NrZusatz) are stored separately on the item.
                        item.Nummer = ergSue.ErgAngaben.Angaben[i].Nr;
                        item.Suffix = ergSue.ErgAngaben.Angaben[i].NrZusatz;
                        item.Generiert = ergSue.ErgAngaben.Angaben[i].Generiert;
                        item.NachbearbeitungErforderlich = ergSue.ErgAngaben.Angaben[i].NachbearbeitungErforderlich;

                        // Generated entries are dropped: they are neither added nor parented. For
                        // example, three XML entries with one generated leave a list of two, each
                        // with Generiert false.
                        if (!item.Generiert)
                        {
                            ea.ErgaenzendeAngaben.ErgaenzendeAngaben.Add(item);
                            // Here ParentModel is set after Add, which is the reverse of the other
                            // sections. The shown code does not depend on either order.
                            item.ParentModel = ea.ErgaenzendeAngaben;
                        }
                    }
                }
            }
        }
	}
}
