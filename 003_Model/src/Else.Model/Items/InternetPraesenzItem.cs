using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Types;

namespace Else.Model.Items
{
	/// <summary>
	/// Internet presence element. Its InstanceName comes from Bezeichnung alone, so an item with
	/// only Adresse filled has an empty instance name.
	/// </summary>
	[ViewItem]
	[DisplayName(ResourceKey = "classname_InternetPraesenzItem")]
	public class InternetPraesenzItem : ModelItemBase, IInstanceName
	{
		/// <summary>
		/// Gets or sets the bezeichnung.
		/// </summary>
		/// <value>
		/// The bezeichnung.
		/// </value>
		[PropertyGroup(Key = PropertyGroupKey.MADInternetPraesensSites)]
		[DisplayName(ResourceKey = "propname_InternetPraesenzItem_Bezeichnung")]
		public string Bezeichnung { get; set; }

		/// <summary>
		/// Gets or sets the adresse.
		/// </summary>
		/// <value>
		/// The Adresse.
		/// </value>
		[PropertyGroup(Key = PropertyGroupKey.MADInternetPraesensSites)]
		[DisplayName(ResourceKey = "propname_InternetPraesenzItem_Adresse")]
		public string Adresse { get; set; }

		/// <summary>
		/// Checks whether data is empty.
		/// </summary>
		/// <param name="context">EmptyCheckContext.</param>
		/// <returns><c>true</c> if all data is empty.</returns>
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			// The item is empty only when both Bezeichnung and Adresse are null or ""; whitespace
			// counts as content.
			return base.CheckEmpty(context)
				&& context.CheckEmpty(() => this.Bezeichnung, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Adresse, v => string.IsNullOrEmpty(v));
		}

		/// <summary>
		/// Gets the instance name.
		/// </summary>
		/// <value>
		/// The instance name.
		/// </value>
		[ViewModelProperty(Ignore = true)]
		public string InstanceName => this.Bezeichnung ?? "";
	}
}
