using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.MasterData;
using System;

namespace Else.Model.Items
{
	/// <summary>
	/// Travel element.
	/// </summary>
	[ViewItem]
	[DisplayName(ResourceKey = "classname_ReiseItem")]
	public class ReiseItem : ModelItemBase, IInstanceName
	{

		/// <summary>
		/// From-Date
		/// </summary>
		[PropertyGroup(Key = Model.Types.PropertyGroupKey.StateRelationsTravel)]
		[DisplayName(ResourceKey = "propname_ReiseItem_VonDatum")]
		public Date? VonDatum { get; set; } = null;

		/// <summary>
		/// Format of VonDatum
		/// </summary>
		[PropertyGroup(Key = Model.Types.PropertyGroupKey.StateRelationsTravel)]
		[DisplayName(ResourceKey = "propname_ReiseItem_VonDatumFormat")]
		public string VonDatumFormat { get; set; }

		/// <summary>
		/// To-Date
		/// </summary>
		[PropertyGroup(Key = Model.Types.PropertyGroupKey.StateRelationsTravel)]
		[DisplayName(ResourceKey = "propname_ReiseItem_BisDatum")]
		public Date? BisDatum { get; set; } = null;

		/// <summary>
		/// Format of BisDatum.
		/// </summary>
		[PropertyGroup(Key = Model.Types.PropertyGroupKey.StateRelationsTravel)]
		[DisplayName(ResourceKey = "propname_ReiseItem_BisDatumFormat")]
		public string BisDatumFormat { get; set; }

		/// <summary>
		/// Ziel und Anlass
		/// </summary>
		[PropertyGroup(Key = Model.Types.PropertyGroupKey.StateRelationsTravel)]
		[DisplayName(ResourceKey = "propname_ReiseItem_ZielAnlass")]
		public string ZielAnlass { get; set; }

		/// <summary>
		/// Person
		/// </summary>
		[PropertyGroup(Key = Model.Types.PropertyGroupKey.StateRelationsTravel)]
		[DisplayName(ResourceKey = "propname_ReiseItem_Person")]
		public Types.TripPerson Person { get; set; }

		/// <summary>
		/// Returns a name for the instance.
		/// </summary>
		///
		/// <value>
		/// The instance name.
		/// </value>
		///
		[ViewModelProperty(Ignore = true)]
		public string InstanceName
		{
			get
			{
				// Each date is rendered through its own format string, with "_" for a missing
				// date. Only VonDatum set yields "<von> - _".
				string von = DateTimeFormatHelper.GetDateFormatStringOrDefault((DateTime?)this.VonDatum, this.VonDatumFormat, "_");
				string bis = DateTimeFormatHelper.GetDateFormatStringOrDefault((DateTime?)this.BisDatum, this.BisDatumFormat, "_");
				return string.Format("{0} - {1}", von, bis);
			}
		}

		/// <summary>
		/// Compare two ReiseItems using the start and end date.
		/// </summary>
		///
		/// <returns>
		/// A value of -1, 0 or 1, depending on whether item1 is lesser, equal or greater than item2.
		/// </returns>
		///
		public static int CompareForReport(ReiseItem i1, ReiseItem i2)
		{
			// Null handling gives a total order: two nulls are equal, and a null item sorts before
			// any non-null one.
			if ((i1 == null) && (i2 == null)) return 0;
			int cmp = 0;

			if ((i1 != null) && (i2 != null))
			{
				// Each bound is resolved with its own format before comparing. Two items holding
				// the same stored date with different formats may therefore compare unequal.
				DateTime? aStart = DateTimeFormatHelper.GetStartDate((DateTime?)i1.VonDatum, i1.VonDatumFormat);
				DateTime? aEnd = DateTimeFormatHelper.GetEndDate((DateTime?)i1.BisDatum, i1.BisDatumFormat);
				DateTime? bStart = DateTimeFormatHelper.GetStartDate((DateTime?)i2.VonDatum, i2.VonDatumFormat);
				DateTime? bEnd = DateTimeFormatHelper.GetEndDate((DateTime?)i2.BisDatum, i2.BisDatumFormat);
				cmp = Date.CompareRange(aStart, aEnd, bStart, bEnd);
			}
			else
			{
				// Exactly one side is null here; the null side sorts first.
				if ((i1 == null) && (i2 != null)) cmp = -1;
				else if ((i1 != null) && (i2 == null)) cmp = 1;
			}

			return cmp;
		}

		/// <summary>
		/// Checks whether data is empty.
		/// </summary>
		/// <param name="context">EmptyCheckContext.</param>
		/// <returns><c>true</c> if all data is empty.</returns>
		public override bool CheckEmpty(EmptyCheckContext context)
		{
			// The item is empty when the base check passes and both dates and ZielAnlass are
			// unset. Person and the format strings are not checked, so an item with only Person
			// set still counts as empty.
			return base.CheckEmpty(context)
				&& context.CheckEmpty(() => this.VonDatum, v => !v.HasValue)
				&& context.CheckEmpty(() => this.BisDatum, v => !v.HasValue)
				&& context.CheckEmpty(() => this.ZielAnlass, v => string.IsNullOrEmpty(v));
		}

	}
}
