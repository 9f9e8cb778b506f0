/*
 * Holds one supplementary entry with a number, suffix, remark and flags, and derives from it a
 * sort key that orders entries for a report. SortNummer builds the key from Nummer through
 * GetDocNrSortString and appends SubNummer and a generated-or-manual category, and
 * CompareForReport compares those keys. CheckEmpty counts the entry as empty only when the base
 * check passes and both Nummer and Bemerkung are null or empty. The display class name key comes
 * from the parent model, so it depends on ParentModel being set.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml.Serialization;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Logger = Else.Base.Logging.Logger;

namespace Else.Model.Items
{
    [ViewItem]
    [DisplayName(ResourceKey = "classname_ErgaenzendeAngabenItem")]
    public class ErgaenzendeAngabenItem : ModelItemBase, IDynamicDisplayClassNameProvider
    {
        public ErgaenzendeAngabenItem()
            : base()
        {

        }

        [DisplayName(ResourceKey = "propname_ErgaenzendeAngabenItem_Nummer")]
        public string Nummer
        {
            get;
            set;
        }

        public string Suffix
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_ErgaenzendeAngabenItem_Bemerkung")]
        public string Bemerkung
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_ErgaenzendeAngabenItem_NachbearbeitungErforderlich")]
        public bool NachbearbeitungErforderlich
        {
            get;
            set;
        }

        public bool Generiert { get; set; }
        public int SubNummer { get; set; }

        [ViewModelProperty(Ignore = true)]
        public string SortNummer
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrEmpty(this.Nummer))
                {
                    sb.Append(GetDocNrSortString(Nummer));
                    ReportListItemCategory cat = this.Generiert ? ReportListItemCategory.Generated : ReportListItemCategory.Manually;
                    sb.AppendFormat(".{0}.{1}", this.SubNummer.ToString().PadLeft(3, '0'), (int)cat);
                }
                return sb.ToString();
            }
        }

        public static string GetDocNrSortString(string docNr)
        {
            StringBuilder char1 = new StringBuilder();
            StringBuilder nums = new StringBuilder();
            StringBuilder letters2 = new StringBuilder();
            int i = 0;
            while (i < docNr.Length)
            {
                if (char.IsLetter(docNr[i]))
                {
                    char1.Append(docNr[i]);
                    i++;
                    continue;
                }
                break;
            }

            while (i < docNr.Length)
            {
                if (!char.IsLetter(docNr[i]))
                {
                    nums.Append(docNr[i]);
                    i++;
                    continue;
                }
                break;
            }

            while (i < docNr.Length)
            {
                letters2.Append(docNr[i]);
                i++;
            }

            string[] sNums = nums.ToString().Split('.');
            StringBuilder str = new StringBuilder();
            str.Append(char1.ToString());
            foreach (string num in sNums)
            {
                // A dot goes before every part except the first; parts longer than three
                // characters are kept whole.
                if (str.Length > char1.Length)
                    str.Append('.');
                str.Append(num.PadLeft(3, '0'));
            }
            // Fills the key up to four parts so that keys with fewer parts line up. A number with
            // no digits at all yields four "000" parts.
            for (int j = sNums.Length; j < 4; j++)
                str.Append(".000");

            // Without trailing letters "z" is appended, so "A1z" and "A1" get the same key and
            // "A1b" sorts before "A1".
            str.Append(letters2.Length > 0 ? letters2.ToString() : "z");

            return str.ToString();
        }

        /// <summary>
        /// A null item compares like an empty key, as does an item without Nummer; the comparison
        /// is culture-sensitive.
        /// </summary>
        public static int CompareForReport(ErgaenzendeAngabenItem i1, ErgaenzendeAngabenItem i2)
        {
            return string.Compare(i1 != null ? i1.SortNummer : "", i2 != null ? i2.SortNummer : "");
        }

        #region Overrides of ModelItem

        public override bool CheckEmpty(EmptyCheckContext context)
        {
            if (base.CheckEmpty(context))
            {
                return context.CheckEmpty(() => this.Nummer, v => string.IsNullOrEmpty(v))
                    && context.CheckEmpty(() => this.Bemerkung, v => string.IsNullOrEmpty(v));
            }
            return false;
        }

        [ViewModelProperty(Ignore = true)]
        public bool IsMADErgaenzendeAngabe
        {
            get
            {
                var result = false;
                var model = this.ParentModel;
                if (model is IErgaenzendeAngabenModel)
                    result = ((IErgaenzendeAngabenModel)model).IsMADErgaenzendeAngabe;
                return result;
            }
        }

        public string GetDisplayClassNameResourceKey()
        {
            return IsMADErgaenzendeAngabe ? "const_ZusaetzlicheAngabe" : null;
        }

        #endregion
    }
}
