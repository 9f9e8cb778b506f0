/*
 * Fills the Ue2/Ue3 supplementary sheet of a security declaration from an
 * IUe23SicherheitserklaerungModel. The constructor stores the model, and GetTemplate and
 * SetBarcode pick the PDF template and the barcode. FillForm then writes the header, personal
 * data, residences, education, the yes/no question pairs, travel, earlier checks, supplementary
 * details and the interview choice. Each list section gets a fixed row capacity and shares one
 * local fortsetzung list and the inherited Ueberschuss list, which FillForm resets on every call.
 * Supplementary details are filled last, so that their continuation flag can count what the
 * earlier sections collected.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using Else.Report.Utils;
using Else.ResourceLib.Properties;
using org.pdfclown.documents.contents.composition;

namespace Else.Report.Mapper
{
    /// <summary>
    /// Mapping von Infos für das Ergänzungsblatt Ue2sab
    /// </summary>
    public class Ue2SabMapper : FormMapper
    {
        /// <summary>
        /// Suffix für Barcode-ID.
        /// </summary>
        private const string BARCODE_SUFFIX = "1";

        #region Felder:


        #region Länge der einzelnen Posten pro Bericht

        /// <summary>
        /// Row capacities per list section. A section's continuation checkbox is ticked only when
        /// its list holds more entries than its capacity, e.g. six German residences against
        /// LAENGE_WOHNSITZE_DEU = 5 sets WohnsitzeFortsetzung, while exactly five does not.
        /// </summary>
        private const int LAENGE_WOHNSITZE_DEU = 5;
        private const int LAENGE_WOHNSITZE_AUSLAND = 4;
        private const int LAENGE_AUSBILDUNG = 8;
        private const int LAENGE_REISEN = 4;
        private const int LAENGE_UEBERPRUEFUNGEN = 2;
        private const int LAENGE_ERGAENZENDEANGABEN = 8;

        #endregion
        #endregion

        #region Konstruktor
        /// <summary>
        /// Only stores the model. Its type is not checked here; FillForm casts it explicitly and
        /// throws InvalidCastException if it is not an IUe23SicherheitserklaerungModel.
        /// </summary>
        public Ue2SabMapper(Else.Base.Model.IModel model)
        {
            this.model = model;

            RegisterFormatter();
        }
        #endregion

        #region Mapping-Methoden

        #region GetTemplate:
        /// <summary>
        /// Both mode and isMAD are accepted, but only mode reaches the base overload, together with
        /// the file name pattern and its {0} placeholder; isMAD has no effect on which template is
        /// chosen.
        /// </summary>
        public override string GetTemplate(Else.Model.Report.Mode mode, bool isMAD = false)
        {
            return GetTemplate("C2a_Ue2_Sab_{0}.pdf", mode);
        }

        /// <summary>
        /// Delegates to the base overload with BARCODE_SUFFIX, so every barcode set through this
        /// mapper carries the same suffix.
        /// </summary>
        public override void SetBarcode(string value)
        {
            SetBarcode(value, BARCODE_SUFFIX);
        }
        #endregion

        #region FillForm:
        /// <summary>
        /// Fuellt das Ergaenzungsblatt aus der Ue2/Ue3-Sicherheitserklaerung (ohne Lebenspartner)
        /// </summary>
        public override void FillForm()
        {
            // fortsetzung is created fresh per call, and Ueberschuss is replaced rather than
            // cleared, so a second FillForm call starts with no overflow left over from the first.
            var m = (IUe23SicherheitserklaerungModel)this.model;
            var fortsetzung = new List<IReportListItem>();
            Ueberschuss = new List<IReportListItem>();

            // Kopf
            SetAllFields(FieldID.KopfPersonalnummer, m.Personalien.PersonalNummer);
            // The three ID parts are written only for a valid value; otherwise those header fields
            // are not touched at all, while the birth date below is always written.
            if (m.Personalien.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                SetAllFields(FieldID.KopfPersonenkennzifferDatum, m.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdDateString);
                SetAllFields(FieldID.KopfPersonenkennzifferZeichen, m.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdRest1);
                SetAllFields(FieldID.KopfPersonenkennzifferRest, m.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdRest2);
            }
            SetAllFields(FieldID.KopfGeburtsdatum, DateToFormattedString(m.Personalien.GeburtsDatum, "dd.MM.yyyy"));

            // Null image data and an empty byte array both fall through to the placeholder text.
            // The stream is disposed right after SetImageField returns, so the image must be read
            // within that call.
            if (m.Personalien.LichtbildDaten != null && m.Personalien.LichtbildDaten.Image != null && m.Personalien.LichtbildDaten.Image.Length != 0)
            {
                using (var lichtbildStream = new MemoryStream(m.Personalien.LichtbildDaten.Image))
                {
                    SetImageField(FieldID.Lichtbild, 0, lichtbildStream);
                }
            }
            else
            {
                // Placeholder for a missing photo: the first resource text is followed by a line
                // break, and the second is added with a different last flag, then both are
                // right-aligned in the photo field.
                var lichtbildText = new FormattedText();
                lichtbildText.AddText(Resources.const_Hintergrundtext_Lichtbild + "\n", false, false);
                lichtbildText.AddText(Resources.const_Hintergrundtext_verpflichtend, false, true);
                SetFormatedText(FieldID.Lichtbild, 0, lichtbildText, XAlignmentEnum.Right);
            }

            // Antragstellende Person
            SetFieldByExpression(FieldID.PersonName, Ueberschuss, () => m.Personalien.NameKomplett);
            SetField(FieldID.PersonKeineFruehereNamen, m.Personalien.KeineFruehereNamen);
            SetField(FieldID.PersonFruehereNamen, m.Personalien.FruehereNamen, Ueberschuss);
            // A null Rufname becomes an empty string before the call, while the further given
            // names and DocumentId are passed as they are.
            SetField(FieldID.PersonVornamen, m.Personalien.Rufname ?? string.Empty, m.Personalien.WeitereVornamen, Ueberschuss, m.Personalien.DocumentId);
            SetField(FieldID.PersonKeineFruehereVornamen, m.Personalien.KeineFruehereVornamen);
            SetField(FieldID.PersonFruehereVornamen, m.Personalien.FruehereVornamen, Ueberschuss);
            // Each checkbox compares one enum constant with Geschlecht, so a value matching none
            // of the three leaves all three unticked.
            SetField(FieldID.PersonMaennlich, Sex.Male.Equals(m.Personalien.Geschlecht));
            SetField(FieldID.PersonWeiblich, Sex.Female.Equals(m.Personalien.Geschlecht));
            SetField(FieldID.PersonDivers, Sex.Diverse.Equals(m.Personalien.Geschlecht));
            if (m.Personalien.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                // A valid ID value is written as its text, wrapped in a one-element array;
                // otherwise the plain birth date is used.
                SetField(FieldID.PersonGeburtsdatum, new[] { m.Personalien.GeburtsdatumOderPersonenKennfiffer.Text });
            }
            else
            {
                SetField(FieldID.PersonGeburtsdatum, m.Personalien.GeburtsDatum);
            }
            // A missing photo year becomes an empty string, so the field always receives one
            // string.
            SetField(FieldID.PersonFoto, new[] { m.Personalien.JahrDesFotos?.ToString() ?? "" });
            SetField(FieldID.PersonPersonalnummer, new[] { m.Personalien.PersonalNummer });
            // Place of birth is built from the place plus district, federal state text and country
            // text as extra parts, with overflow going to Ueberschuss.
            SetFieldByExpression(FieldID.PersonGeburtsort, Ueberschuss, () => m.Personalien.Geburtsort, m.Personalien.Geburtskreis, GetMDText(m.Personalien.Geburtsbundesland), m.Personalien.GeburtsstaatText);
            SetField(FieldID.PersonStaatsangehoerigkeit, m.Personalien.Staatsangehoerigkeiten, Ueberschuss, true);
            SetField(FieldID.PersonKeineFruehereStaatsangehoerigkeit, m.Personalien.KeineFrueherenStaatsangehoerigkeiten);
            // With a null list, ?.Count yields null and null > 0 is false, so the box stays
            // unticked instead of throwing.
            SetField(FieldID.PersonFruehereStaatsangehoerigkeitJa, m.Personalien.FruehereStaatsangehoerigkeiten?.Count > 0);
            SetField(FieldID.PersonFruehereStaatsangehoerigkeit, m.Personalien.FruehereStaatsangehoerigkeiten, Ueberschuss);
            SetField(FieldID.FamilienstandLedig, m.Personalien.FamilienstandLedig);
            SetField(FieldID.FamilienstandVerheiratet, m.Personalien.FamilienstandVerheiratet);
            SetField(FieldID.FamilienstandGetrennt, m.Personalien.FamilienstandGetrennt);
            SetField(FieldID.FamilienstandGeschieden, m.Personalien.FamilienstandGeschieden);
            SetField(FieldID.FamilienstandVerwitwet, m.Personalien.FamilienstandVerwitwet);
            SetField(FieldID.FamilienstandLebenspartnerschaft, m.Personalien.FamilienstandLebenspartnerschaft);
            SetField(FieldID.FamilienstandGemeinschaft, m.Personalien.FamilienstandGemeinschaft);
            SetField(FieldID.FamilienstandLebenspartnerVerstorben, m.Personalien.FamilienstandLebenspartnerVerstorben);
            SetFieldByExpression(FieldID.PersonAusgeuebterBeruf, Ueberschuss, () => m.Personalien.Beruf, m.Personalien.Dienstgrad);
            SetFieldByExpression(FieldID.PersonArbeitgeber, Ueberschuss, () => m.Personalien.Arbeitgeber, FormMapper.ArbeitgeberToString(m.Personalien, Formatter.FormatKind.Short));

            // Wohnsitze
            SetField(FieldID.WohnsitzeKeine, m.WohnsitzeDeutschland.Keine);
            // Only residences accepted by WohnsitzLueckenPruefer are shown, sorted for the normal
            // report. The continuation flag uses the filtered count: seven entries with two
            // filtered out gives 5, which is not greater than 5, so no continuation.
            var wohnsitze = m.WohnsitzeDeutschland.Wohnsitze.Where(w => WohnsitzLueckenPruefer.WohnsitzInNormalenWohnsitzen(w)).ToList();
            wohnsitze.Sort(WohnsitzDeutschlandItem.CompareForNormalReport);
            SetList(wohnsitze, LAENGE_WOHNSITZE_DEU, fortsetzung, Ueberschuss);
            SetField(FieldID.WohnsitzeFortsetzung, wohnsitze.Count > LAENGE_WOHNSITZE_DEU);

            SetField(FieldID.WohnsitzeAuslandKeine, m.WohnsitzeAusland.Keine);
            // Same filtering, sorting and filtered-count check as for German residences, with
            // capacity 4.
            var wohnsitzeAusland = m.WohnsitzeAusland.Wohnsitze.Where(w => WohnsitzLueckenPruefer.WohnsitzInNormalenWohnsitzen(w)).ToList();
            wohnsitzeAusland.Sort(WohnsitzAuslandItem.CompareForNormalReport);
            SetList(wohnsitzeAusland, LAENGE_WOHNSITZE_AUSLAND, fortsetzung, Ueberschuss);
            SetField(FieldID.WohnsitzeAuslandFortsetzung, wohnsitzeAusland.Count > LAENGE_WOHNSITZE_AUSLAND);

            // Ausbildung
            SetField(FieldID.AusbildungSchulentlassung, m.Ausbildungen.Schulentlassung);
            // Education entries are neither filtered nor sorted; they appear in model order, and
            // the flag compares the raw count with 8.
            SetList(m.Ausbildungen.Ausbildungen, LAENGE_AUSBILDUNG, fortsetzung, Ueberschuss);
            SetField(FieldID.AusbildungFortsetzung, m.Ausbildungen.Ausbildungen.Count > LAENGE_AUSBILDUNG);

            // Kontakte, Beziehungen, Verfahren, sonstige Umstaende
            SetField(FieldID.KontakteNachrichtendiensteNein, !m.KontakteNachrichtendienste.Kontakte);
            // In every Nein/Ja pair, Nein is the negation of the same boolean, so exactly one box
            // of the pair is ticked.
            SetField(FieldID.KontakteNachrichtendiensteJa, m.KontakteNachrichtendienste.Kontakte);
            SetField(FieldID.KontakteNachrichtendiensteGespraech, m.KontakteNachrichtendienste.Gespraech);
            SetField(FieldID.BeziehungenVereinigungenNein, !m.BeziehungenKriminelleVereinigungen.Beziehungen);
            SetField(FieldID.BeziehungenVereinigungenJa, m.BeziehungenKriminelleVereinigungen.Beziehungen);
            SetField(FieldID.BeziehungenVereinigungenGespraech, m.BeziehungenKriminelleVereinigungen.Gespraech);
            SetField(FieldID.BeziehungenOrganisationenNein, !m.BeziehungenVerfassungsfeindlicheOrganisationen.Beziehungen);
            SetField(FieldID.BeziehungenOrganisationenJa, m.BeziehungenVerfassungsfeindlicheOrganisationen.Beziehungen);
            SetField(FieldID.BeziehungenOrganisationenGespraech, m.BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech);
            SetField(FieldID.StrafDisziplinarverfahrenNein, !m.AnhaengigeVerfahren.Verfahren);
            SetField(FieldID.StrafDisziplinarverfahrenJa, m.AnhaengigeVerfahren.Verfahren);
            SetField(FieldID.VerurteilungenAuslandNein, !m.AnhaengigeVerfahren.AuslandsVerurteilungen);
            SetField(FieldID.VerurteilungenAuslandJa, m.AnhaengigeVerfahren.AuslandsVerurteilungen);
            SetField(FieldID.SonstigeUmstaendeNein, !m.Sonstiges.SonstigeUmstaende);
            SetField(FieldID.SonstigeUmstaendeJa, m.Sonstiges.SonstigeUmstaende);
            SetField(FieldID.SonstigeUmstaendeGespraech, m.Sonstiges.Gespraech);

            // Reisen
            SetField(FieldID.ReisenNein, !m.BeziehungenInStaaten.ReisenInStaaten);
            SetField(FieldID.ReisenJa, m.BeziehungenInStaaten.ReisenInStaaten);
            // Travel is the only list passed an extra false argument; its continuation flag still
            // compares the raw count with 4.
            SetList(m.BeziehungenInStaaten.Reisen, LAENGE_REISEN, fortsetzung, Ueberschuss, false);
            SetField(FieldID.ReisenFortsetzungJa, m.BeziehungenInStaaten.Reisen.Count > LAENGE_REISEN);

            // Fruehere Sicherheitsueberpruefungen
            SetField(FieldID.SicherheitsueberpruefungNein, !m.Sonstiges.VorherigeUeberpruefung);
            SetField(FieldID.SicherheitsueberpruefungJa, m.Sonstiges.VorherigeUeberpruefung);
            SetList(m.Sonstiges.FruehereUeberpruefungen, LAENGE_UEBERPRUEFUNGEN, fortsetzung, Ueberschuss);
            SetField(FieldID.SicherheitsueberpruefungFortsetzung, m.Sonstiges.FruehereUeberpruefungen.Count > LAENGE_UEBERPRUEFUNGEN);

            // Ergaenzende Angaben (mit den Fortsetzungen der Listen)
            var ueberlaufCount = Ueberschuss.Count;
            // Ueberschuss entries that existed before this call are counted in ueberlaufCount.
            // Entries flagged InUeberschussNurWegenErgAngUeberlauf are added to that count as
            // well, searched over the whole list.
            SetList(m.ErgaenzendeAngaben.ErgaenzendeAngaben, LAENGE_ERGAENZENDEANGABEN, fortsetzung, Ueberschuss);
            ueberlaufCount += Ueberschuss.Where(x => x.ReportData.InUeberschussNurWegenErgAngUeberlauf).Count();
            // All counted surplus is subtracted. Example: 2 earlier surplus items with no flags, 5
            // details and 3 continued rows give 5 + 3 + 2 − 2 = 8, which is not greater than 8, so
            // the box stays unticked; one more continued row gives 9 and ticks it.
            SetField(FieldID.ErgaenzendeAngabenFortsetzung, m.ErgaenzendeAngaben.ErgaenzendeAngaben.Count + fortsetzung.Count + Ueberschuss.Count - ueberlaufCount > LAENGE_ERGAENZENDEANGABEN);

            // Persoenliches Gespraech
            SetField(FieldID.PersoenlichesGespraechNein, m.PersoenlichesGespraech.KeinGespraech);
            SetField(FieldID.PersoenlichesGespraechJaSiBe, m.PersoenlichesGespraech.SiBe);
            SetField(FieldID.PersoenlichesGespraechJaMAD, m.PersoenlichesGespraech.MAD);
        }
        #endregion

        #endregion
    }
}
