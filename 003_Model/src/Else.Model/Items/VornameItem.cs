using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Types;

namespace Else.Model.Items
{
	/// <summary>
	/// Vorname element.
	/// </summary>
	[ViewItem]
	[DisplayName(ResourceKey = "classname_VornameItem")]
	public class VornameItem : ModelItemBase
	{
		/// <summary>
		/// Gets or sets the vorname.
		/// </summary>
		/// <value>
		/// The vorname.
		/// </value>
		[PropertyGroup(Key = PropertyGroupKey.PersonNames)]
		[DisplayName(ResourceKey = "propname_VornameItem_Vorname")]
		public string Vorname { get; set; }

		/// <summary>
		/// Checks whether data is empty.
		/// </summary>
		/// <param name="context">EmptyCheckContext.</param>
		/// <returns><c>true</c> if all data is empty.</returns>
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			// The item is empty when the base check passes and Vorname is null or "". A
			// whitespace-only Vorname counts as filled.
			return base.CheckEmpty(context)
				&& context.CheckEmpty(() => this.Vorname, v => string.IsNullOrEmpty(v));
		}

	}
}
