/*
 * Holds the data entered for one child: the Unbekannt flag, Beziehung, Wohnsitz, Geschlecht, the
 * WohntBeiBP flag and a list of nationality items, on top of the inherited personal fields such as
 * Name and Rufname. CheckEmpty runs the base test and then each field's own emptiness test in
 * turn. AlleStaatsangehoerigkeiten and GetStaatsangehoerigkeitBemerkungErgaenzendeAngabenPrefix
 * turn the nationality items into display text, and InstanceName labels the child by relation and
 * name. ReportData, Category and the static CompareForMADReport let instances act as report list
 * items ordered by their document id.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Else.Model.Models
{
    [ViewModel]
    [DisplayName(ResourceKey = "classname_KindModel")]
    public class KindModel : PersonalienCommonModel, IKindModel, INationalityBemerkungEAPrefix
    {
        /// <summary>
        /// Unbekannt and WohntBeiBP start as false rather than null; CheckEmpty treats false like
        /// null, so a freshly created child still counts as empty. NoSexSelectedConfirmed and
        /// ReportData are created once here, and because their setters are private each instance
        /// keeps the same objects for its whole life.
        /// </summary>
        public KindModel()
        {
            this.Unbekannt = false;
            this.WohntBeiBP = false;
            this.ReportData = new ReportListItemData();
            this.NoSexSelectedConfirmed = new Confirmation();
        }

        [DisplayName(ResourceKey = "propname_KindModel_Unbekannt")]
        public bool? Unbekannt { get; set; }

        [DisplayName(ResourceKey = "propname_KindModel_Beziehung")]
        public ChildRelation Beziehung { get; set; }

        [DisplayName(ResourceKey = "propname_KindModel_WohntBeiBP")]
        public bool? WohntBeiBP { get; set; }

        [DisplayName(ResourceKey = "propname_KindModel_Wohnsitz")]
        public string Wohnsitz { get; set; }
        public bool? WohnsitzBerechnet { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_WeiterePersonModel_Geschlecht")]
        public Sex Geschlecht { get; set; }
        
        [ViewModelProperty(Ignore = true)]
        public Confirmation NoSexSelectedConfirmed { get; private set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_WeiterePersonModel_Staatsangeh")]
        public List<NationalityItem> Staatsangehoerigkeiten { get; set; }

        /// <summary>
        /// Returns true only when the base check passes and every field below passes its own test,
        /// tried in order and stopping at the first non-empty field, so later fields are then not
        /// passed to the context. Unbekannt and WohntBeiBP count as empty when null or false,
        /// Beziehung and Geschlecht when Undefined, and Wohnsitz when null or "".
        /// </summary>
        public override bool CheckEmpty(EmptyCheckContext context)
        {
            if (base.CheckEmpty(context))
            {
                if (context.CheckEmpty(() => Unbekannt, v => !v.GetValueOrDefault(false)))
                {
                    if (context.CheckEmpty(() => Beziehung, v => v.Equals(ChildRelation.Undefined)))
                    {
                        if (context.CheckEmpty(() => Wohnsitz, v => String.IsNullOrEmpty(v)))
                        {
                            if (context.CheckEmpty(() => Geschlecht, v => v.Equals(Sex.Undefined)))
                            {
                                if (context.CheckEmpty(() => WohntBeiBP, v => !v.GetValueOrDefault(false)))
                                {
                                    var nationalityItemContext = context;
                                    // The nationality list is empty when it is null, has no items,
                                    // or every item reports itself empty to the same context; a
                                    // single non-empty item makes the whole child non-empty.
                                    return context.CheckEmpty(() => Staatsangehoerigkeiten, v => v == null || v.Count == 0 || v.All(i => i.CheckEmpty(nationalityItemContext)));
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Joins each nationality that has text as "text (status)" with ", " between entries; items
        /// with null or empty text are skipped, and a null list gives "". For example, items with
        /// texts A and B give "A (s1), B (s2)", where s1 and s2 are the localized status texts.
        /// </summary>
        [DisplayName(ResourceKey = "propname_WeiterePersonModel_AlleStaatsangehoerigkeiten")]
        [ViewModelProperty(DoNotCopy = true)]
        public string AlleStaatsangehoerigkeiten
        {
            get
            {
                List<string> list = new List<string>();
                foreach (NationalityItem nationality in this.Staatsangehoerigkeiten ?? new List<NationalityItem>())
                {
                    if (!string.IsNullOrEmpty(nationality.NationalityText))
                    {
                        list.Add(string.Format("{0} ({1})", nationality.NationalityText, ResourceManager.GetEnumValueText(nationality.Status)));
                    }
                }
                return string.Join(", ", list.ToArray());
            }
        }

        /// <summary>
        /// Label in the form "relation text, Name"; a null Name becomes "", which leaves a trailing
        /// ", " after the relation text.
        /// </summary>
        [ViewModelProperty(Ignore = true)]
        public string InstanceName
        {
            get
            {
                ResourceManager.GetEnumValueText(this.Beziehung);
                return string.Format("{0}, {1}", ResourceManager.GetEnumValueText(this.Beziehung), this.Name ?? "");
            }
        }

        public IModel GetParentModel()
        {
            return this.ParentModel;
        }

        [ViewModelProperty(Ignore = true)]
        public ReportListItemData ReportData
        {
            get;
            private set;
        }

        [ViewModelProperty(Ignore = true)]
        public ReportListItemCategory Category
        {
            get;
            set;
        }

        /// <summary>
        /// Orders report items by ReportData.DocumentId. A null first item sorts before the other
        /// and a null second item after it, and equal items give 0. An id that parses as int sorts
        /// after one that does not, so "A" against "7" gives -1. Two numeric ids compare as
        /// numbers, so "9" comes before "10". Two non-numeric ids fall back to string.Compare,
        /// which uses the current culture.
        /// </summary>
        public static int CompareForMADReport(IReportListItem i1, IReportListItem i2)
        {
            if (i1 == null)
            {
                return -1;
            }
            if (i2 == null)
            {
                return 1;
            }
            if (i1.Equals(i2))
            {
                return 0;
            }
            int num;
            int num2;
            if (int.TryParse(i1.ReportData.DocumentId, out num) && !int.TryParse(i2.ReportData.DocumentId, out num2))
            {
                return 1;
            }
            if (!int.TryParse(i1.ReportData.DocumentId, out num) && int.TryParse(i2.ReportData.DocumentId, out num2))
            {
                return -1;
            }
            if (int.TryParse(i1.ReportData.DocumentId, out num) && int.TryParse(i2.ReportData.DocumentId, out num2))
            {
                return num.CompareTo(num2);
            }
            return string.Compare(i1.ReportData.DocumentId, i2.ReportData.DocumentId);
        }

        /// <summary>
        /// Builds the prefix "[Name, Rufname; nationality/status] ", ending in a space, that goes
        /// in front of a nationality remark. Each null part becomes "", so a child without names
        /// and an item with text T and status S gives "[, ; T/S] ".
        /// </summary>
        public string GetStaatsangehoerigkeitBemerkungErgaenzendeAngabenPrefix(NationalityItem item)
        {
            string str = this.Rufname ?? "";
            string nationalityText = item.NationalityText ?? "";
            string str3 = ResourceManager.GetEnumValueText(item.Status) ?? "";
            return string.Format("[{0}, {1}; {2}/{3}] ", this.Name ?? "", str, nationalityText, str3);
        }
    }
}
