/*
 * Fills a person form from an IC15Daten model and collects the values that do not fit into an
 * overflow list. FillForm writes each field through the inherited SetField and SetList helpers,
 * which report whether a value overflowed. Overflowing values go into the shared Ueberschuss list,
 * each tagged with a section number. ConvertUeberschuss then turns the typed list items in that
 * list into the same overflow item kind. IsPersonBp must be set before SetBarcode is called,
 * because it picks the barcode suffix.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Report;
using Else.Report.Utils;
using Else.ResourceLib.Properties;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Else.Report.Mapper
{
    internal class BstuMapper : FormMapper
    {
        private const string BARCODE_SUFFIX_BP = "3";
        private const string BARCODE_SUFFIX_MBP = "4";
        /// <summary>
        /// Number of residence entries the form holds; the continuation flag is set only when the
        /// list is longer than this.
        /// </summary>
        private const int LAENGE_WOHNSITZE = 12;

        public BstuMapper(IModel model)
        {
            this.model = model;
            RegisterFormatter();
        }

        public bool IsPersonBp { get; set; }

        public override string GetTemplate(Mode mode, bool isMAD = false)
        {
            return GetTemplate("C15_{0}.pdf", mode);
        }

        public override void SetBarcode(string value)
        {
            SetBarcode(value, IsPersonBp ? BARCODE_SUFFIX_BP : BARCODE_SUFFIX_MBP);
        }

        public override void FillForm()
        {
            // The cast throws if model is set but is not an IC15Daten; a null model leaves the
            // form unfilled with an empty overflow list.
            IC15Daten v = (IC15Daten)model;
            // A new list on every call, so overflow entries from an earlier fill are dropped.
            Ueberschuss = new List<IReportListItem>();

            // Kennziffer, Mitbetroffene Person
            if (v != null)
            {
                string name = v.Name ?? "";
                string rufname = v.Rufname ?? "";
                string weitereVornamen = GetWeitereVornamen(v.WeitereVornamen);

                // Name, Vorname
                bool nameUeberschuss = SetField(FieldID.C15BpName, name, rufname, weitereVornamen);
                if (!string.IsNullOrEmpty(rufname))
                {
                    // Character offsets of the Rufname in the field text, taking it to follow the
                    // name and a two-character separator. For example, name "Lang" (4) and Rufname
                    // "Eva" (3) give start 6 and end 8; with an empty name the Rufname starts at
                    // 0.
                    int rufNameStart = name.Length + (string.IsNullOrEmpty(name) ? 0 : 2);
                    int rufNameEnd = rufNameStart + rufname.Length - 1;

                    this.UnderlineFieldText(GetField(FieldID.C15BpName.ToString()), rufNameStart, rufNameEnd);
                }

                if (nameUeberschuss)
                {
                    // The first argument is the section number; ConvertUeberschuss reuses the same
                    // numbers for the list items it converts.
                    Ueberschuss.Add(new UeberlaufItem("1", Resources.const_NameVornamen, CSUtils.Join(", ", name, GetRufname(rufname), weitereVornamen)));
                }

                // Geburtsdatum, Geburtsort
                if (SetField(FieldID.C15BpGeburtsdatum, DateToFormattedString(v.GeburtsDatum), v.GeburtsOrt))
                {
                    Ueberschuss.Add(new UeberlaufItem("2", string.Format("{0} / {1}", Resources.propname_PersonalienCommonModel_GeburtsDatum, Resources.propname_PersonalienCommonModel_Geburtsort), String.Format("{0}, {1}", DateToFormattedString(v.GeburtsDatum), v.GeburtsOrt)));
                }

                // Frühere Namen (kommasepariert)
                SetField(FieldID.C15BpFruehereNamen, v.FruehereNamen, v.FruehereVornamen, Ueberschuss, "3");

                // Derzeitige Anschrift (Ja/Nein)
                if (SetField(FieldID.C15BpDerzeitigeAnschrift, v.DerzeitigeAnschrift))
                {
                    Ueberschuss.Add(new UeberlaufItem("4", Resources.propname_WohnsitzeDDRModel_DezeitigeAnschrift, v.DerzeitigeAnschrift));
                }

                // Wohnsitze in der DDR
                SetList(v.WohnsitzeDDR, LAENGE_WOHNSITZE, Ueberschuss, Ueberschuss);
                // True only when there are more residences than LAENGE_WOHNSITZE, e.g. 13 entries
                // against the limit of 12.
                SetField(FieldID.C15BpWohnanschriftenFortsetzungen, v.WohnsitzeDDR.Count > LAENGE_WOHNSITZE);

                // Must run after every SetField and SetList call, since those may add typed items
                // to Ueberschuss.
                ConvertUeberschuss();
            }
        }

        private void ConvertUeberschuss()
        {
            // Items are replaced in place, so a converted item no longer matches the later type
            // checks in the same pass. First names map to section 1, earlier names to 3 and DDR
            // residences to 5, each with an empty label and the labelled formatted text; other
            // items stay unchanged.
            for (int i = 0; i < Ueberschuss.Count; i++)
            {
                var text = "";
                if (Ueberschuss[i] is VornameItem)
                {
                    text = Formatter.Instance.Format(Ueberschuss[i], Formatter.FormatKind.FullWithLabel);
                    Ueberschuss[i] = new UeberlaufItem("1", "", text);
                }
                if (Ueberschuss[i] is FruehererNameItem)
                {
                    text = Formatter.Instance.Format(Ueberschuss[i], Formatter.FormatKind.FullWithLabel);
                    Ueberschuss[i] = new UeberlaufItem("3", "", text);
                }
                if (Ueberschuss[i] is WohnsitzDDRItem)
                {
                    text = Formatter.Instance.Format(Ueberschuss[i], Formatter.FormatKind.FullWithLabel);
                    Ueberschuss[i] = new UeberlaufItem("5", "", text);
                }
            }
        }
    }
}
