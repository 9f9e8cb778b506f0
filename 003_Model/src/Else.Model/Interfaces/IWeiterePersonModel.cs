using Else.Base;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Model.Types;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Represents a interface of further person.
	/// </summary>
	public interface IWeiterePersonModel : IPersonalienCommonModel, IReportListItem
	{
		/// <summary>
		/// Identify whether the subject is a brother.
		/// </summary>
		bool IstGeschwister { get; set; }

		/// <summary>
		/// Identify whether the subject is a brother.
		/// </summary>
		System.Nullable<bool> Unbekannt { get; set; }

		/// <summary>
		/// Identify the subject's relation to the security declaration subject (total or relative partner).
		/// </summary>
		string Beziehung { get; set; }

		/// <summary>
		/// Identify the subject's current residence.
		/// </summary>
		string Wohnsitz { get; set; }

		/// <summary>
		/// Identify the sex.
		/// </summary>
		Sex Geschlecht { get; set; }

		/// <summary>
		/// Identify whether the user confirmed to proceed even though no value was selected.
		/// </summary>
		Confirmation NoSexSelectedConfirmed { get; }

		/// <summary>
		/// Identify a list of current nationalities.
		/// </summary>
		List<Items.NationalityItem> Staatsangehoerigkeiten { get; set; }
	}
}
