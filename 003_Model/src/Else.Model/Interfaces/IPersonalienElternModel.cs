using Else.Base;
using Else.Base.MasterData;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Types;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Personal data of one parent. IstVater has only a getter, so whether an instance stands for
	/// the father or the mother is fixed by the implementation and cannot be changed by callers.
	/// The nullable answers Unbekannt and Verstorben keep three states, so an unanswered question
	/// stays distinct from an explicit no.
	/// </summary>
	public interface IPersonalienElternModel : IPersonalienCommonModel
	{
		/// <summary>
		/// Identify the person kind.
		/// </summary>
		bool IstVater { get; }

		/// <summary>
		/// Identify, whether the Date of birth is unknown.
		/// </summary>
		bool? Unbekannt { get; set; }

		/// <summary>
		/// Identify a comment about the unknown Date of birth.
		/// </summary>
		string BemerkungenZuUnbekannt { get; set; }

		/// <summary>
		/// Identify whether the text BemerkungenZuUnbekannt must be completed.
		/// </summary>
		bool BemerkungenZuUnbekanntNachbearbeitungErforderlich { get; set; }

		/// <summary>
		/// Identify whether the parent is dead.
		/// </summary>
		bool? Verstorben { get; set; }

		/// <summary>
		/// Identify a list of nationalities.
		/// </summary>
		List<Items.NationalityItem> Staatsangehoerigkeiten { get; set; }

		/// <summary>
		/// Identify the street for residence.
		/// </summary>
		string Strasse { get; set; }

		/// <summary>
		/// Identify the street number for residence.
		/// </summary>
		string Hausnummer { get; set; }

		/// <summary>
		/// Identify the post code for residence.
		/// </summary>
		string Postleitzahl { get; set; }

		/// <summary>
		/// Identify the city for residence.
		/// </summary>
		string Ort { get; set; }

		/// <summary>
		/// Identify the state for residence.
		/// </summary>
		MDState Staat { get; set; }

		/// <summary>
		/// Identify the state name if no state item selected (if and only if Staat == null).
		/// </summary>
		string StaatText { get; set; }

		/// <summary>
		/// Identify if the selected state value is 'Deutschland'
		/// </summary>
		bool StaatIstDeutschland { get; }

		/// <summary>
		/// Identify whether the according post code was entered even though the post code is not valid.
		/// </summary>
		Confirmation PlzNotFromListConfirmed { get; }

		/// <summary>
		/// Identify whether the according residence was entered even though the residence is not valid.
		/// </summary>
		Confirmation ResidenceNotFromListConfirmed { get; }

		/// <summary>
		/// Read-only prefix. The interface gives callers no way to set it.
		/// </summary>
		string BemerkungZuUnbekanntErgaenzendeAngabenPrefix {
			get;
		}
	}
}
