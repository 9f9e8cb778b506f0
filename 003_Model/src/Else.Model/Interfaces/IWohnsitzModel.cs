using Else.Base.MasterData;
using Else.Model.Models;
using Else.Model.MasterData;
using Else.Model.Types;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// One residence address. StaatText applies only when Staat is null, so code that sets one of
	/// them has to keep the other consistent. The two confirmations have only getters.
	/// </summary>
	public interface IWohnsitzModel : Base.Model.IModel, Base.Model.ICopyProperties
	{
		/// <summary>
		/// Identify the street.
		/// </summary>
		string Strasse { get; set; }

		/// <summary>
		/// Identify the street number.
		/// </summary>
		string Hausnummer { get; set; }

		/// <summary>
		/// Identify the post code.
		/// </summary>
		string Postleitzahl { get; set; }

		/// <summary>
		/// Identify the city.
		/// </summary>
		string Ort { get; set; }

		/// <summary>
		/// Identify the district name.
		/// </summary>
		string Kreis { get; set; }

		/// <summary>
		/// Identify the state.
		/// </summary>
		MDState Staat { get; set; }

		/// <summary>
		/// Identify the state name if no state item selected (if and only if Staat == null).
		/// </summary>
		string StaatText { get; set; }

		/// <summary>
		/// Identify the bundesstate (Bundesland).
		/// </summary>
		Base.MasterData.MDLocalizedText Bundesland { get; set; }

		/// <summary>
		/// Identify if the selected state value is 'Deutschland'
		/// </summary>
		bool StaatIstDeutschland { get; }

		/// <summary>
		/// Identify whether the according post code was entered even though the post code is not valid.
		/// </summary>
		Base.Validation.Confirmation PlzNotFromListConfirmed { get; }

		/// <summary>
		/// Identify whether the according residence was entered even though the residence does not exist.
		/// </summary>
		Base.Validation.Confirmation CityNotFromListConfirmed { get; }
	}
}
