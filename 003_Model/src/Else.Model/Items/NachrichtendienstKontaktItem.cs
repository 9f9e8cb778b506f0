using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;

namespace Else.Model.Items
{
	/// <summary>
	/// Nachrichtendienst Kontakt element.
	/// </summary>
	[ViewItem]
	[DisplayName(ResourceKey = "classname_NachrichtendienstKontaktItem")]
	public class NachrichtendienstKontaktItem : ModelItemBase, IInstanceName
	{
		/// <summary>
		/// Bezeichnung
		/// </summary>
		[DisplayName(ResourceKey = "propname_NachrichtendienstKontaktItem_Bezeichnung")]
		public string Bezeichnung { get; set; }

		/// <summary>
		/// From-Value of time period.
		/// </summary>
		[DisplayName(ResourceKey = "propname_NachrichtendienstKontaktItem_Von")]
		public Date? VonDatum { get; set; } = null;

		/// <summary>
		/// Format of VonDatum
		/// </summary>
		[DisplayName(ResourceKey = "propname_NachrichtendienstKontaktItem_VonDatumFormat")]
		public string VonDatumFormat { get; set; }

		/// <summary>
		/// To-Value of time period.
		/// </summary>
		[DisplayName(ResourceKey = "propname_NachrichtendienstKontaktItem_Bis")]
		public Date? BisDatum { get; set; } = null;

		/// <summary>
		/// Format of BisDatum.
		/// </summary>
		[DisplayName(ResourceKey = "propname_NachrichtendienstKontaktItem_BisDatumFormat")]
		public string BisDatumFormat { get; set; }

		/// <summary>
		/// Kind of contact.
		/// </summary>
		[DisplayName(ResourceKey = "propname_NachrichtendienstKontaktItem_Kontaktart")]
		public string Kontaktart { get; set; }

		/// <summary>
		/// Gets the instance name.
		/// </summary>
		/// <value>
		/// The instance name.
		/// </value>
		[ViewModelProperty(Ignore = true)]
		public string InstanceName
		{
			get
			{
				// VonDatumFormat and BisDatumFormat are not used here. Each date is rendered with
				// its own ToString, and a missing one shows as "_", e.g. "_ - _" when neither is
				// set.
				var von = this.VonDatum.HasValue ? this.VonDatum.Value.ToString() : "_";
				var bis = this.BisDatum.HasValue ? this.BisDatum.Value.ToString() : "_";
				return string.Format("{0} - {1}", von, bis);
			}
		}

		/// <summary>
		/// Checks whether data is empty.
		/// </summary>
		/// <param name="context">EmptyCheckContext.</param>
		/// <returns><c>true</c> if all data is empty.</returns>
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			// The item is empty when the base check passes and Bezeichnung, both dates and
			// Kontaktart are unset. The format strings are not checked, so a format without its
			// date keeps the item empty.
			return base.CheckEmpty(context)
				&& context.CheckEmpty(() => this.Bezeichnung, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.VonDatum, v => !v.HasValue)
				&& context.CheckEmpty(() => this.BisDatum, v => !v.HasValue)
				&& context.CheckEmpty(() => this.Kontaktart, v => string.IsNullOrEmpty(v));
		}
	}
}
