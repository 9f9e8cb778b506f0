using Else.Base.Model;
using Else.Model.Items;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Residences outside Germany. Keine records an explicit "none", separate from an empty
	/// Wohnsitze list. IstAktiv has only a getter.
	/// </summary>
	public interface IWohnsitzAuslandModel : IModel, ICopyProperties
	{
		/// <summary>
		/// Identify whether the residences are to be recoreded for the total or relative partner.
		/// </summary>
		bool IstLebenspartnerWohnsitz { get; set; }

		/// <summary>
		/// Identify inactive subsection.
		/// </summary>
		bool IstAktiv { get; }

		/// <summary>
		/// Identify whether the subject declared that no residences outside Germany.
		/// </summary>
		System.Nullable<bool> Keine { get; set; }

		/// <summary>
		/// Identify a list of residences outside Germany.
		/// </summary>
		List<WohnsitzAuslandItem> Wohnsitze { get; set; }
	}
}
