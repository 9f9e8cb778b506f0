/*
 * Holds one nationality entry in a model tree: a master-data state or free text, a status, a
 * remark and two flags. NationalityText prefers the master-data citizenship over typed text, and
 * CheckEmpty treats the item as empty only when text, status and remark are all unset. Parent
 * models affect the item twice: a deceased IPersonalienElternModel parent disables the status, and
 * any ancestor implementing INationalityBemerkungEAPrefix can replace the remark prefix this item
 * builds.
 */
using System;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;

namespace Else.Model.Items
{
    [ViewItem]
    [DisplayName(ResourceKey = "classname_NationalityItem")]
    public class NationalityItem : ModelItemBase, IDynamicDisplayClassNameProvider, INationalityBemerkungEAPrefix
    {
        /// <summary>
        /// Free-text fallback behind NationalityText, used only while Nationality is null.
        /// </summary>
        private string _NationalityText = "";

        public NationalityItem()
        {
        }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_NationalityItem_Nationality")]
        public MDState Nationality { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_NationalityItem_Nationality")]
        public string NationalityText
        {
            // The setter still stores into the backing field, but that value stays hidden until
            // Nationality is cleared again.
            get { return Nationality != null ? Nationality.CitizenShip : _NationalityText; }
            set { _NationalityText = value; }
        }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_NationalityItem_Status")]
        public NationalityStatus Status { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_NationalityItem_Bemerkung")]
        public string Bemerkung { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_NationalityItem_BemerkungNachbearbeitungErforderlich")]
        public bool BemerkungNachbearbeitungErforderlich { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_NationalityItem_IsFormerNationality")]
        public bool IsFormerNationality { get; set; }

        [ViewModelProperty(DoNotCopy = true)]
        public bool StatusIsEnabled
        {
            get
            {
                var value = true;
                // Status stays enabled unless the direct parent is an IPersonalienElternModel
                // whose Verstorben is true; a null Verstorben counts as false.
                if (ParentModel is IPersonalienElternModel)
                    return !((IPersonalienElternModel)ParentModel).Verstorben.GetValueOrDefault();
                return value;
            }
            set { }
        }

        public override bool CheckEmpty(EmptyCheckContext context)
        {
            if (!base.CheckEmpty(context))
                return false;
            // The chain stops at the first non-empty field, so later fields are never handed to
            // the context once one holds a value.
            if (context.CheckEmpty(() => NationalityText, v => string.IsNullOrEmpty(v)))
                if (context.CheckEmpty(() => Status, v => v.Equals(NationalityStatus.Undefined)))
                    return context.CheckEmpty(() => Bemerkung, v => string.IsNullOrEmpty(v));
            return false;
        }

        public string GetDisplayClassNameResourceKey()
        {
            // A current nationality yields null, and a former one yields a fixed resource key.
            if (!IsFormerNationality)
                return null;
            return "const_FruehereStaatsangehoerigkeit";
        }

        public string GetStaatsangehoerigkeitBemerkungErgaenzendeAngabenPrefix(NationalityItem item)
        {
            var prefix = "";
            var str1 = NationalityText ?? "";
            var str2 = ResourceManager.GetEnumValueText(Status, "");
            // For text "X" and a status whose enum text is "Y", the default prefix is "[X/Y] ".
            prefix = string.Format("[{0}/{1}] ", str1, str2);
            // Walks every ancestor up to the root, and each non-empty prefix overwrites the
            // previous one, so the topmost ancestor that returns a prefix wins.
            for (IModel parentModel = ParentModel; parentModel != null; parentModel = parentModel.ParentModel)
            {
                if (parentModel is INationalityBemerkungEAPrefix)
                {
                    var nEaPrefix = ((INationalityBemerkungEAPrefix)parentModel).GetStaatsangehoerigkeitBemerkungErgaenzendeAngabenPrefix(this);
                    if (!string.IsNullOrEmpty(nEaPrefix))
                        prefix = nEaPrefix;
                }
            }
            return prefix;
        }
    }
}
