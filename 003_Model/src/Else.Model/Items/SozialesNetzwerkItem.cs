/*
 * Holds one external web presence as a name and a user identifier. It counts as empty when both
 * are null or empty, and InstanceName shows the name, or an empty string when the name is null.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using Else.Model.Types;
using Else.Base.Model;
using Else.Base.Utils;
using Logger = Else.Base.Logging.Logger;

namespace Else.Model.Items
{
	/// <summary>
	/// Liste der externen Internetpräsenzen
	/// </summary>
    [ViewItem]
    [DisplayName(ResourceKey = "classname_SozialesNetzwerkItem")]
	public class SozialesNetzwerkItem : ModelItemBase, IInstanceName
	{
		[PropertyGroup(Key = PropertyGroupKey.MADInternetPraesensSocials)]
		[DisplayName(ResourceKey = "propname_SozialesNetzwerkItem_Name")]
		public string Name { get; set; }

		[PropertyGroup(Key = PropertyGroupKey.MADInternetPraesensSocials)]
		[DisplayName(ResourceKey = "propname_SozialesNetzwerkItem_Nutzerkennung")]
		public string Nutzerkennung { get; set; }

		#region Overrides of ModelItem

		/// <summary>
		/// Nutzerkennung is checked only when Name counts as empty, because &amp;&amp; stops at the
		/// first filled value.
		/// </summary>
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			if (base.CheckEmpty(context))
			{
				return context.CheckEmpty(() => this.Name, v => string.IsNullOrEmpty(v))
					&& context.CheckEmpty(() => this.Nutzerkennung, v => string.IsNullOrEmpty(v));
			}
			return false;
		}

		#endregion

		[ViewModelProperty(Ignore = true)]
		public string InstanceName
		{
			get { return (this.Name ?? ""); }
		}
	}
}
