/*
 * Models one residence abroad with a month-precision period, address parts and a state taken from
 * master data or typed as text. Adresse joins the parts into one display string, and InstanceName
 * renders the period. Its position in the parent tree decides whether it counts as a partner
 * residence, which birthday applies and which property group it reports. The clipped dates come
 * from WohnsitzLueckenPruefer.SplitWohnsitzZeitraum, and the static comparers use them so that
 * residences abroad and in Germany can be ordered together in reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Items
{
    [ViewItem]
    [DisplayName(ResourceKey = "classname_WohnsitzAuslandItem")]
    public class WohnsitzAuslandItem : ModelItemBase, IDatumsBereich, IInstanceName, IDynamicPropertyGroup
    {
        /// <summary>
        /// Free-text fallback behind StaatText, used only while Staat is null.
        /// </summary>
        private string _StateText;

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_VonDatum")]
        public YearMonth? VonDatum { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_BisDatum")]
        public YearMonth? BisDatum { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_Strasse")]
        public string Strasse { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_Hausnummer")]
        public string Hausnummer { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_Postleitzahl")]
        public string Postleitzahl { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_Ort")]
        public string Ort { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_Staat")]
        public MDState Staat { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_Staat")]
        public string StaatText
        {
            // With a master-data state set, its MDText text wins and any typed text is ignored.
            get { return Staat != null ? ((MDText)Staat).Text : _StateText; }
            set { _StateText = value; }
        }

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_AnlassDesAufenthalts")]
        public string AnlassDesAufenthalts { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingBP)]
        [PropertyGroup(Key = PropertyGroupKey.StateRelationsLivingMbP)]
        [DisplayName(ResourceKey = "propname_WohnsitzAuslandItem_Adresse")]
        [ViewModelProperty(DoNotCopy = true)]
        public string Adresse
        {
            get
            {
                // Parts are joined with single spaces and a comma after each group, e.g. Strasse
                // "A", Hausnummer "1", Postleitzahl "123", Ort "B", StaatText "C" gives "A 1, 123
                // B, C".
                var stringBuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(Strasse))
                    stringBuilder.Append(Strasse);
                if (!string.IsNullOrEmpty(Hausnummer))
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(" ");
                    stringBuilder.Append(Hausnummer);
                }
                // Because && binds tighter than ||, the comma is added when Strasse is set, or
                // when Hausnummer is set and the builder is non-empty; a lone Hausnummer "1" gives
                // "1,".
                if (!string.IsNullOrEmpty(Strasse) || !string.IsNullOrEmpty(Hausnummer) && stringBuilder.Length > 0)
                    stringBuilder.Append(",");
                if (!string.IsNullOrEmpty(Postleitzahl))
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(" ");
                    stringBuilder.Append(Postleitzahl);
                }
                if (!string.IsNullOrEmpty(Ort))
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(" ");
                    stringBuilder.Append(Ort);
                }
                // A comma is also left when nothing follows, e.g. only Ort "B" yields "B,".
                if (!string.IsNullOrEmpty(Postleitzahl) || !string.IsNullOrEmpty(Ort) && stringBuilder.Length > 0)
                    stringBuilder.Append(",");
                if (!string.IsNullOrEmpty(StaatText))
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(" ");
                    stringBuilder.Append(StaatText);
                }
                return stringBuilder.ToString();
            }
            set { }
        }

        public override bool CheckEmpty(EmptyCheckContext context)
        {
            // The item counts as empty only when the base check passes and all eight fields are
            // unset; the first filled field stops the chain.
            if (!base.CheckEmpty(context))
                return false;
            if (context.CheckEmpty(() => VonDatum, v => !v.HasValue))
                if (context.CheckEmpty(() => BisDatum, v => !v.HasValue))
                    if (context.CheckEmpty(() => Strasse, v => string.IsNullOrEmpty(v)))
                        if (context.CheckEmpty(() => Hausnummer, v => string.IsNullOrEmpty(v)))
                            if (context.CheckEmpty(() => Postleitzahl, v => string.IsNullOrEmpty(v)))
                                if (context.CheckEmpty(() => Ort, v => string.IsNullOrEmpty(v)))
                                    if (context.CheckEmpty(() => StaatText, v => string.IsNullOrEmpty(v)))
                                        return context.CheckEmpty(() => AnlassDesAufenthalts, v => string.IsNullOrEmpty(v));
            return false;
        }

        /// <summary>
        /// Both wrappers match the shape of Comparison&lt;IDatumsBereich&gt;, fixing isMAD to false
        /// or true respectively.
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
            // Only the both-null case returns early; a single null argument falls through and is
            // compared as a range with no dates.
            if (i1 == null && i2 == null)
                return 0;
            var wohnsitzAuslandItem1 = i1 as WohnsitzAuslandItem;
            var wohnsitzAuslandItem2 = i2 as WohnsitzAuslandItem;
            var wohnsitzDeutschlandItem1 = i1 as WohnsitzDeutschlandItem;
            var wohnsitzDeutschlandItem2 = i2 as WohnsitzDeutschlandItem;
            // Each side is resolved to clipped dates if it is a WohnsitzAuslandItem or a
            // WohnsitzDeutschlandItem; any other IDatumsBereich gets a null range, so mixed lists
            // of both residence kinds sort by the same rule.
            var vonDatum1 = wohnsitzAuslandItem1 != null ? wohnsitzAuslandItem1.GetClippedVonDatum(isMAD) : wohnsitzDeutschlandItem1 != null ? wohnsitzDeutschlandItem1.GetClippedVonDatum(isMAD) : new YearMonth?();
            var bisDatum1 = wohnsitzAuslandItem1 != null ? wohnsitzAuslandItem1.GetClippedBisDatum(isMAD) : wohnsitzDeutschlandItem1 != null ? wohnsitzDeutschlandItem1.GetClippedBisDatum(isMAD) : new YearMonth?();
            var vonDatum2 = wohnsitzAuslandItem2 != null ? wohnsitzAuslandItem2.GetClippedVonDatum(isMAD) : wohnsitzDeutschlandItem2 != null ? wohnsitzDeutschlandItem2.GetClippedVonDatum(isMAD) : new YearMonth?();
            var bisDatum2 = wohnsitzAuslandItem2 != null ? wohnsitzAuslandItem2.GetClippedBisDatum(isMAD) : wohnsitzDeutschlandItem2 != null ? wohnsitzDeutschlandItem2.GetClippedBisDatum(isMAD) : new YearMonth?();
            // Each clipped date call reruns the period split, so one comparison runs it four
            // times.
            return YearMonth.CompareRange(vonDatum1, bisDatum1, vonDatum2, bisDatum2);
        }

        [ViewModelProperty(Ignore = true)]
        public bool? IsSMBSWohnsitz
        {
            get
            {
                // Checks every ancestor, not just the direct parent; the result is never null
                // despite the nullable type.
                return ModelUtils.IsDescendantOf<IBeziehungenInStaatenModel>(this) ? new bool?(true) : new bool?(false);
            }
        }

        [ViewModelProperty(Ignore = true)]
        public bool IstLebenspartnerWohnsitz
        {
            get
            {
                bool flag = false;
                if (ParentModel != null)
                {
                    // Under an IBeziehungenInStaatenModel ancestor, the item is a partner
                    // residence only when that ancestor's WohnsitzeMbP list contains this exact
                    // instance; a null list gives false.
                    if (ModelUtils.IsDescendantOf<IBeziehungenInStaatenModel>(this))
                    {
                        var ascendantOf = ModelUtils.GetAscendantOf<IBeziehungenInStaatenModel>(this);
                        if (ascendantOf.WohnsitzeMbP.Wohnsitze != null && ascendantOf.WohnsitzeMbP.Wohnsitze.Contains(this))
                            flag = true;
                    }
                    else if (ParentModel is IWohnsitzAuslandModel)
                        flag = ((IWohnsitzAuslandModel)ParentModel).IstLebenspartnerWohnsitz;
                }
                return flag;
            }
        }

        [ViewModelProperty(Ignore = true)]
        public Date? Birthday
        {
            get
            {
                Date? nullable1;
                if (ParentModel != null)
                {
                    // A partner residence uses the partner's birthday lookup, all others use the
                    // person's; without a parent the birthday is null.
                    var nullable2 = IstLebenspartnerWohnsitz;
                    if (new bool?(nullable2 == true).GetValueOrDefault())
                        nullable1 = DocumentModel.GetLebenspartnerGeburtstag(ParentModel);
                    else
                        nullable1 = DocumentModel.GetGeburtstag(ParentModel);
                }
                else
                    nullable1 = new Date?();
                return nullable1;
            }
        }

        [ViewModelProperty(Ignore = true)]
        public string InstanceName
        {
            get
            {
                // Missing dates print as "_", e.g. only VonDatum set gives "<von> - _".
                var str1 = VonDatum.HasValue ? VonDatum.Value.ToString() : "_";
                var str2 = BisDatum.HasValue ? BisDatum.Value.ToString() : "_";
                return string.Format("{0} - {1}", str1, str2);
            }
        }

        public YearMonth? GetClippedBisDatum(bool isMAD)
        {
            // The split yields two pairs; isMAD selects the first and otherwise the second, and a
            // null pair gives a null date.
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

        public object GetPropertyGroupKey(string propertyName)
        {
            // Only a direct IBeziehungenInStaatenModel parent is checked, unlike the ancestor
            // search above; the BP list is tested first, so an item in both lists reports the BP
            // group.
            if (ParentModel is IBeziehungenInStaatenModel)
            {
                var parentModel = (IBeziehungenInStaatenModel)ParentModel;
                if (parentModel.WohnsitzeBP.Wohnsitze.Contains(this))
                    return PropertyGroupKey.StateRelationsLivingBP;
                if (parentModel.WohnsitzeMbP.Wohnsitze.Contains(this))
                    return PropertyGroupKey.StateRelationsLivingMbP;
            }
            // Null is returned when the item is in neither list or the parent is of another type.
            return null;
        }
    }
}
