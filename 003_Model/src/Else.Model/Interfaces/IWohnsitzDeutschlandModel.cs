using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Types;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Extends the DDR residence model. A German residence section therefore also carries the DDR
	/// list and the current address data.
	/// </summary>
	public interface IWohnsitzDeutschlandModel : IWohnsitzeDDRModel
	{
		/// <summary>
		/// Identify whether the subject declared that no residences in Germany, DDR respectively.
		/// </summary>
		System.Nullable<bool> Keine { get; set; }

		/// <summary>
		/// Identify a list of residences in Germany.
		/// </summary>
		List<WohnsitzDeutschlandItem> Wohnsitze { get; set; }
	}
}
