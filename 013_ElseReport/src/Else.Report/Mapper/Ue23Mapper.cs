/*
 * Fills the multi-page PDF form of a security declaration from one declaration model. The form
 * covers the person, the partner, residences at home and abroad, further persons, both parents,
 * education, yes/no questions, previous checks, reference persons, supplementary entries and
 * contact details. FillForm writes every field through the FormMapper helpers (SetField,
 * SetFieldByExpression, SetList, SetImageField) in one pass. Text or rows that do not fit are
 * collected in the shared Ueberschuss list, which FillForm rebuilds on each call. The model passed
 * to the constructor must implement IUe23SicherheitserklaerungModel, because FillForm casts it to
 * that type before reading anything.
 */
namespace Else.Report.Mapper
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Else.Base.Model;
    using Else.Base.Utils;
    using Else.Model;
    using Else.Model.Interfaces;
    using Else.Model.Items;
    using Else.Model.Types;
    using Else.Model.WohnsitzRechner;
    using Else.Report.Utils;
    using Else.ResourceLib.Properties;

    using org.pdfclown.documents.contents.composition;

    using static Else.Report.FieldID;

    /// <summary>
    /// Maps one IUe23SicherheitserklaerungModel onto the form fields named in FieldID. It relies on
    /// the base class for field writing, the barcode and template lookup.
    /// </summary>
    public class Ue23Mapper : FormMapper
    {
        /// <summary>
        /// Passed with every barcode value to the base SetBarcode, so each barcode this mapper
        /// produces carries the same suffix.
        /// </summary>
        private const string BARCODE_SUFFIX = "1";

        /// <summary>
        /// Row counts of the form's fixed list areas. Each is passed to SetList as the row limit
        /// for its list, and the same value decides whether the matching continuation checkbox is
        /// ticked. Changing one without the template would make rows and checkbox disagree with the
        /// printed form.
        /// </summary>
        private const int LAENGE_WOHNSITZE_DEU = 4;
        private const int LAENGE_WOHNSITZE_AUSLAND = 4;
        private const int LAENGE_PARTNER_WOHNSITZE_DEU = 4;
        private const int LAENGE_PARTNER_WOHNSITZE_AUSLAND = 4;
        private const int LAENGE_WEITERE_PERSONEN = 3;
        private const int LAENGE_AUSBILDUNG = 8;
        private const int LAENGE_REISEN = 4;
        private const int LAENGE_UEBERPRUEFUNGEN = 2;
        private const int LAENGE_ERGAENZENDEANGABEN = 8;

        /// <summary>
        /// Stores the model before RegisterFormatter runs. The model is only cast to its
        /// declaration type later in FillForm, so a model of another type fails there, not here.
        /// </summary>
        public Ue23Mapper(IModel model)
        {
            this.model = model;
            this.RegisterFormatter();
        }

        /// <summary>
        /// isMAD is not read here, so both modes use the same file-name pattern. The {0}
        /// placeholder is handed to the base GetTemplate together with mode.
        /// </summary>
        public override string GetTemplate(Model.Report.Mode mode, bool isMAD = false)
        {
            return GetTemplate("C3_Ue2_Ue3_{0}.pdf", mode);
        }

        public override void SetBarcode(string value)
        {
            SetBarcode(value, BARCODE_SUFFIX);
        }

        /// <summary>
        /// Writes all sections in the order of the form. Overflow text goes to Ueberschuss, and
        /// list rows beyond a section's limit go through ergaenzendeUeberlaufItems. The
        /// continuation checkbox for the supplementary entries is computed from both, near the end.
        /// </summary>
        public override void FillForm()
        {
            // A direct cast, so a model of any other type throws InvalidCastException before any
            // field is set.
            var ue23Model = (IUe23SicherheitserklaerungModel)this.model;

            // Shared by every SetList call below. In this method it is read again only in the
            // count that decides the supplementary-entries continuation checkbox.
            var ergaenzendeUeberlaufItems = new List<IReportListItem>();
            // A new list on each call keeps overflow items from an earlier FillForm out of this
            // run.
            this.Ueberschuss = new List<IReportListItem>();

            // Kopf links
            this.SetAllFields(KopfPersonalnummer, ue23Model.Personalien.PersonalNummer);
            // The three header parts of the personal identifier are written only when the combined
            // value is valid. Otherwise those header fields are not set at all.
            if (ue23Model.Personalien.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                this.SetAllFields(KopfPersonenkennzifferDatum, ue23Model.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdDateString);
                this.SetAllFields(KopfPersonenkennzifferZeichen, ue23Model.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdRest1);
                this.SetAllFields(KopfPersonenkennzifferRest, ue23Model.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdRest2);
            }

            // The header birth date is written regardless of the identifier, always as dd.MM.yyyy;
            // for example, 3 March 1980 becomes "03.03.1980".
            this.SetAllFields(KopfGeburtsdatum, FormMapper.DateToFormattedString(ue23Model.Personalien.GeburtsDatum, "dd.MM.yyyy"));
            this.SetField(KopfAbschlusspruefung, ue23Model.CheckKind == DeclarationCheckKind.Undefined);
            this.SetField(KopfGleichwertigeUeberpruefung, ue23Model.CheckKind == DeclarationCheckKind.Undefined || ue23Model.CheckKind == DeclarationCheckKind.Undefined);
            this.SetField(KopfWiederholungsueberpruefung, ue23Model.CheckKind == DeclarationCheckKind.Undefined || ue23Model.CheckKind == DeclarationCheckKind.Undefined);
            this.SetField(KopfAnsprechpartnerbetreuung, ue23Model.CheckKind == DeclarationCheckKind.Undefined);

            // The name comes in as a lambda; whatever SetFieldByExpression cannot place in the
            // field ends up in the shared Ueberschuss list.
            this.SetFieldByExpression(PersonName, this.Ueberschuss, () => ue23Model.Personalien.NameKomplett);
            this.SetField(PersonKeineFruehereNamen, ue23Model.Personalien.KeineFruehereNamen);
            this.SetField(PersonFruehereNamen, ue23Model.Personalien.FruehereNamen, this.Ueberschuss);
            // A null call name becomes an empty string before it is combined with the further
            // first names. DocumentId is passed so that any overflow entry can be tied to the
            // person's record.
            this.SetField(PersonVornamen, ue23Model.Personalien.Rufname ?? string.Empty, ue23Model.Personalien.WeitereVornamen, this.Ueberschuss, ue23Model.Personalien.DocumentId);
            this.SetField(PersonKeineFruehereVornamen, ue23Model.Personalien.KeineFruehereVornamen);
            this.SetField(PersonFruehereVornamen, ue23Model.Personalien.FruehereVornamen, this.Ueberschuss);
            // Equals is called on the constant rather than on Geschlecht, so a null Geschlecht
            // gives false for all three boxes instead of throwing.
            this.SetField(PersonMaennlich, Sex.Male.Equals(ue23Model.Personalien.Geschlecht));
            this.SetField(PersonWeiblich, Sex.Female.Equals(ue23Model.Personalien.Geschlecht));
            this.SetField(PersonDivers, Sex.Diverse.Equals(ue23Model.Personalien.Geschlecht));

            // A valid identifier replaces the birth date in this field: its Text is written, and
            // GeburtsDatum is used only when the identifier is not valid.
            if (ue23Model.Personalien.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                this.SetField(PersonGeburtsdatum, new[] { ue23Model.Personalien.GeburtsdatumOderPersonenKennfiffer.Text });
            }
            else
            {
                this.SetField(PersonGeburtsdatum, ue23Model.Personalien.GeburtsDatum);
            }

            // The checks run in this order so that a missing data object, a missing byte array and
            // an empty array all fall through to the placeholder text.
            if (ue23Model.Personalien.LichtbildDaten != null && ue23Model.Personalien.LichtbildDaten.Image != null && ue23Model.Personalien.LichtbildDaten.Image.Length != 0)
            {
                // The stream is disposed as soon as SetImageField returns, so the image has to be
                // read during that call.
                using (var lichtbildStream = new MemoryStream(ue23Model.Personalien.LichtbildDaten.Image))
                {
                    this.SetImageField(Lichtbild, 0, lichtbildStream);
                }
            }
            else
            {
                // Without a photo, two resource texts are placed right-aligned in the photo area,
                // separated by a line break. The second AddText call differs from the first only
                // in its last argument.
                var lichtbildText = new FormattedText();
                lichtbildText.AddText(Resources.const_Hintergrundtext_Lichtbild + "\n", false, false);
                lichtbildText.AddText(Resources.const_Hintergrundtext_verpflichtend, false, true);
                this.SetFormatedText(Lichtbild, 0, lichtbildText, XAlignmentEnum.Right);
            }

            // A null year becomes an empty string, so the field is written blank rather than
            // receiving null.
            this.SetField(PersonFoto, new[] { ue23Model.Personalien.JahrDesFotos?.ToString() ?? "" });
            this.SetField(PersonPersonalnummer, new[] { ue23Model.Personalien.PersonalNummer });
            this.SetFieldByExpression(PersonGeburtsort, this.Ueberschuss, () => ue23Model.Personalien.Geburtsort, ue23Model.Personalien.Geburtskreis, GetMDText(ue23Model.Personalien.Geburtsbundesland), ue23Model.Personalien.GeburtsstaatText);
            this.SetField(PersonStaatsangehoerigkeit, ue23Model.Personalien.Staatsangehoerigkeiten, this.Ueberschuss, true);
            this.SetField(PersonKeineFruehereStaatsangehoerigkeit, ue23Model.Personalien.KeineFrueherenStaatsangehoerigkeiten);
            // With a null list, ?.Count yields null and null > 0 is false, so the box stays
            // unticked; it is ticked only for at least one entry.
            this.SetField(PersonFruehereStaatsangehoerigkeitJa, ue23Model.Personalien.FruehereStaatsangehoerigkeiten?.Count > 0);
            this.SetField(PersonFruehereStaatsangehoerigkeit, ue23Model.Personalien.FruehereStaatsangehoerigkeiten, this.Ueberschuss);
            this.SetField(FamilienstandLedig, ue23Model.Personalien.FamilienstandLedig);
            this.SetField(FamilienstandVerheiratet, ue23Model.Personalien.FamilienstandVerheiratet);
            this.SetField(FamilienstandGetrennt, ue23Model.Personalien.FamilienstandGetrennt);
            this.SetField(FamilienstandGeschieden, ue23Model.Personalien.FamilienstandGeschieden);
            this.SetField(FamilienstandVerwitwet, ue23Model.Personalien.FamilienstandVerwitwet);
            this.SetField(FamilienstandLebenspartnerschaft, ue23Model.Personalien.FamilienstandLebenspartnerschaft);
            this.SetField(FamilienstandGemeinschaft, ue23Model.Personalien.FamilienstandGemeinschaft);
            this.SetField(FamilienstandLebenspartnerVerstorben, ue23Model.Personalien.FamilienstandLebenspartnerVerstorben);
            // Same pattern as the photo year: a null child count is written as "".
            this.SetField(FamilienstandAnzahlKinder, new[] { ue23Model.Personalien.AnzahlKinder?.ToString() ?? "" });

            // Document number, issuing authority and the short-formatted issue date are joined
            // with line breaks into one block for a single field.
            var ausweisString = CSUtils.Join(Environment.NewLine, ue23Model.Personalien.AusweisNummerText, ue23Model.Personalien.AusstellendeBehoerde, Formatter.Instance.Format((DateTime?)ue23Model.Personalien.Ausstellungsdatum, Formatter.FormatKind.Short));
            // When SetField returns true for this block, the complete string is also queued in
            // Ueberschuss under the resource label for identity documents, linked to the person's
            // DocumentId.
            if (this.SetField(PersonPersonalausweisReisepass, new[] { ausweisString }))
            {
                this.Ueberschuss.Add(new UeberlaufItem(ue23Model.Personalien.DocumentId, Resources.const_AngabenAusweis, ausweisString));
            }

            // Profession and rank are handed over together, and the employer field gets the
            // employer plus the short-format text built by ArbeitgeberToString.
            this.SetFieldByExpression(PersonAusgeuebterBeruf, this.Ueberschuss, () => ue23Model.Personalien.Beruf, ue23Model.Personalien.Dienstgrad);
            this.SetFieldByExpression(PersonArbeitgeber, this.Ueberschuss, () => ue23Model.Personalien.Arbeitgeber, FormMapper.ArbeitgeberToString(ue23Model.Personalien, Formatter.FormatKind.Short));

            this.SetField(WohnsitzeKeine, ue23Model.WohnsitzeDeutschland.Keine);
            // Only residences accepted by WohnsitzLueckenPruefer.WohnsitzInNormalenWohnsitzen
            // reach the form. ToList gives a new list, so the sort below leaves the model's list
            // as it was.
            var allWohnsitzeDeutschland = ue23Model.WohnsitzeDeutschland.Wohnsitze.Where(w => WohnsitzLueckenPruefer.WohnsitzInNormalenWohnsitzen(w)).ToList();
            // Sorting before SetList decides which residences take the four printed rows and which
            // spill over.
            allWohnsitzeDeutschland.Sort(WohnsitzDeutschlandItem.CompareForNormalReport);
            this.SetList(allWohnsitzeDeutschland, LAENGE_WOHNSITZE_DEU, ergaenzendeUeberlaufItems, this.Ueberschuss);
            // Counted on the filtered list: for example, 6 stored residences of which 5 pass the
            // filter give 5 > 4, so the continuation box is ticked.
            this.SetField(WohnsitzeFortsetzung, allWohnsitzeDeutschland.Count > LAENGE_WOHNSITZE_DEU);

            // Foreign residences go through the same filter, sort, list and continuation steps as
            // the domestic ones, with their own row limit.
            this.SetField(WohnsitzeAuslandKeine, ue23Model.WohnsitzeAusland.Keine);
            var allWohnsitzeAusland = ue23Model.WohnsitzeAusland.Wohnsitze.Where(w => WohnsitzLueckenPruefer.WohnsitzInNormalenWohnsitzen(w)).ToList();
            allWohnsitzeAusland.Sort(WohnsitzAuslandItem.CompareForNormalReport);
            this.SetList(allWohnsitzeAusland, LAENGE_WOHNSITZE_AUSLAND, ergaenzendeUeberlaufItems, this.Ueberschuss);
            this.SetField(WohnsitzeAuslandFortsetzung, allWohnsitzeAusland.Count > LAENGE_WOHNSITZE_AUSLAND);

            // The partner section repeats the person section field for field, reading
            // LebensPartnerPersonalien and writing the Partner* fields. Its overflow goes into the
            // same Ueberschuss list.
            this.SetField(PartnerEntfaellt, ue23Model.LebensPartnerPersonalien.Entfaellt);
            this.SetFieldByExpression(PartnerName, this.Ueberschuss, () => ue23Model.LebensPartnerPersonalien.NameKomplett);
            this.SetField(PartnerFruehereNamenKeine, ue23Model.LebensPartnerPersonalien.KeineFruehereNamen);
            this.SetField(PartnerFruehereNamen, ue23Model.LebensPartnerPersonalien.FruehereNamen, this.Ueberschuss);
            this.SetField(PartnerVornamen, ue23Model.LebensPartnerPersonalien.Rufname ?? string.Empty, ue23Model.LebensPartnerPersonalien.WeitereVornamen, this.Ueberschuss, ue23Model.LebensPartnerPersonalien.DocumentId);
            this.SetField(PartnerKeineFruehereVornamen, ue23Model.LebensPartnerPersonalien.KeineFruehereVornamen);
            this.SetField(PartnerFruehereVornamen, ue23Model.LebensPartnerPersonalien.FruehereVornamen, this.Ueberschuss);
            this.SetField(PartnerMaennlich, Sex.Male.Equals(ue23Model.LebensPartnerPersonalien.Geschlecht));
            this.SetField(PartnerWeiblich, Sex.Female.Equals(ue23Model.LebensPartnerPersonalien.Geschlecht));
            this.SetField(PartnerDivers, Sex.Diverse.Equals(ue23Model.LebensPartnerPersonalien.Geschlecht));

            // Same photo handling as for the person: non-empty image bytes are drawn, anything
            // else yields the right-aligned placeholder text.
            if (ue23Model.LebensPartnerPersonalien.LichtbildDaten != null && ue23Model.LebensPartnerPersonalien.LichtbildDaten.Image != null && ue23Model.LebensPartnerPersonalien.LichtbildDaten.Image.Length != 0)
            {
                using (var partnerLichtbildStream = new MemoryStream(ue23Model.LebensPartnerPersonalien.LichtbildDaten.Image))
                {
                    this.SetImageField(PartnerLichtbild, 0, partnerLichtbildStream);
                }
            }
            else
            {
                var partnerLichtbildText = new FormattedText();
                partnerLichtbildText.AddText(Resources.const_Hintergrundtext_Lichtbild + "\n", false, false);
                partnerLichtbildText.AddText(Resources.const_Hintergrundtext_verpflichtend, false, true);
                this.SetFormatedText(PartnerLichtbild, 0, partnerLichtbildText, XAlignmentEnum.Right);
            }

            this.SetField(PartnerFoto, new[] { ue23Model.LebensPartnerPersonalien.JahrDesFotos?.ToString() ?? "" });
            this.SetField(PartnerFamilienstandLedig, ue23Model.LebensPartnerPersonalien.FamilienstandLedig);
            this.SetField(PartnerFamilienstandVerheiratet, ue23Model.LebensPartnerPersonalien.FamilienstandVerheiratet);
            this.SetField(PartnerFamilienstandGetrennt, ue23Model.LebensPartnerPersonalien.FamilienstandGetrennt);
            this.SetField(PartnerFamilienstandGeschieden, ue23Model.LebensPartnerPersonalien.FamilienstandGeschieden);
            this.SetField(PartnerFamilienstandVerwitwet, ue23Model.LebensPartnerPersonalien.FamilienstandVerwitwet);
            this.SetField(PartnerFamilienstandLebenspartnerschaft, ue23Model.LebensPartnerPersonalien.FamilienstandLebenspartnerschaft);
            this.SetField(PartnerFamilienstandGemeinschaft, ue23Model.LebensPartnerPersonalien.FamilienstandGemeinschaft);
            this.SetField(PartnerFamilienstandLebenspartnerVerstorben, ue23Model.LebensPartnerPersonalien.FamilienstandLebenspartnerVerstorben);
            // As for the person, a valid identifier is printed as text in place of the partner's
            // birth date.
            if (ue23Model.LebensPartnerPersonalien.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                this.SetField(PartnerGeburtsdatum, new[] { ue23Model.LebensPartnerPersonalien.GeburtsdatumOderPersonenKennfiffer.Text });
            }
            else
            {
                this.SetField(PartnerGeburtsdatum, ue23Model.LebensPartnerPersonalien.GeburtsDatum);
            }

            this.SetField(PartnerPersonalnummer, new[] { ue23Model.LebensPartnerPersonalien.PersonalNummer });

            // Built like the person's document block. When SetField reports true, the full string
            // is queued in Ueberschuss under the partner's DocumentId.
            var ausweisStringPartner = CSUtils.Join(Environment.NewLine, ue23Model.LebensPartnerPersonalien.AusweisNummerText, ue23Model.LebensPartnerPersonalien.AusstellendeBehoerde, Formatter.Instance.Format((DateTime?)ue23Model.LebensPartnerPersonalien.Ausstellungsdatum, Formatter.FormatKind.Short));
            if (this.SetField(PartnerPersonalausweisReisepass, new[] { ausweisStringPartner }))
            {
                this.Ueberschuss.Add(new UeberlaufItem(ue23Model.LebensPartnerPersonalien.DocumentId, Resources.const_AngabenAusweis, ausweisStringPartner));
            }

            this.SetFieldByExpression(PartnerGeburtsort, this.Ueberschuss, () => ue23Model.LebensPartnerPersonalien.Geburtsort, ue23Model.LebensPartnerPersonalien.Geburtskreis, GetMDText(ue23Model.LebensPartnerPersonalien.Geburtsbundesland), ue23Model.LebensPartnerPersonalien.GeburtsstaatText);
            this.SetField(PartnerStaatsangehoerigkeit, ue23Model.LebensPartnerPersonalien.Staatsangehoerigkeiten, this.Ueberschuss, true);
            this.SetField(PartnerKeineFruehereStaatsangehoerigkeit, ue23Model.LebensPartnerPersonalien.KeineFrueherenStaatsangehoerigkeiten);
            this.SetField(PartnerFruehereStaatsangehoerigkeitJa, ue23Model.LebensPartnerPersonalien.FruehereStaatsangehoerigkeiten?.Count > 0);
            this.SetField(PartnerFruehereStaatsangehoerigkeit, ue23Model.LebensPartnerPersonalien.FruehereStaatsangehoerigkeiten, this.Ueberschuss);
            this.SetFieldByExpression(PartnerAusgeuebterBeruf, this.Ueberschuss, () => ue23Model.LebensPartnerPersonalien.Beruf, ue23Model.LebensPartnerPersonalien.Dienstgrad);
            this.SetFieldByExpression(PartnerArbeitgeber, this.Ueberschuss, () => ue23Model.LebensPartnerPersonalien.Arbeitgeber, FormMapper.ArbeitgeberToString(ue23Model.LebensPartnerPersonalien, Formatter.FormatKind.Short));

            this.SetField(PartnerWohnsitzeKeine, ue23Model.LebensPartnerWohnsitzeDeutschland.Keine);
            // The partner's domestic residences are copied without the gap filter used for the
            // person's own lists. The copy is sorted, so the model's list keeps its order.
            var allPartnerDeutschland = new List<WohnsitzDeutschlandItem>(ue23Model.LebensPartnerWohnsitzeDeutschland.Wohnsitze);
            allPartnerDeutschland.Sort(WohnsitzDeutschlandItem.CompareForNormalReport);
            // partner: true is the only difference from the person's domestic call, and both calls
            // share the same row limit and overflow lists.
            this.SetList(allPartnerDeutschland, LAENGE_WOHNSITZE_DEU, ergaenzendeUeberlaufItems, this.Ueberschuss, partner: true);
            // Counted on the model's list, which has the same length as the copy: for example, 5
            // entries > 4 tick the box.
            this.SetField(PartnerWohnsitzeFortsetzung, ue23Model.LebensPartnerWohnsitzeDeutschland.Wohnsitze.Count > LAENGE_WOHNSITZE_DEU);

            this.SetField(PartnerWohnsitzeAuslandKeine, ue23Model.LebensPartnerWohnsitzeAusland.Keine);
            var allPartnerAusland = ue23Model.LebensPartnerWohnsitzeAusland.Wohnsitze;
            allPartnerAusland.Sort(WohnsitzAuslandItem.CompareForNormalReport);
            this.SetList(allPartnerAusland, LAENGE_WOHNSITZE_AUSLAND, ergaenzendeUeberlaufItems, this.Ueberschuss, partner: true);
            this.SetField(PartnerWohnsitzeAuslandFortsetzung, allPartnerAusland.Count > LAENGE_WOHNSITZE_AUSLAND);

            // Further persons use three rows; a fourth entry ticks the continuation box and goes
            // through SetList's overflow handling.
            this.SetField(WeiterePersonenEntfaellt, ue23Model.WeiterePersonalien.Entfaellt);
            this.SetList(ue23Model.WeiterePersonalien.WeiterePersonen, LAENGE_WEITERE_PERSONEN, ergaenzendeUeberlaufItems, this.Ueberschuss);
            this.SetField(WeiterePersonenFortsetzung, ue23Model.WeiterePersonalien.WeiterePersonen.Count > LAENGE_WEITERE_PERSONEN);

            // Father and mother are mapped with the same steps. Their birth date is always the
            // plain date field, with no identifier alternative.
            this.SetField(VaterVerstorben, ue23Model.AngabenZumVater.Verstorben);
            this.SetFieldByExpression(VaterName, this.Ueberschuss, () => ue23Model.AngabenZumVater.Name);
            this.SetField(VaterKeineFruehereNamen, ue23Model.AngabenZumVater.KeineFruehereNamen);
            this.SetField(VaterFruehereNamen, ue23Model.AngabenZumVater.FruehereNamen, this.Ueberschuss);
            this.SetField(VaterVornamen, ue23Model.AngabenZumVater.Rufname ?? string.Empty, ue23Model.AngabenZumVater.WeitereVornamen, this.Ueberschuss, ue23Model.AngabenZumVater.DocumentId);
            this.SetField(VaterGeburtsdatum, ue23Model.AngabenZumVater.GeburtsDatum);
            this.SetFieldByExpression(VaterGeburtsort, this.Ueberschuss, () => ue23Model.AngabenZumVater.Geburtsort, ue23Model.AngabenZumVater.Geburtskreis, GetMDText(ue23Model.AngabenZumVater.Geburtsbundesland), ue23Model.AngabenZumVater.GeburtsstaatText);
            this.SetField(VaterStaatsangehoerigkeit, ue23Model.AngabenZumVater.Staatsangehoerigkeiten, this.Ueberschuss);

            // The address is assembled as "street number, postcode town, country" with ", "
            // between the three parts.
            var vaterAnschrift = CSUtils.Join(", ", $"{ue23Model.AngabenZumVater.Strasse} {ue23Model.AngabenZumVater.Hausnummer}", $"{ue23Model.AngabenZumVater.Postleitzahl} {ue23Model.AngabenZumVater.Ort}", ue23Model.AngabenZumVater.StaatText);
            // A true result queues the full address in Ueberschuss under the resource label for a
            // further person's residence, with the father's DocumentId.
            if (this.SetField(VaterWohnsitz, new[] { vaterAnschrift }))
            {
                this.Ueberschuss.Add(new UeberlaufItem(ue23Model.AngabenZumVater.DocumentId, Resources.propname_WeiterePersonModel_Wohnsitz, vaterAnschrift));
            }

            this.SetField(MutterVerstorben, ue23Model.AngabenZurMutter.Verstorben);
            this.SetFieldByExpression(MutterName, this.Ueberschuss, () => ue23Model.AngabenZurMutter.Name);
            this.SetField(MutterKeineFruehereNamen, ue23Model.AngabenZurMutter.KeineFruehereNamen);
            this.SetField(MutterFruehereNamen, ue23Model.AngabenZurMutter.FruehereNamen, this.Ueberschuss);
            this.SetField(MutterVornamen, ue23Model.AngabenZurMutter.Rufname ?? string.Empty, ue23Model.AngabenZurMutter.WeitereVornamen, this.Ueberschuss, ue23Model.AngabenZurMutter.DocumentId);
            this.SetField(MutterGeburtsdatum, ue23Model.AngabenZurMutter.GeburtsDatum);
            this.SetFieldByExpression(MutterGeburtsort, this.Ueberschuss, () => ue23Model.AngabenZurMutter.Geburtsort, ue23Model.AngabenZurMutter.Geburtskreis, GetMDText(ue23Model.AngabenZurMutter.Geburtsbundesland), ue23Model.AngabenZurMutter.GeburtsstaatText);
            this.SetField(MutterStaatsangehoerigkeit, ue23Model.AngabenZurMutter.Staatsangehoerigkeiten, this.Ueberschuss);

            var mutterAnschrift = CSUtils.Join(", ", $"{ue23Model.AngabenZurMutter.Strasse} {ue23Model.AngabenZurMutter.Hausnummer}", $"{ue23Model.AngabenZurMutter.Postleitzahl} {ue23Model.AngabenZurMutter.Ort}", ue23Model.AngabenZurMutter.StaatText);
            // Same as for the father, using the mother's DocumentId.
            if (this.SetField(MutterWohnsitz, new[] { mutterAnschrift }))
            {
                this.Ueberschuss.Add(new UeberlaufItem(ue23Model.AngabenZurMutter.DocumentId, Resources.propname_WeiterePersonModel_Wohnsitz, mutterAnschrift));
            }

            this.SetField(AusbildungSchulentlassung, ue23Model.Ausbildungen.Schulentlassung);
            // Up to eight education entries fit on the form; the ninth ticks the continuation box.
            this.SetList(ue23Model.Ausbildungen.Ausbildungen, LAENGE_AUSBILDUNG, ergaenzendeUeberlaufItems, this.Ueberschuss);
            this.SetField(AusbildungFortsetzung, ue23Model.Ausbildungen.Ausbildungen.Count > LAENGE_AUSBILDUNG);
            // Each yes/no pair is set from one boolean and its negation, so exactly one box of the
            // pair is ticked. The separate Gespraech boxes below come from their own flags and can
            // be ticked alongside either answer.
            this.SetField(EigeneInternetSeitenNein, !ue23Model.InternetPraesenz.EigeneInternetSeiten);
            this.SetField(EigeneInternetSeitenJa, ue23Model.InternetPraesenz.EigeneInternetSeiten);
            this.SetField(MitgliedschaftSozialeNetzeNein, !ue23Model.InternetPraesenz.MitgliedschaftSozialeNetze);
            this.SetField(MitgliedschaftSozialeNetzeJa, ue23Model.InternetPraesenz.MitgliedschaftSozialeNetze);
            this.SetField(FinanzielleVerpflichtungJa, ue23Model.FinanzielleSituation.Verpflichtungen);
            this.SetField(FinanzielleVerpflichtungNein, !ue23Model.FinanzielleSituation.Verpflichtungen);
            this.SetField(FinanzielleVerpflichtungGespraech, ue23Model.FinanzielleSituation.Gespraech);
            this.SetField(ZwangsvollstreckungenNein, !ue23Model.FinanzielleSituation.Zwangsvollstreckungen);
            this.SetField(ZwangsvollstreckungJa, ue23Model.FinanzielleSituation.Zwangsvollstreckungen);
            this.SetField(ZwangsvollstreckungGespraech, ue23Model.FinanzielleSituation.ZwangsvollstreckungenGespraech);
            this.SetField(KontakteNachrichtendiensteNein, !ue23Model.KontakteNachrichtendienste.Kontakte);
            this.SetField(KontakteNachrichtendiensteJa, ue23Model.KontakteNachrichtendienste.Kontakte);
            this.SetField(KontakteNachrichtendiensteGespraech, ue23Model.KontakteNachrichtendienste.Gespraech);
            // Residences in the listed states exist once for the person (WohnsitzeBP) and once for
            // the partner (WohnsitzeMbP). They share the item type and row limit and differ only
            // in the name string passed to SetList.
            this.SetField(WohnsitzeInStaatenNein, ue23Model.BeziehungenInStaaten.WohnsitzeBP.Keine);
            var allWohnsitzeInStaatenBp = ue23Model.BeziehungenInStaaten.WohnsitzeBP.Wohnsitze;
            allWohnsitzeInStaatenBp.Sort(WohnsitzAuslandItem.CompareForNormalReport);
            // This SetList overload takes an explicit name string, unlike the earlier list calls
            // that take only the list and its row limit.
            this.SetList(allWohnsitzeInStaatenBp, "WohnsitzeInStaaten", LAENGE_WOHNSITZE_AUSLAND, ergaenzendeUeberlaufItems, this.Ueberschuss);
            this.SetField(WohnsitzeInStaatenFortsetzung, allWohnsitzeInStaatenBp.Count > LAENGE_WOHNSITZE_AUSLAND);
            this.SetField(PartnerWohnsitzeInStaatenNein, ue23Model.BeziehungenInStaaten.WohnsitzeMbP.Keine);
            var allPartnerWohnsitzeInStaatenBp = ue23Model.BeziehungenInStaaten.WohnsitzeMbP.Wohnsitze;
            allPartnerWohnsitzeInStaatenBp.Sort(WohnsitzAuslandItem.CompareForNormalReport);
            this.SetList(allPartnerWohnsitzeInStaatenBp, "PartnerWohnsitzeInStaaten", LAENGE_WOHNSITZE_AUSLAND, ergaenzendeUeberlaufItems, this.Ueberschuss);
            this.SetField(PartnerWohnsitzeInStaatenFortsetzung, allPartnerWohnsitzeInStaatenBp.Count > LAENGE_WOHNSITZE_AUSLAND);
            this.SetField(ReisenNein, !ue23Model.BeziehungenInStaaten.ReisenInStaaten);
            this.SetField(ReisenJa, ue23Model.BeziehungenInStaaten.ReisenInStaaten);
            // The travel list is the only SetList call here with an extra trailing true; four rows
            // fit before the continuation box is ticked.
            this.SetList(ue23Model.BeziehungenInStaaten.Reisen, LAENGE_REISEN, ergaenzendeUeberlaufItems, this.Ueberschuss, true);
            this.SetField(ReisenFortsetzungJa, ue23Model.BeziehungenInStaaten.Reisen.Count > LAENGE_REISEN);
            this.SetField(NaheAngehoerigeNein, !ue23Model.BeziehungenInStaaten.AngehoerigeInStaaten);
            this.SetField(NaheAngehoerigeJa, ue23Model.BeziehungenInStaaten.AngehoerigeInStaaten);
            this.SetField(SonstigeBeziehungenNein, !ue23Model.BeziehungenInStaaten.SonstigeBeziehungenZuStaaten);
            this.SetField(SonstigeBeziehungenJa, ue23Model.BeziehungenInStaaten.SonstigeBeziehungenZuStaaten);
            this.SetField(BeziehungenVereinigungenNein, !ue23Model.BeziehungenKriminelleVereinigungen.Beziehungen);
            this.SetField(BeziehungenVereinigungenJa, ue23Model.BeziehungenKriminelleVereinigungen.Beziehungen);
            this.SetField(BeziehungenVereinigungenGespraech, ue23Model.BeziehungenKriminelleVereinigungen.Gespraech);
            this.SetField(BeziehungenOrganisationenNein, !ue23Model.BeziehungenVerfassungsfeindlicheOrganisationen.Beziehungen);
            this.SetField(BeziehungenOrganisationenJa, ue23Model.BeziehungenVerfassungsfeindlicheOrganisationen.Beziehungen);
            this.SetField(BeziehungenOrganisationenGespraech, ue23Model.BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech);
            this.SetField(StrafDisziplinarverfahrenNein, !ue23Model.AnhaengigeVerfahren.Verfahren);
            this.SetField(StrafDisziplinarverfahrenJa, ue23Model.AnhaengigeVerfahren.Verfahren);
            this.SetField(VerurteilungenAuslandNein, !ue23Model.AnhaengigeVerfahren.AuslandsVerurteilungen);
            this.SetField(VerurteilungenAuslandJa, ue23Model.AnhaengigeVerfahren.AuslandsVerurteilungen);
            this.SetField(SonstigeUmstaendeNein, !ue23Model.Sonstiges.SonstigeUmstaende);
            this.SetField(SonstigeUmstaendeJa, ue23Model.Sonstiges.SonstigeUmstaende);
            this.SetField(SonstigeUmstaendeGespraech, ue23Model.Sonstiges.Gespraech);
            this.SetField(SicherheitsueberpruefungNein, !ue23Model.Sonstiges.VorherigeUeberpruefung);
            this.SetField(SicherheitsueberpruefungJa, ue23Model.Sonstiges.VorherigeUeberpruefung);
            // Two rows for previous security checks; a third entry ticks the continuation box.
            this.SetList(ue23Model.Sonstiges.FruehereUeberpruefungen, LAENGE_UEBERPRUEFUNGEN, ergaenzendeUeberlaufItems, this.Ueberschuss);
            this.SetField(SicherheitsueberpruefungFortsetzung, ue23Model.Sonstiges.FruehereUeberpruefungen.Count > LAENGE_UEBERPRUEFUNGEN);

            // All three reference persons are always passed, in the order 1, 2, 3. This SetList
            // overload gets neither a row limit nor the supplementary overflow list, only
            // Ueberschuss.
            var referenzPersonen = new List<IReferenzPersonModel>();
            referenzPersonen.Add(ue23Model.ReferenzPerson1);
            referenzPersonen.Add(ue23Model.ReferenzPerson2);
            referenzPersonen.Add(ue23Model.ReferenzPerson3);
            this.SetList(referenzPersonen, this.Ueberschuss);

            // Snapshot of the overflow count before the supplementary entries are listed. Entries
            // added by that SetList call are measured against this value for the continuation
            // checkbox.
            var ueberlaufCount = this.Ueberschuss.Count;

            // The supplementary entries fill eight rows, and the same overflow lists are passed as
            // for every other section.
            this.SetList(ue23Model.ErgaenzendeAngaben.ErgaenzendeAngaben, LAENGE_ERGAENZENDEANGABEN, ergaenzendeUeberlaufItems, this.Ueberschuss);
            // Adds the number of items flagged InUeberschussNurWegenErgAngUeberlauf. This Where
            // runs over the whole Ueberschuss list, not only over the items added by the call
            // above.
            ueberlaufCount += this.Ueberschuss.Where(x => x.ReportData.InUeberschussNurWegenErgAngUeberlauf).Count();

            // The box is ticked when entries plus spilled rows plus the unflagged growth of
            // Ueberschuss exceed eight. For example: 5 items before, 3 added with 1 flagged gives
            // ueberlaufCount 6 and 8 - 6 = 2; then 4 entries + 3 spilled rows + 2 = 9 > 8, so it
            // is ticked.
            this.SetField(ErgaenzendeAngabenFortsetzung, ue23Model.ErgaenzendeAngaben.ErgaenzendeAngaben.Count + ergaenzendeUeberlaufItems.Count + this.Ueberschuss.Count - ueberlaufCount > LAENGE_ERGAENZENDEANGABEN);

            // The three interview boxes are written straight from their own flags; nothing here
            // makes them exclusive.
            this.SetField(PersoenlichesGespraechNein, ue23Model.PersoenlichesGespraech.KeinGespraech);
            this.SetField(PersoenlichesGespraechJaSiBe, ue23Model.PersoenlichesGespraech.SiBe);
            this.SetField(PersoenlichesGespraechJaMAD, ue23Model.PersoenlichesGespraech.MAD);

            // Local helper for the contact fields. It writes one value and queues it in
            // Ueberschuss when SetField reports true, captured over ue23Model and this.
            void ueberlaufSetzenBeiBedarf(FieldID fieldId, string val, string valName)
            {
                // A null value is skipped entirely, so the field is not written at all rather than
                // written empty.
                if (val != null && this.SetField(fieldId, new[] { val }))
                {
                    // Every contact overflow item carries the DocumentId of the contact section
                    // and also its ParentModel, which the other UeberlaufItems created in this
                    // method do not set.
                    this.Ueberschuss.Add(new UeberlaufItem(ue23Model.Erreichbarkeiten.DocumentId, valName, val)
                    {
                        ParentModel = ue23Model.Erreichbarkeiten.ParentModel,
                    });
                }
            }

            // The first nine calls read KontaktBp. If KontaktBp is null, each ?. yields null and
            // the helper leaves all nine fields untouched.
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechBerufUhrzeit,            ue23Model.Erreichbarkeiten.KontaktBp?.UhrzeitVonBisBeruf    , Resources.const_Erreichbarkeit_Uhrzeit_Beruf);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechBerufTelefon,            ue23Model.Erreichbarkeiten.KontaktBp?.TelefonnummerBeruf    , Resources.const_Erreichbarkeit_Telefon_Beruf);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechBerufMobilfunk,          ue23Model.Erreichbarkeiten.KontaktBp?.MobilfunknummerBeruf  , Resources.const_Erreichbarkeit_Mobilfunk_Beruf);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechBerufEmail,              ue23Model.Erreichbarkeiten.KontaktBp?.EmailBeruf            , Resources.const_Erreichbarkeit_Email_Beruf);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatUhrzeit,           ue23Model.Erreichbarkeiten.KontaktBp?.UhrzeitVonBisPrivat   , Resources.const_Erreichbarkeit_Uhrzeit_Privat);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatTelefon,           ue23Model.Erreichbarkeiten.KontaktBp?.TelefonnummerPrivat   , Resources.const_Erreichbarkeit_Telefon_Privat);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatMobilfunk,         ue23Model.Erreichbarkeiten.KontaktBp?.MobilfunknummerPrivat , Resources.const_Erreichbarkeit_Mobilfunk_Privat);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatEmail,             ue23Model.Erreichbarkeiten.KontaktBp?.EmailPrivat           , Resources.const_Erreichbarkeit_Email_Privat);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatEmail2,            ue23Model.Erreichbarkeiten.KontaktBp?.WeitereEmailPrivat    , Resources.const_Erreichbarkeit_WeitereEmail_Privat);
            // The partner calls mirror the nine above, reading KontaktMbp and writing the *Partner
            // fields under the same resource labels.
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechBerufUhrzeitPartner,     ue23Model.Erreichbarkeiten.KontaktMbp?.UhrzeitVonBisBeruf   , Resources.const_Erreichbarkeit_Uhrzeit_Beruf);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechBerufTelefonPartner,     ue23Model.Erreichbarkeiten.KontaktMbp?.TelefonnummerBeruf   , Resources.const_Erreichbarkeit_Telefon_Beruf);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechBerufMobilfunkPartner,   ue23Model.Erreichbarkeiten.KontaktMbp?.MobilfunknummerBeruf , Resources.const_Erreichbarkeit_Mobilfunk_Beruf);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechBerufEmailPartner,       ue23Model.Erreichbarkeiten.KontaktMbp?.EmailBeruf           , Resources.const_Erreichbarkeit_Email_Beruf);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatUhrzeitPartner,    ue23Model.Erreichbarkeiten.KontaktMbp?.UhrzeitVonBisPrivat  , Resources.const_Erreichbarkeit_Uhrzeit_Privat);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatTelefonPartner,    ue23Model.Erreichbarkeiten.KontaktMbp?.TelefonnummerPrivat  , Resources.const_Erreichbarkeit_Telefon_Privat);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatMobilfunkPartner,  ue23Model.Erreichbarkeiten.KontaktMbp?.MobilfunknummerPrivat, Resources.const_Erreichbarkeit_Mobilfunk_Privat);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatEmailPartner,      ue23Model.Erreichbarkeiten.KontaktMbp?.EmailPrivat          , Resources.const_Erreichbarkeit_Email_Privat);
            ueberlaufSetzenBeiBedarf(PersoenlichesGespraechPrivatEmail2Partner,     ue23Model.Erreichbarkeiten.KontaktMbp?.WeitereEmailPrivat   , Resources.const_Erreichbarkeit_WeitereEmail_Privat);
        }
    }
}
