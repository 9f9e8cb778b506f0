using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Types;

namespace Else.Model.Items
{
	/// <summary>
	/// Education/Employment element.
	/// </summary>
	[ViewItem]
	[DisplayName(ResourceKey = "classname_AusbildungItem")]
	public class AusbildungItem : ModelItemBase, IDatumsBereich, IInstanceName
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		public AusbildungItem()
		{
			// The confirmation setters are private, so this is the only place they are assigned,
			// and an item never exposes a null confirmation.
			PlzNotFromListConfirmed = new Confirmation(null);
			CityNotFromListConfirmed = new Confirmation(null);
		}

		/// <summary>
		/// From-Date
		/// </summary>
		[DisplayName(ResourceKey = "propname_AusbildungItem_VonDatum")]
		public YearMonth? VonDatum { get; set; } = null;

		/// <summary>
		/// To-Date
		/// </summary>
		[DisplayName(ResourceKey = "propname_AusbildungItem_BisDatum")]
		public YearMonth? BisDatum { get; set; } = null;

		/// <summary>
		/// Gets or sets the NameBezeichnung.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AusbildungItem_NameBezeichnung")]
		public string NameBezeichnung { get; set; }

		/// <summary>
		/// Gets or sets the Strasse.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AusbildungItem_Strasse")]
		public string Strasse { get; set; }

		/// <summary>
		/// Gets or sets the Hausnummer.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AusbildungItem_Hausnummer")]
		public string Hausnummer { get; set; }

		/// <summary>
		/// Gets or sets the Postleitzahl.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AusbildungItem_Postleitzahl")]
		public string Postleitzahl { get; set; }

		/// <summary>
		/// Gets or sets the Ort.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AusbildungItem_Ort")]
		public string Ort { get; set; }

		/// <summary>
		/// Gets or sets the staat.
		/// </summary>
		/// <value>
		/// Staat.
		/// </value>
		[DisplayName(ResourceKey = "propname_AusbildungItem_Staat")]
		public MDState Staat { get; set; } = null;

		/// <summary>
		/// Gets or sets the text of the staat.
		/// used, if no value from the mastertable exists.
		/// </summary>
		/// <value>
		/// Staat.
		/// </value>
		[DisplayName(ResourceKey = "propname_AusbildungItem_Staat")]
		public string StaatText
		{
			// When a master-data Staat is set, its Text takes precedence and any stored free text
			// is hidden but kept. Clearing Staat makes the old free text visible again.
			get => this.Staat == null ? _StaatText : this.Staat.Text;
			// Writes always go to the backing field, even while Staat is set. A value written then
			// only shows once Staat is null.
			set => _StaatText = value;
		}
		private string _StaatText = null;

		/// <summary>
		/// Gets or sets the Taetigkeit.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AusbildungItem_Taetigkeit")]
		public string Taetigkeit { get; set; } = null;

		/// <summary>
		/// Confirmation whether the PLZ is not from list.
		/// </summary>
		[ViewModelProperty(Ignore = true)]
		public Confirmation PlzNotFromListConfirmed { get; private set; }

		/// <summary>
		/// Confirmation whether the City is not from list.
		/// </summary>
		[ViewModelProperty(Ignore = true)]
		public Confirmation CityNotFromListConfirmed { get; private set; }

		/// <summary>
		/// NichtBeschaeftigung.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AusbildungItem_NichtBeschaeftigung")]
		public bool NichtBeschaeftigung { get; set; } = false;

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
				// A missing bound shows as "_". With only VonDatum set the result is "<von> - _",
				// and with neither set it is "_ - _".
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
			// The item is empty only if the base check and every listed field report empty.
			// StaatText is checked rather than Staat, so a chosen master-data state counts through
			// its Text. NichtBeschaeftigung and the confirmations are not checked, so setting the
			// flag alone leaves the item empty.
			return base.CheckEmpty(context)
				&& context.CheckEmpty(() => this.VonDatum, v => !v.HasValue)
				&& context.CheckEmpty(() => this.BisDatum, v => !v.HasValue)
				&& context.CheckEmpty(() => this.NameBezeichnung, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Strasse, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Hausnummer, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Postleitzahl, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Ort, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.StaatText, v => string.IsNullOrEmpty(v))
				&& context.CheckEmpty(() => this.Taetigkeit, v => string.IsNullOrEmpty(v));
		}
	}
}
