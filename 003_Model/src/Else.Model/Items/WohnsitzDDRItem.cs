using Else.Base.Model;
using Else.Base.Utils;

namespace Else.Model.Items
{
	/// <summary>
	/// Wohnsitz DDR element.
	/// </summary>
	[ViewItem]
	[DisplayName(ResourceKey = "classname_WohnsitzDDRItem")]
	public class WohnsitzDDRItem : ModelItemBase
	{
		/// <summary>
		/// Gets or sets the Anschrift.
		/// </summary>
		/// <value>
		/// The Anschrift.
		/// </value>
		[DisplayName(ResourceKey = "propname_WohnsitzDDRItem_Anschrift")]
		public string Anschrift { get; set; }

		/// <summary>
		/// Checks whether data is empty.
		/// </summary>
		/// <param name="context">EmptyCheckContext.</param>
		/// <returns><c>true</c> if all data is empty.</returns>
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			// The item is empty when the base check passes and Anschrift is null or "". A
			// whitespace-only Anschrift counts as filled.
			return base.CheckEmpty(context)
				&& context.CheckEmpty(() => this.Anschrift, v => string.IsNullOrEmpty(v));
		}

	}
}
