/*
 * Fills a PDF form template from an IUe1SicherheitserklaerungModel, one section after another (A
 * to R): the applicant, the partner, other household members, residences, trips, earlier checks
 * and contact details. The constructor stores the model and registers formatters. GetTemplate and
 * SetBarcode give the base class the template name pattern and the barcode suffix. FillForm then
 * writes the fields in a fixed order. The Ueberschuss list is recreated at the start of FillForm
 * and passed to every multi-value and list setter as the place for overflow, and the contact
 * fields add to it directly. Each list section ticks a continuation checkbox when the list holds
 * more entries than its row count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Else.Base.Model;
using Else.Base.Types;
using Else.Model;
using Else.Model.Items;
using Else.Model.Report;
using Else.Model.Types;
using Else.Report.Utils;
using Else.ResourceLib.Properties;
using Else.Model.Interfaces;
using System.Drawing;
using org.pdfclown.documents.contents.composition;
using Else.Model.WohnsitzRechner;


namespace Else.Report.Mapper
{
    /// <summary>
    /// Form mapper for one form type. All field writing goes through the inherited SetField,
    /// SetFieldByExpression, SetList and SetImageField helpers, while this class only decides which
    /// model value goes to which FieldID.
    /// </summary>
    public class Ue1Mapper : FormMapper
    {
        #region Defines
        /// <summary>
        /// Passed to the base SetBarcode together with the barcode value, so every barcode this
        /// mapper produces carries this suffix.
        /// </summary>
        private const string BARCODE_SUFFIX = "1";

        /// <summary>
        /// Number of German residence rows on the form; the WohnsitzeFortsetzung checkbox is ticked
        /// only when the filtered list is longer than this, for example 6 entries against 5 rows.
        /// </summary>
        private const int LAENGE_WOHNSITZE_DEU = 5;
        private const int LAENGE_WOHNSITZE_AUSLAND = 5;
        private const int LAENGE_WOHNSITZE_AUSLAND_SMBS = 4;
        /// <summary>
        /// Rows for other household members in section D; the same value decides
        /// WeiterePersonenFortsetzung.
        /// </summary>
        private const int LAENGE_WEITERE_PERSONEN = 3;
        private const int LAENGE_REISEN = 4;
        private const int LAENGE_UEBERPRUEFUNGEN = 2;
        /// <summary>
        /// Rows for supplementary information in section Q; the continuation flag there compares a
        /// combined count against this value, not just the list length.
        /// </summary>
        private const int LAENGE_ERGAENZENDEANGABEN = 8;
        #endregion

        /// <summary>
        /// Only stores the model; the cast to IUe1SicherheitserklaerungModel happens in FillForm,
        /// so a model of the wrong type fails there and not here.
        /// </summary>
        public Ue1Mapper(IModel model)
        {
            this.model = model;
            RegisterFormatter();
        }

        /// <summary>
        /// The base overload builds the file name from the pattern and the mode, so each mode needs
        /// its own template file that follows this pattern.
        /// </summary>
        public override String GetTemplate(Model.Report.Mode mode, bool isMAD = false)
        {
            return GetTemplate("C2_Ue1_{0}.pdf", mode);
        }

        /// <summary>
        /// Delegates to the base implementation with this form's fixed suffix.
        /// </summary>
        public override void SetBarcode(string value)
        {
            SetBarcode(value, BARCODE_SUFFIX);
        }

        /// <summary>
        /// The call order inside matters: the overflow count for section Q is taken from
        /// Ueberschuss at a certain point, so moving writes before or after section Q changes that
        /// flag.
        /// </summary>
        public override void FillForm()
        {
            // Cast once and reused via the short name m in every section and in the local function
            // below.
            var m = ((IUe1SicherheitserklaerungModel)this.model);
            // One collection shared by every SetList call below; its final size enters the section
            // Q continuation flag.
            List<IReportListItem> additionalList = new List<IReportListItem>();
            // A new list on each call, so overflow from an earlier FillForm run never carries over
            // into this one.
            Ueberschuss = new List<IReportListItem>();

            // Header fields are written with SetAllFields, which takes the field ID and the value,
            // unlike the body fields further down.
            this.SetAllFields(FieldID.KopfPersonalnummer, m.Personalien.PersonalNummer);


            // The three header parts of the identification number are filled only when that value
            // is valid; otherwise these header fields are not written.
            if (m.Personalien.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                this.SetAllFields(FieldID.KopfPersonenkennzifferDatum, m.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdDateString);
                this.SetAllFields(FieldID.KopfPersonenkennzifferZeichen, m.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdRest1);
                this.SetAllFields(FieldID.KopfPersonenkennzifferRest, m.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdRest2);
            }
            // The header birth date is always written as dd.MM.yyyy, whether or not the
            // identification number above was valid.
            this.SetAllFields(FieldID.KopfGeburtsdatum, FormMapper.DateToFormattedString((DateTime?)m.Personalien.GeburtsDatum, "dd.MM.yyyy", null));

            // A photo is embedded only when image bytes exist and are non-empty; a null
            // LichtbildDaten, a null array or a zero-length array all lead to the placeholder text
            // instead.
            if((m.Personalien.LichtbildDaten != null) && (m.Personalien.LichtbildDaten.Image != null) && (m.Personalien.LichtbildDaten.Image.Length > 0))
            {
                // The stream wraps the model's byte array and is disposed when the using block
                // ends, right after SetImageField returns.
                using (MemoryStream imageStream = new MemoryStream(m.Personalien.LichtbildDaten.Image))
                {
                    SetImageField(FieldID.Lichtbild, 0, imageStream);

                }
            }
            else
            {
                // Placeholder for a missing photo: a resource text on its own line, then a second,
                // underlined resource text, set right-aligned into the photo field.
                var ft = new FormattedText();
                ft.AddText(Resources.const_Hintergrundtext_Lichtbild + "\n");
                ft.AddText(Resources.const_Hintergrundtext_verpflichtend, underline: true);
                SetFormatedText(FieldID.Lichtbild, 0, ft, XAlignmentEnum.Right);
            } 

            #region Abschnitt A - Antragstellende Person
            // Name fields take a lambda plus the overflow list, so the helper can put text that
            // does not fit into Ueberschuss.
            SetFieldByExpression(FieldID.PersonName, Ueberschuss,
                () => m.Personalien.NameKomplett);

            /***********************
             * 0) Frühere Namen
             *      Keine frühere Namen Vorhanden.
             ************************/
            SetField(FieldID.PersonKeineFruehereNamen,
                m.Personalien.KeineFruehereNamen);

            // The "none" checkbox and the list of previous names are written separately; this call
            // does not derive one from the other.
            SetField(FieldID.PersonFruehereNamen,
                m.Personalien.FruehereNamen, Ueberschuss);

            /***********************
             * 1) Vornamen
             *      Es werden die ausgefüllten Felder der weiteren Vornamen angegeben.
             *      Es handelt sich um zusätzliche Vornamen (über den Rufnamen hinaus).
             ************************/

            SetField(FieldID.PersonVornamen,
                rufname: m.Personalien.Rufname ?? "",
                l: m.Personalien.WeitereVornamen,
                ueberschuss: Ueberschuss,
                docId: m.Personalien.DocumentId);

            /***********************
             * 2) Früher Vornamen
             *      Es werden die ausgefüllten Felder der früheren Vornamen und der weiteren früheren Vornamen angegeben.
             ************************/
            SetField(FieldID.PersonKeineFruehereVornamen,
                m.Personalien.KeineFruehereVornamen);

            // Previous first names use the same list-with-overflow overload as previous surnames.
            SetField(FieldID.PersonFruehereVornamen,
                m.Personalien.FruehereVornamen, Ueberschuss);

            /***********************
             * 3) Personenbeschreibung
             *      Es erfolgen Angabe über:
             *      - Geschlecht
             *      - Geburtsdatum
             *      - Personalnummer
             ************************/

            SetField(FieldID.PersonMaennlich, Sex.Male.Equals(m.Personalien.Geschlecht));
            // As with the male box above, Equals is called on the enum constant, so a null or
            // unmatched Geschlecht leaves all three boxes unticked instead of throwing.
            SetField(FieldID.PersonWeiblich, Sex.Female.Equals(m.Personalien.Geschlecht));
            SetField(FieldID.PersonDiverse, Sex.Diverse.Equals(m.Personalien.Geschlecht));

            // A valid identification value replaces the plain birth date in this field; the string
            // overload is used then, otherwise the GeburtsDatum overload.
            if (m.Personalien.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                SetField (FieldID.PersonGeburtsdatum,
                    m.Personalien.GeburtsdatumOderPersonenKennfiffer.Text
                );
            }
            else
            {
                SetField(FieldID.PersonGeburtsdatum,
                         m.Personalien.GeburtsDatum);
            }

            // A missing photo year becomes an empty string through ?. and ??, so the helper always
            // gets a one-element array with a non-null entry.
            SetField(FieldID.PersonAngabeLichtbild, new []
            {
                m.Personalien.JahrDesFotos?.ToString()??""
            });

            // Passed as a one-element array like the photo year, but without a null guard on
            // PersonalNummer.
            SetField(FieldID.PersonPersonalnummer, new[]
            {
                m.Personalien.PersonalNummer
            });



            /***********************
             * 4) Geburtsort und Geburtsland.
             *      Teilweise Concat.
             ************************/

            SetFieldByExpression(FieldID.PersonGeburtsort, Ueberschuss,
                () => m.Personalien.Geburtsort, new[]
                {
                    m.Personalien.Geburtskreis,
                    GetMDText(m.Personalien.Geburtsbundesland),
                    m.Personalien.GeburtsstaatText
                });


            /***********************
             * 5) Staatsangehörigkeit
             ************************/
            SetField(FieldID.PersonStaatsangehoerigkeit,
                m.Personalien.Staatsangehoerigkeiten, Ueberschuss, aktuell: true);


            /***********************
             * 6) Frühere Staatsangehörigkeiten
             ************************/
            SetField(FieldID.PersonKeineFruehereStaatsangehoerigkeit,
                m.Personalien.KeineFrueherenStaatsangehoerigkeiten);

            // With a null list, ?.Count yields null and the lifted comparison null > 0 is false,
            // so the Ja box stays unticked instead of throwing.
            SetField(FieldID.PersonFruehereStaatsangehoerigkeitJa,
                m.Personalien.FruehereStaatsangehoerigkeiten?.Count > 0);

            // The list itself is written after both checkboxes; the Keine box comes from its own
            // model flag and is not inferred from the list.
            SetField(FieldID.PersonFruehereStaatsangehoerigkeit,
                m.Personalien.FruehereStaatsangehoerigkeiten, Ueberschuss);

            /***********************
             * 7) Familienstand
             *      Alle Felder 
             ************************/
            SetField(FieldID.FamilienstandLedig, m.Personalien.FamilienstandLedig);
            // Each marital status box maps one model flag directly; nothing here stops several
            // boxes being ticked at once.
            SetField(FieldID.FamilienstandVerheiratet, m.Personalien.FamilienstandVerheiratet);
            SetField(FieldID.FamilienstandGetrennt, m.Personalien.FamilienstandGetrennt);
            SetField(FieldID.FamilienstandGeschieden, m.Personalien.FamilienstandGeschieden);
            SetField(FieldID.FamilienstandVerwitwet, m.Personalien.FamilienstandVerwitwet);
            SetField(FieldID.FamilienstandLebenspartnerschaft, m.Personalien.FamilienstandLebenspartnerschaft);
            SetField(FieldID.FamilienstandGemeinschaft, m.Personalien.FamilienstandGemeinschaft);
            SetField(FieldID.FamilienstandLebenspartnerVerstorben, m.Personalien.FamilienstandLebenspartnerVerstorben);

            /***********************
            * 7) Kinder
            *   Anzahl Kinder
            ************************/
            SetField(FieldID.PersonAnzahlKindern, new []
            {
                m.Personalien.AnzahlKinder?.ToString()??""
            });

            /***********************
             * Ausgeübter Beruf/Dienstgrad
             ************************/
            SetFieldByExpression(FieldID.PersonAusgeuebterBeruf, Ueberschuss,
                () => m.Personalien.Beruf, m.Personalien.Dienstgrad);

            /***********************
             * Arbeitgeber
             ************************/
            SetFieldByExpression(FieldID.PersonArbeitgeber, Ueberschuss,
                () => m.Personalien.Arbeitgeber, FormMapper.ArbeitgeberToString(m.Personalien, Formatter.FormatKind.Short));
            #endregion



            #region Abschnitt B1 - Deutsche Wohnsitze
            /***********************
             * 1) Keine Wohnsitze in Deutschland
             ************************/
            SetField(FieldID.WohnsitzeKeine,
                m.WohnsitzeDeutschland.Keine);


            /***********************
             * 2) Wohnsitz-Felder
             ************************/
            var wohnsitzeDE = m.WohnsitzeDeutschland.Wohnsitze.Where(w => WohnsitzLueckenPruefer.WohnsitzInNormalenWohnsitzen(w)).ToList();
            // Only residences accepted by WohnsitzInNormalenWohnsitzen are kept; ToList makes a
            // new list, so this sort does not reorder the model's collection.
            wohnsitzeDE.Sort(WohnsitzDeutschlandItem.CompareForNormalReport);
            // Writes up to the row count; the continuation flag below uses the filtered count, so
            // residences filtered out never trigger it.
            SetList(wohnsitzeDE, LAENGE_WOHNSITZE_DEU, additionalList, Ueberschuss);

            // Status, ob beziehungen in Form eingetragen werden können?
            SetField(FieldID.WohnsitzeFortsetzung, wohnsitzeDE.Count > LAENGE_WOHNSITZE_DEU);
            #endregion



            #region Abschnitt B2 - Ausländische Wohnsitze
            /***********************
             * 1) Keine Wohnsitze im Ausland
             ************************/
            SetField(FieldID.WohnsitzeAuslandKeine,
                m.WohnsitzeAusland.Keine);


            /***********************
             * 2) Wohnsitz-Felder
             ************************/
            var wohnsitzeAusland = m.WohnsitzeAusland.Wohnsitze;
            // Unlike the German list, no copy is made: Sort runs on the collection taken straight
            // from the model.
            wohnsitzeAusland.Sort(WohnsitzAuslandItem.CompareForNormalReport);
            // Five rows, the same as the German block; 6 foreign residences tick
            // WohnsitzeAuslandFortsetzung, exactly 5 do not.
            SetList(wohnsitzeAusland, LAENGE_WOHNSITZE_AUSLAND, additionalList, Ueberschuss);

            // Status, ob beziehungen in Form eingetragen werden können?
            SetField(FieldID.WohnsitzeAuslandFortsetzung, wohnsitzeAusland.Count > LAENGE_WOHNSITZE_AUSLAND);
            #endregion



            #region Abschnitt C - Lebenspartner
            /***********************
             * 1) Entfällt (nur beim Hauptantrag beim SmBS)
             ************************/
            SetField(FieldID.PartnerEntfaellt,
                m.LebensPartnerPersonalien.Entfaellt);

            /***********************
             * 1) Allgemeine Angaben (identisch zu der "Antragstellenden Person")
             ************************/
            #region a) Namen

            SetFieldByExpression(FieldID.PartnerName, Ueberschuss,
                () => m.LebensPartnerPersonalien.NameKomplett);

            // The partner block repeats the applicant's name logic field for field, with Partner
            // field IDs.
            SetField(FieldID.PartnerFruehereNamenKeine,
                m.LebensPartnerPersonalien.KeineFruehereNamen);

            // Partner's previous surnames overflow into the same Ueberschuss list as the
            // applicant's.
            SetField(FieldID.PartnerFruehereNamen,
                m.LebensPartnerPersonalien.FruehereNamen, Ueberschuss);

            // A null Rufname becomes an empty string before the call, as for the applicant.
            SetField(FieldID.PartnerVornamen,
                rufname: m.LebensPartnerPersonalien.Rufname ?? "",
                l: m.LebensPartnerPersonalien.WeitereVornamen,
                ueberschuss: Ueberschuss,
                docId: m.LebensPartnerPersonalien.DocumentId);



            // Same choice as for the applicant: a valid identification value wins over the plain
            // birth date.
            if (m.LebensPartnerPersonalien.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                SetField (FieldID.PartnerGeburtsdatum,
                    m.LebensPartnerPersonalien.GeburtsdatumOderPersonenKennfiffer.Text
                );
            }
            else
            {
                // Falls back to the DateTime-based overload when the identification value is not
                // valid.
                SetField(FieldID.PartnerGeburtsdatum,
                         m.LebensPartnerPersonalien.GeburtsDatum);
            }

            // The partner block has no photo or photo year, so only the personnel number follows
            // the birth date.
            SetField(FieldID.PartnerPersonalnummer, new[]
            {
                m.LebensPartnerPersonalien.PersonalNummer
            });

            // Place of birth plus district, state text and country text, the same composition as
            // for the applicant.
            SetFieldByExpression(FieldID.PartnerGeburtsort, Ueberschuss,
                () => m.LebensPartnerPersonalien.Geburtsort, new[]
                {
                    m.LebensPartnerPersonalien.Geburtskreis,
                    GetMDText(m.LebensPartnerPersonalien.Geburtsbundesland),
                    m.LebensPartnerPersonalien.GeburtsstaatText
                });


            /***********************
             * 5) Staatsangehörigkeit
             ************************/
            SetField(FieldID.PartnerStaatsangehoerigkeit,
                m.LebensPartnerPersonalien.Staatsangehoerigkeiten, Ueberschuss, aktuell: true);







            // The partner's previous first names are written here, after nationality, while the
            // applicant's come right after the first names.
            SetField(FieldID.PartnerKeineFruehereVornamen,
                m.LebensPartnerPersonalien.KeineFruehereVornamen);

            // Same overflow overload as the applicant's previous first names.
            SetField(FieldID.PartnerFruehereVornamen,
                m.LebensPartnerPersonalien.FruehereVornamen, Ueberschuss);




            #endregion

            #region b) Persönliche Daten

            // Gender boxes for the partner; a null or unmatched Geschlecht leaves all three
            // unticked.
            SetField(FieldID.PartnerMaennlich, Sex.Male.Equals(m.LebensPartnerPersonalien.Geschlecht));
            SetField(FieldID.PartnerWeiblich, Sex.Female.Equals(m.LebensPartnerPersonalien.Geschlecht));
            SetField(FieldID.PartnerDiverse, Sex.Diverse.Equals(m.LebensPartnerPersonalien.Geschlecht));

            /***********************
             * 6) Frühere Staatsangehörigkeiten
             ************************/
            SetField(FieldID.PartnerKeineFruehereStaatsangehoerigkeit,
                m.LebensPartnerPersonalien.KeineFrueherenStaatsangehoerigkeiten);

            // The null-safe count check again: a missing list gives false, not an exception.
            SetField(FieldID.PartnerFruehereStaatsangehoerigkeitJa,
                m.LebensPartnerPersonalien.FruehereStaatsangehoerigkeiten?.Count > 0);

            // Writes the partner's previous nationalities into the partner field, with overflow
            // into Ueberschuss.
            SetField(FieldID.PartnerFruehereStaatsangehoerigkeit,
                m.LebensPartnerPersonalien.FruehereStaatsangehoerigkeiten, Ueberschuss);


            /***********************
             * 7) Familienstand
             *      Alle Felder 
             ************************/
            SetField(FieldID.PartnerFamilienstandLedig, m.LebensPartnerPersonalien.FamilienstandLedig);
            // The partner's marital status boxes, again one direct flag per box.
            SetField(FieldID.PartnerFamilienstandVerheiratet, m.LebensPartnerPersonalien.FamilienstandVerheiratet);
            SetField(FieldID.PartnerFamilienstandGetrennt, m.LebensPartnerPersonalien.FamilienstandGetrennt);
            SetField(FieldID.PartnerFamilienstandGeschieden, m.LebensPartnerPersonalien.FamilienstandGeschieden);
            SetField(FieldID.PartnerFamilienstandVerwitwet, m.LebensPartnerPersonalien.FamilienstandVerwitwet);
            SetField(FieldID.PartnerFamilienstandLebenspartnerschaft, m.LebensPartnerPersonalien.FamilienstandLebenspartnerschaft);
            SetField(FieldID.PartnerFamilienstandGemeinschaft, m.LebensPartnerPersonalien.FamilienstandGemeinschaft);
            SetField(FieldID.PartnerFamilienstandLebenspartnerVerstorben, m.LebensPartnerPersonalien.FamilienstandLebenspartnerVerstorben);



            #endregion
            #endregion

            #region Abschnitt D - Personalien sonstiger Haushaltsangehöriger in deutscher Sprache
            /***********************
             * 1) Keine weiteren Personalen
             ************************/
            SetField(FieldID.WeiterePersonenEntfaellt,
                m.WeiterePersonalien.Entfaellt);

            /***********************
             * 2) Eintragungsfelder
             ************************/
            SetList(m.WeiterePersonalien.WeiterePersonen, LAENGE_WEITERE_PERSONEN, additionalList, Ueberschuss);


            // Status, ob beziehungen in Form eingetragen werden können?
            SetField(FieldID.WeiterePersonenFortsetzung, m.WeiterePersonalien.WeiterePersonen.Count > LAENGE_WEITERE_PERSONEN);
            #endregion




            #region Abschnitt E
            /***********************
            * 1) Eigene Internetseiten
            ************************/
            SetField(FieldID.EigeneInternetSeitenNein, !m.InternetPraesenz.EigeneInternetSeiten);
            // Both boxes come from one bool, so exactly one of Nein and Ja is ticked; the same
            // pattern repeats in the sections below.
            SetField(FieldID.EigeneInternetSeitenJa, m.InternetPraesenz.EigeneInternetSeiten);

            /***********************
            * 2) Mitgliedschaft in Netwzerken
            ************************/
            SetField(FieldID.MitgliedschaftSozialeNetzeNein, !m.InternetPraesenz.MitgliedschaftSozialeNetze);
            // Membership in social networks uses the same negated-bool pair.
            SetField(FieldID.MitgliedschaftSozialeNetzeJa, m.InternetPraesenz.MitgliedschaftSozialeNetze);
            #endregion

            #region Abschnitt F
            /***********************
            * 1) Finanzielle Verpflichtungen?
            ************************/
            SetField(FieldID.FinanzielleVerpflichtungJa, m.FinanzielleSituation.Verpflichtungen);
            // Nein is the negation of the same flag that drives Ja.
            SetField(FieldID.FinanzielleVerpflichtungNein, !m.FinanzielleSituation.Verpflichtungen);
            // The Gespraech box is independent of Ja/Nein and can be ticked together with either.
            SetField(FieldID.FinanzielleVerpflichtungGespraech, m.FinanzielleSituation.Gespraech);

            /***********************
            * 2) Zwangsvollstreckung
            ************************/
            SetField(FieldID.ZwangsvollstreckungNein, !m.FinanzielleSituation.Zwangsvollstreckungen);
            // Enforcement proceedings: Nein and Ja from one flag, so they never disagree.
            SetField(FieldID.ZwangsvollstreckungJa, m.FinanzielleSituation.Zwangsvollstreckungen);
            // Own model flag, separate from the Ja/Nein pair.
            SetField(FieldID.ZwangsvollstreckungGespraech, m.FinanzielleSituation.ZwangsvollstreckungenGespraech);
            #endregion

            #region Abschnitt G
            /***********************
            * 1) Nachrichtendienstliche Kontakte
            ************************/
            SetField(FieldID.KontakteNachrichtendiensteNein, !m.KontakteNachrichtendienste.Kontakte);
            // Ja is the plain flag, Nein above is its negation.
            SetField(FieldID.KontakteNachrichtendiensteJa, m.KontakteNachrichtendienste.Kontakte);
            // Interview request box, filled independently of the answer.
            SetField(FieldID.KontakteNachrichtendiensteGespraech, m.KontakteNachrichtendienste.Gespraech);
            #endregion

            #region Abschnitt H
            /***********************
            * 1) Beziehungen in Vereinigunen
            ************************/
            SetField(FieldID.BeziehungenVereinigungenNein, !m.BeziehungenKriminelleVereinigungen.Beziehungen);
            // Same Ja/Nein derivation as the other yes/no questions.
            SetField(FieldID.BeziehungenVereinigungenJa, m.BeziehungenKriminelleVereinigungen.Beziehungen);
            // Filled from its own flag in the same model part.
            SetField(FieldID.BeziehungenVereinigungenGespraech, m.BeziehungenKriminelleVereinigungen.Gespraech);
            #endregion

            #region Abschnitt I
            /***********************
             * 1) Beziehungen in Staaten
             ************************/
            SetField(FieldID.WohnsitzeInStaatenNein,
                m.BeziehungenInStaaten.WohnsitzeBP.Keine);


            /***********************
             * 2) Wohnsitz-Felder
             ************************/
            var wohnsitzeInStaaten = m.BeziehungenInStaaten.WohnsitzeBP.Wohnsitze;
            // Sorted in place on the model's collection with the same comparer as the foreign
            // residences in B2.
            wohnsitzeInStaaten.Sort(WohnsitzAuslandItem.CompareForNormalReport);
            SetList(wohnsitzeInStaaten, "WohnsitzeInStaaten", LAENGE_WOHNSITZE_AUSLAND_SMBS, additionalList, Ueberschuss);


            // Status, ob beziehungen in Form eingetragen werden können?
            SetField(FieldID.WohnsitzeInStaatenFortsetzung, wohnsitzeInStaaten.Count > LAENGE_WOHNSITZE_AUSLAND_SMBS);
            #endregion

            #region Abschnitt J
            /***********************
             * 1) Beziehungen in Staaten
             ************************/
            SetField(FieldID.PartnerWohnsitzeInStaatenNein,
                m.BeziehungenInStaaten.WohnsitzeMbP.Keine);


            /***********************
             * 2) Wohnsitz-Felder
             ************************/
            var wohnsitzeInStaaten2 = m.BeziehungenInStaaten.WohnsitzeMbP.Wohnsitze;
            // Same in-place sort as section I, applied to the MbP residences.
            wohnsitzeInStaaten2.Sort(WohnsitzAuslandItem.CompareForNormalReport);
            // Four rows as in section I; 5 entries tick PartnerWohnsitzeInStaatenFortsetzung.
            SetList(wohnsitzeInStaaten2, "PartnerWohnsitzeInStaaten", LAENGE_WOHNSITZE_AUSLAND_SMBS, additionalList, Ueberschuss);


            // Status, ob beziehungen in Form eingetragen werden können?
            SetField(FieldID.PartnerWohnsitzeInStaatenFortsetzung, wohnsitzeInStaaten2.Count > LAENGE_WOHNSITZE_AUSLAND_SMBS);
            #endregion

            #region Abschnitt K
            /***********************
             * 1) Reisen?
             ************************/
            SetField(FieldID.ReisenNein, !m.BeziehungenInStaaten.ReisenInStaaten);
            // The yes/no pair reflects only the flag; the trip list below is written whatever the
            // flag says.
            SetField(FieldID.ReisenJa, m.BeziehungenInStaaten.ReisenInStaaten);

            // Four trip rows; a fifth trip ticks ReisenFortsetzungJa.
            SetList(m.BeziehungenInStaaten.Reisen, LAENGE_REISEN, additionalList, Ueberschuss);

            // Strictly greater than: exactly 4 trips fit and leave the box unticked.
            SetField(FieldID.ReisenFortsetzungJa, m.BeziehungenInStaaten.Reisen.Count > LAENGE_REISEN);
            #endregion

            #region Abschnitt L
            /***********************
            * 1) Nahe Angehörige in  Staaten ?
            ************************/
            SetField(FieldID.NaheAngehoerigeNein, !m.BeziehungenInStaaten.AngehoerigeInStaaten);
            // Close relatives in such states: a yes/no pair only, with no list on the form.
            SetField(FieldID.NaheAngehoerigeJa, m.BeziehungenInStaaten.AngehoerigeInStaaten);
            #endregion

            #region Abschnitt M
            /***********************
             * 1) Sonstige Beziluingen
             ************************/
            SetField(FieldID.SonstigeBeziehungenNein, !m.BeziehungenInStaaten.SonstigeBeziehungenZuStaaten);
            // Same negated-bool pair for other relations to such states.
            SetField(FieldID.SonstigeBeziehungenJa, m.BeziehungenInStaaten.SonstigeBeziehungenZuStaaten);
            #endregion

            #region Abschnitt N
            /***********************
            * 1) Beziehungen in Organisationen
            ************************/
            SetField(FieldID.BeziehungenOrganisationenNein, !m.BeziehungenVerfassungsfeindlicheOrganisationen.Beziehungen);
            // Organisations: Nein and Ja from one flag, Gespraech below from another.
            SetField(FieldID.BeziehungenOrganisationenJa, m.BeziehungenVerfassungsfeindlicheOrganisationen.Beziehungen);
            // Interview box for this question, independent of the Ja/Nein answer.
            SetField(FieldID.BeziehungenOrganisationenGespraech, m.BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech);
            #endregion

            #region Abschnitt O
            /***********************
            * 1) Straf- oder Disziplinarverfahren anhängig?
            ************************/
            SetField(FieldID.StrafDisziplinarverfahrenNein, !m.AnhaengigeVerfahren.Verfahren);
            // Pending criminal or disciplinary proceedings as a yes/no pair.
            SetField(FieldID.StrafDisziplinarverfahrenJa, m.AnhaengigeVerfahren.Verfahren);

            /***********************
            * 1) Im Ausland verurteilt?
            ************************/
            SetField(FieldID.VerurteilungenAuslandNein, !m.AnhaengigeVerfahren.AuslandsVerurteilungen);
            // Convictions abroad use their own flag, separate from pending proceedings.
            SetField(FieldID.VerurteilungenAuslandJa, m.AnhaengigeVerfahren.AuslandsVerurteilungen);
            #endregion

            #region Abschnitt P
            /***********************
            * 1) Sonstige Umstände?
            ************************/
            SetField(FieldID.SonstigeUmstaendeNein, !m.Sonstiges.SonstigeUmstaende);
            // Other circumstances: a yes/no pair plus an independent interview box.
            SetField(FieldID.SonstigeUmstaendeJa, m.Sonstiges.SonstigeUmstaende);
            // Filled from its own Gespraech flag, not from SonstigeUmstaende.
            SetField(FieldID.SonstigeUmstaendeGespraech, m.Sonstiges.Gespraech);

            /***********************
            * 2) Vorherige Überprüfungen
            ************************/
            SetField(FieldID.SicherheitsueberpruefungNein, !m.Sonstiges.VorherigeUeberpruefung);
            // Previous security checks: the yes/no pair, then the list of earlier checks.
            SetField(FieldID.SicherheitsueberpruefungJa, m.Sonstiges.VorherigeUeberpruefung);

            // Two rows for earlier checks; a third tips the continuation flag below.
            SetList(m.Sonstiges.FruehereUeberpruefungen, LAENGE_UEBERPRUEFUNGEN, additionalList, Ueberschuss);

            // For example, 3 earlier checks against 2 rows tick
            // SicherheitsueberpruefungFortsetzung.
            SetField(FieldID.SicherheitsueberpruefungFortsetzung, m.Sonstiges.FruehereUeberpruefungen.Count > LAENGE_UEBERPRUEFUNGEN);
            #endregion

            #region Abschnitt Q
            /***********************
            * 1) Ergänzennde Angaben
            ************************/
            var ergAngUeberlaufAnzal = Ueberschuss.Count; // Für Berechung, wie viele Ergänzende Angaben eingetragen wurden.
            // The count taken just before this call is the overflow collected by all earlier
            // sections, so it can be subtracted below.
            SetList(m.ErgaenzendeAngaben.ErgaenzendeAngaben, LAENGE_ERGAENZENDEANGABEN, additionalList, Ueberschuss);

            // Adds the entries whose ReportData is flagged as being in the overflow only because
            // of the supplementary block; the filter runs over all of Ueberschuss, including items
            // added before this section.
            ergAngUeberlaufAnzal += Ueberschuss.Where(x => x.ReportData.InUeberschussNurWegenErgAngUeberlauf).Count();
            // Example: 3 overflow items before, 5 after with 1 flagged, so the subtracted count is
            // 4; with 6 supplementary entries and 2 in additionalList, 6 + 2 + 5 - 4 = 9 > 8 ticks
            // the box.
            SetField(FieldID.ErgaenzendeAngabenFortsetzung, m.ErgaenzendeAngaben.ErgaenzendeAngaben.Count + additionalList.Count + Ueberschuss.Count - ergAngUeberlaufAnzal > LAENGE_ERGAENZENDEANGABEN);
            #endregion

            #region Abschnitt R
            /***********************
             * 1) Personliches Gespräch
             ************************/

            SetField(FieldID.PersoenlichesGespraechNein, m.PersoenlichesGespraech.KeinGespraech);
            // The three interview options are separate flags, so this code neither forces nor
            // limits how many are ticked.
            SetField(FieldID.PersoenlichesGespraechJaSiBe, m.PersoenlichesGespraech.SiBe);
            SetField(FieldID.PersoenlichesGespraechJaMAD, m.PersoenlichesGespraech.MAD);


            // Local helper closing over m and Ueberschuss: a null value is skipped and its field
            // left unwritten, while an empty string is still written. It runs after the section Q
            // flag was computed, so overflow added here is not counted there.
            void addEmptyReportItemOverflow(FieldID fieldId, string val, string valName)
            {
                if (val != null)
                {
                    // The overflow item takes its DocumentId and ParentModel from Erreichbarkeiten
                    // and the resource label as its name, so the entry can be told apart by label
                    // and value.
                    if (SetField(fieldId, val)) // Eintrag passt nicht ins Array. Es wird passendes Überlauf-Objekt erstellt.
                        Ueberschuss.Add(new UeberlaufItem(m.Erreichbarkeiten.DocumentId, valName, val) { ParentModel = m.Erreichbarkeiten.ParentModel });
                }
            }

            /***********************
             * 2) Eigene erreichbarkeit am Arbeitgeber
             ************************/

            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechBerufUhrzeit,
                                       m.Erreichbarkeiten.KontaktBp?.UhrzeitVonBisBeruf,
                                       Resources.const_Erreichbarkeit_Uhrzeit_Beruf);


            // Because of ?. on KontaktBp, a missing contact block makes every value null, and all
            // nine applicant contact fields are skipped.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechBerufTelefon,
                                       m.Erreichbarkeiten.KontaktBp?.TelefonnummerBeruf,
                                       Resources.const_Erreichbarkeit_Telefon_Beruf);



            // Mobile number at work; it overflows under its own label like the other contact
            // values.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechBerufMobilfunk,
                                       m.Erreichbarkeiten.KontaktBp?.MobilfunknummerBeruf,
                                       Resources.const_Erreichbarkeit_Mobilfunk_Beruf);


            // Work e-mail goes to a separate field from the two private addresses below.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechBerufEmail,
                                       m.Erreichbarkeiten.KontaktBp?.EmailBeruf,
                                       Resources.const_Erreichbarkeit_Email_Beruf);


            // Private time window uses a separate resource label from the work one.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatUhrzeit,
                                       m.Erreichbarkeiten.KontaktBp?.UhrzeitVonBisPrivat,
                                       Resources.const_Erreichbarkeit_Uhrzeit_Privat);


            // Private phone number with its own label.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatTelefon,
                                       m.Erreichbarkeiten.KontaktBp?.TelefonnummerPrivat,
                                       Resources.const_Erreichbarkeit_Telefon_Privat);


            // Private mobile number with its own label.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatMobilfunk,
                                       m.Erreichbarkeiten.KontaktBp?.MobilfunknummerPrivat,
                                       Resources.const_Erreichbarkeit_Mobilfunk_Privat);


            // First private e-mail address; the additional one follows in its own field.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatEmail,
                                       m.Erreichbarkeiten.KontaktBp?.EmailPrivat,
                                       Resources.const_Erreichbarkeit_Email_Privat);



            // The additional private e-mail goes to the Email2 field with its own resource label.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatEmail2,
                                       m.Erreichbarkeiten.KontaktBp?.WeitereEmailPrivat,
                                       Resources.const_Erreichbarkeit_WeitereEmail_Privat);

            /***********************
             * 3) Erreichbarkeit des Lebenspartners
             ************************/

            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechBerufUhrzeitPartner,
                                       m.Erreichbarkeiten.KontaktMbp?.UhrzeitVonBisBeruf,
                                       Resources.const_Erreichbarkeit_Uhrzeit_Beruf);

            // The partner's fields reuse the applicant's labels and the same DocumentId, so
            // partner and applicant overflow entries differ only in their value.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechBerufTelefonPartner,
                                       m.Erreichbarkeiten.KontaktMbp?.TelefonnummerBeruf,
                                       Resources.const_Erreichbarkeit_Telefon_Beruf);

            // Partner's mobile number at work, null-guarded through KontaktMbp like the rest.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechBerufMobilfunkPartner,
                                       m.Erreichbarkeiten.KontaktMbp?.MobilfunknummerBeruf,
                                       Resources.const_Erreichbarkeit_Mobilfunk_Beruf);

            // Partner's work e-mail.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechBerufEmailPartner,
                                       m.Erreichbarkeiten.KontaktMbp?.EmailBeruf,
                                       Resources.const_Erreichbarkeit_Email_Beruf);


            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatUhrzeitPartner,
                                       m.Erreichbarkeiten?.KontaktMbp?.UhrzeitVonBisPrivat,
                                       Resources.const_Erreichbarkeit_Uhrzeit_Privat);

            // Partner's private phone number.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatTelefonPartner,
                                       m.Erreichbarkeiten.KontaktMbp?.TelefonnummerPrivat,
                                       Resources.const_Erreichbarkeit_Telefon_Privat);

            // Partner's private mobile number.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatMobilfunkPartner,
                                       m.Erreichbarkeiten.KontaktMbp?.MobilfunknummerPrivat,
                                       Resources.const_Erreichbarkeit_Mobilfunk_Privat);


            // Partner's first private e-mail address.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatEmailPartner,
                                       m.Erreichbarkeiten.KontaktMbp?.EmailPrivat,
                                       Resources.const_Erreichbarkeit_Email_Privat);


            // Last field of the form; nothing else is written after this call.
            addEmptyReportItemOverflow(FieldID.PersoenlichesGespraechPrivatEmail2Partner,
                                       m.Erreichbarkeiten.KontaktMbp?.WeitereEmailPrivat,
                                       Resources.const_Erreichbarkeit_WeitereEmail_Privat);




            #endregion
        }
    }
}
