using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Types;
using Else.ResourceLib.Properties;

namespace Else.Model.Items
{
	/// <summary>
	/// Former name element.
	/// </summary>
	[ViewItem]
	[DisplayName(ResourceKey = "classname_FruehererNameItem")]
	public class FruehererNameItem : ModelItemBase
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		[PropertyGroup(Key = PropertyGroupKey.PersonNames)]
		[DisplayName(ResourceKey = "propname_FruehererNameItem_Name")]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this is a Doktor-Titel
		/// </summary>
		[PropertyGroup(Key = PropertyGroupKey.PersonNames)]
		[DisplayName(ResourceKey = "propname_FruehererNameItem_DoktorTitel")]
		public bool DoktorTitel { get; set; }

		/// <summary>
		/// Gets the name completely including Doktor-Titel.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		[ViewModelProperty(Ignore = true)]
		[DisplayName(ResourceKey = "propname_FruehererNameItem_NameKomplett")]
		public string NameKomplett => this.DoktorTitel ? CSUtils.Join(" ", new[] { Resources.propname_PersonalienbPmbPCommonModel_DoktorTitel, this.Name }) : this.Name;

		/// <summary>
		/// Gets or sets the name kind.
		/// </summary>
		/// <value>
		/// The name kind.
		/// </value>
		[PropertyGroup(Key = PropertyGroupKey.PersonNames)]
		[DisplayName(ResourceKey = "propname_FruehererNameItem_Namensart")]
		public NameKind Namensart { get; set; } = NameKind.Undefined;

		/// <summary>
		/// Checks whether data is empty.
		/// </summary>
		/// <param name="context">EmptyCheckContext.</param>
		/// <returns><c>true</c> if all data is empty.</returns>
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			// Namensart counts as empty at NameKind.Undefined, which is its initial value, so a
			// new item starts empty. DoktorTitel counts only when true. NameKomplett is derived
			// from these fields and is therefore not checked itself.
			return base.CheckEmpty(context)
				&& context.CheckEmpty(() => this.Name, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Namensart, v => v.Equals(Types.NameKind.Undefined))
				&& context.CheckEmpty(() => this.DoktorTitel, v => !v);
		}
	}
}
