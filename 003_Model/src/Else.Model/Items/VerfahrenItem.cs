using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Types;

namespace Else.Model.Items
{
	/// <summary>
	/// Closed proceedings element.
	/// </summary>
	[ViewItem]
	[DisplayName(ResourceKey = "classname_VerfahrenItem")]
	public class VerfahrenItem : ModelItemBase, IInstanceName
	{
		/// <summary>
		/// Gets or sets the Verfahrensart.
		/// </summary>
		[PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsAction)]
		[DisplayName(ResourceKey = "propname_VerfahrenItem_Art")]
		public string Art { get; set; } = null;

		/// <summary>
		/// Gets or sets the Grund.
		/// </summary>
		[PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsAction)]
		[DisplayName(ResourceKey = "propname_VerfahrenItem_Grund")]
		public string Grund { get; set; } = null;

		/// <summary>
		/// Gets or sets the Stelle.
		/// </summary>
		[PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsAction)]
		[DisplayName(ResourceKey = "propname_VerfahrenItem_Stelle")]
		public string Stelle { get; set; } = null;

		/// <summary>
		/// Gets or sets the Aktenzeichen.
		/// </summary>
		[PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsAction)]
		[DisplayName(ResourceKey = "propname_VerfahrenItem_Aktenzeichen")]
		public string Aktenzeichen { get; set; } = null;

		/// <summary>
		/// Checks whether data is empty.
		/// </summary>
		/// <param name="context">EmptyCheckContext.</param>
		/// <returns><c>true</c> if all data is empty.</returns>
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			// The item is empty only when the base check passes and Art, Grund, Stelle and
			// Aktenzeichen are all null or "". Since InstanceName shows only Art, an item with
			// just Grund or Stelle filled is non-empty yet has an empty instance name.
			return base.CheckEmpty(context)
				&& context.CheckEmpty(() => this.Art, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Grund, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Stelle, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Aktenzeichen, v => string.IsNullOrEmpty(v));
		}

		/// <summary>
		/// Gets the instance name.
		/// </summary>
		/// <value>
		/// The instance name.
		/// </value>
		[ViewModelProperty(Ignore = true)]
		public string InstanceName => this.Art ?? "";
	}
}
