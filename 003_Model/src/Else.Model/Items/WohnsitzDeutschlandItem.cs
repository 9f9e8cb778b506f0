/*
 * Models one residence in Germany with a month-precision period, address parts, a master-data
 * federal state and a nullable main-residence flag. Adresse joins the parts for display,
 * InstanceName renders the period, and two confirmation objects accompany postcode and city
 * entries. The clipped dates come from WohnsitzLueckenPruefer.SplitWohnsitzZeitraum; the static
 * comparers order residences by these clipped dates when both sides are of this type, and by their
 * raw dates otherwise.
 */
using System.Text;
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Items
{
    [ViewItem]
    [DisplayName(ResourceKey = "classname_WohnsitzDeutschlandItem")]
    public class WohnsitzDeutschlandItem : ModelItemBase, IDatumsBereich, IInstanceName
    {
        public WohnsitzDeutschlandItem()
        {
            // The (string)null cast picks the string-taking Confirmation constructor; the setters
            // are private, so these two instances exist for the item's whole lifetime.
            PlzNotFromListConfirmed = new Confirmation((string)null);
            CityNotFromListConfirmed = new Confirmation((string)null);
        }

        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandItem_VonDatum")]
        public YearMonth? VonDatum { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandItem_BisDatum")]
        public YearMonth? BisDatum { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandItem_Strasse")]
        public string Strasse { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandItem_Hausnummer")]
        public string Hausnummer { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandItem_Postleitzahl")]
        public string Postleitzahl { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandItem_Ort")]
        public string Ort { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandItem_Bundesland")]
        public MDLocalizedText Bundesland { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandItem_Hauptwohnung")]
        public bool? Hauptwohnung { get; set; }

        public override bool CheckEmpty(EmptyCheckContext context)
        {
            // The item counts as empty only when the base check passes and all eight fields are
            // unset, including Bundesland and Hauptwohnung; the chain stops at the first filled
            // field.
            if (!base.CheckEmpty(context))
                return false;
            if (context.CheckEmpty(() => VonDatum, v => !v.HasValue))
                if (context.CheckEmpty(() => BisDatum, v => !v.HasValue))
                    if (context.CheckEmpty(() => Strasse, v => string.IsNullOrEmpty(v)))
                        if (context.CheckEmpty(() => Hausnummer, v => string.IsNullOrEmpty(v)))
                            if (context.CheckEmpty(() => Postleitzahl, v => string.IsNullOrEmpty(v)))
                                if (context.CheckEmpty(() => Ort, v => string.IsNullOrEmpty(v)))
                                    if (context.CheckEmpty(() => Bundesland, v => v == null))
                                        return context.CheckEmpty(() => Hauptwohnung, v => !v.HasValue);
            return false;
        }

        [DisplayName(ResourceKey = "propname_WohnsitzDeutschlandItem_Adresse")]
        [ViewModelProperty(DoNotCopy = true)]
        public string Adresse
        {
            get
            {
                // Joins the parts like the address of WohnsitzAuslandItem, e.g. "A", "1", "123",
                // "B" and a state text "C" give "A 1, 123 B, C".
                var stringBuilder = new StringBuilder();
                var str1 = Strasse;
                if (!string.IsNullOrEmpty(str1))
                    stringBuilder.Append(str1);
                var str2 = Hausnummer;
                if (!string.IsNullOrEmpty(str2))
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(" ");
                    stringBuilder.Append(str2);
                }
                // && binds tighter than ||, so a lone Hausnummer "1" still gets a comma and yields
                // "1,".
                if (!string.IsNullOrEmpty(str1) || !string.IsNullOrEmpty(str2) && stringBuilder.Length > 0)
                    stringBuilder.Append(",");
                var str3 = Postleitzahl;
                if (!string.IsNullOrEmpty(str3))
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(" ");
                    stringBuilder.Append(str3);
                }
                var ort = Ort;
                if (!string.IsNullOrEmpty(ort))
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(" ");
                    stringBuilder.Append(ort);
                }
                // The comma stays even when no Bundesland follows, e.g. only Ort "B" gives "B,".
                if (!string.IsNullOrEmpty(str3) || !string.IsNullOrEmpty(ort) && stringBuilder.Length > 0)
                    stringBuilder.Append(",");
                if (Bundesland != null)
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(" ");
                    // The state text is read through the MDText cast.
                    stringBuilder.Append(((MDText)Bundesland).Text);
                }
                return stringBuilder.ToString();
            }
            set { }
        }

        [ViewModelProperty(Ignore = true)]
        public Confirmation PlzNotFromListConfirmed { get; private set; }

        [ViewModelProperty(Ignore = true)]
        public Confirmation CityNotFromListConfirmed { get; private set; }

        [ViewModelProperty(Ignore = true)]
        public string InstanceName
        {
            get
            {
                // Missing dates print as "_", e.g. neither date set gives "_ - _".
                var str1 = VonDatum.HasValue ? VonDatum.Value.ToString() : "_";
                var str2 = BisDatum.HasValue ? BisDatum.Value.ToString() : "_";
                return string.Format("{0} - {1}", str1, str2);
            }
        }

        public YearMonth? GetClippedBisDatum(bool isMAD)
        {
            // The split yields two pairs; isMAD selects the first and otherwise the second, and a
            // null pair gives a null date; each call reruns the split.
            YearMonthPair tripleAischeVoll = null;
            YearMonthPair pmk = null;
            WohnsitzLueckenPruefer.SplitWohnsitzZeitraum(this, out tripleAischeVoll, out pmk);
            var yearMonthPair = isMAD ? tripleAischeVoll : pmk;
            return yearMonthPair == null ? new YearMonth?() : yearMonthPair.To;
        }

        public YearMonth? GetClippedVonDatum(bool isMAD)
        {
            YearMonthPair tripleAischeVoll = null;
            YearMonthPair pmk = null;
            WohnsitzLueckenPruefer.SplitWohnsitzZeitraum(this, out tripleAischeVoll, out pmk);
            var yearMonthPair = isMAD ? tripleAischeVoll : pmk;
            return yearMonthPair == null ? new YearMonth?() : yearMonthPair.From;
        }

        /// <summary>
        /// Both wrappers match Comparison&lt;IDatumsBereich&gt;, fixing isMAD to false or true.
        /// </summary>
        public static int CompareForNormalReport(IDatumsBereich i1, IDatumsBereich i2)
        {
            return CompareForReport(i1, i2, false);
        }

        public static int CompareForMADReport(IDatumsBereich i1, IDatumsBereich i2)
        {
            return CompareForReport(i1, i2, true);
        }

        public static int CompareForReport(IDatumsBereich i1, IDatumsBereich i2, bool isMAD)
        {
            // Nulls are ordered explicitly: two nulls are equal, and a null sorts before any
            // non-null item.
            if (i1 == null && i2 == null)
                return 0;
            var num = 0;
            if (i1 != null && i2 != null)
            {
                var wohnsitzDeutschlandItem1 = i1 as WohnsitzDeutschlandItem;
                var wohnsitzDeutschlandItem2 = i2 as WohnsitzDeutschlandItem;
                // Clipped dates are used only when both sides are WohnsitzDeutschlandItem; any
                // other pairing falls back to the raw VonDatum and BisDatum from IDatumsBereich,
                // which differs from WohnsitzAuslandItem.CompareForReport, where both residence
                // kinds use clipped dates.
                if (wohnsitzDeutschlandItem1 != null && wohnsitzDeutschlandItem2 != null)
                {
                    var clippedVonDatum1 = wohnsitzDeutschlandItem1.GetClippedVonDatum(isMAD);
                    var clippedBisDatum1 = wohnsitzDeutschlandItem1.GetClippedBisDatum(isMAD);
                    var clippedVonDatum2 = wohnsitzDeutschlandItem2.GetClippedVonDatum(isMAD);
                    var clippedBisDatum2 = wohnsitzDeutschlandItem2.GetClippedBisDatum(isMAD);
                    num = YearMonth.CompareRange(clippedVonDatum1, clippedBisDatum1, clippedVonDatum2, clippedBisDatum2);
                }
                else
                    num = YearMonth.CompareRange(i1.VonDatum, i1.BisDatum, i2.VonDatum, i2.BisDatum);
            }
            else if (i1 == null && i2 != null)
                num = -1;
            else if (i1 != null && i2 == null)
                num = 1;
            return num;
        }
    }
}
