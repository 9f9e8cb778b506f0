using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Types;

namespace Else.Model.Items
{
	/// <summary>
	/// Former review element.
	/// </summary>
	[ViewItem]
	[DisplayName(ResourceKey = "classname_FruehereUeberpruefungItem")]
	public class FruehereUeberpruefungItem : ModelItemBase
	{
		/// <summary>
		/// Gets or sets the Datum.
		/// </summary>
		/// <value>
		/// The Datum.
		/// </value>
		[PropertyGroup(Key = PropertyGroupKey.MiscFormers)]
		[DisplayName(ResourceKey = "propname_FruehereUeberpruefungItem_Datum")]
		public Date? Datum { get; set; } = null;

		/// <summary>
		/// Gets or sets the DatumFormat.
		/// </summary>
		/// <value>
		/// The DatumFormat.
		/// </value>
		[PropertyGroup(Key = PropertyGroupKey.MiscFormers)]
		[DisplayName(ResourceKey = "propname_FruehereUeberpruefungItem_DatumFormat")]
		public string DatumFormat { get; set; } = null;

		/// <summary>
		/// Gets or sets the UeberpruefendeStelle.
		/// </summary>
		/// <value>
		/// The UeberpruefendeStelle.
		/// </value>
		[PropertyGroup(Key = PropertyGroupKey.MiscFormers)]
		[DisplayName(ResourceKey = "propname_FruehereUeberpruefungItem_UeberpruefendeStelle")]
		public string UeberpruefendeStelle { get; set; }

		/// <summary>
		/// Gets or sets the Ueberpruefungsart.
		/// </summary>
		/// <value>
		/// The Ueberpruefungsart.
		/// </value>
		[PropertyGroup(Key = PropertyGroupKey.MiscFormers)]
		[DisplayName(ResourceKey = "propname_FruehereUeberpruefungItem_Ueberpruefungsart")]
		public string Ueberpruefungsart { get; set; }

		/// <summary>
		/// Checks whether data is empty.
		/// </summary>
		/// <param name="context">EmptyCheckContext.</param>
		/// <returns><c>true</c> if all data is empty.</returns>
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			// The item is empty only when the base check passes and Datum, UeberpruefendeStelle
			// and Ueberpruefungsart are all unset. DatumFormat is not checked, so a format string
			// left without a date keeps the item empty. Whitespace-only text counts as filled.
			return base.CheckEmpty(context)
				&& context.CheckEmpty(() => this.Datum, v => !v.HasValue)
				&& context.CheckEmpty(() => this.UeberpruefendeStelle, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Ueberpruefungsart, v => string.IsNullOrEmpty(v));
		}
	}
}
