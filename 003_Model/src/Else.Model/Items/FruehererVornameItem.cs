/*
 * Holds a single former first name, grouped with the person name properties. CheckEmpty counts it
 * as empty when the base check passes and Vorname is null or empty.
 */
using System.Linq.Expressions;
using Else.Model.Types;
using Else.Base.Model;
using Else.Base.Utils;
using Logger = Else.Base.Logging.Logger;

namespace Else.Model.Items
{
    /// <summary>
    /// früherer Vorname
    /// </summary>
    [ViewItem]
    [DisplayName(ResourceKey = "classname_FruehererVornameItem")]
    public class FruehererVornameItem : ModelItemBase
    {
        [PropertyGroup(Key = PropertyGroupKey.PersonNames)]
        [DisplayName(ResourceKey = "propname_FruehererVornameItem_Vorname")]
        public string Vorname
        {
            get;
            set;
        }

        #region Overrides of ModelItem

        /// <summary>
        /// Returns false without looking at Vorname when the base check already reports content.
        /// </summary>
        public override bool CheckEmpty(EmptyCheckContext context)
        {
            if (base.CheckEmpty(context))
            {
                return context.CheckEmpty(() => this.Vorname, v => string.IsNullOrEmpty(v));
            }
            return false;
        }

        #endregion
    }
}
