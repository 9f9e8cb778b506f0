using Else.Base.Model;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Types;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Reference person. Business and private contact are two independent flags, so both or neither
	/// may be set, each with its own address, phone and e-mail fields.
	/// </summary>
	public interface IReferenzPersonModel : IModel, ICopyProperties
	{
		string Name { get; set; }

		string Vorname { get; set; }

		string Beruf { get; set; }

		/// <summary>
		/// Nullable, so an unentered value stays distinct from zero.
		/// </summary>
		int? Seit { get; set; }

		/// <summary>
		/// XML: j
		/// </summary>
		bool BeruflicherKontakt { get; set; }

		/// <summary>
		/// XML: N
		/// </summary>
		bool PrivaterKontakt { get; set; }

		/// <summary>
		/// Eine von der Anfrage betroffenen Person abweichende Anschrift des Arbeitgebers.
		/// </summary>
		string AnschriftBeruf { get; set; }

		/// <summary>
		/// Belongs with AnschriftBeruf; the private counterparts are TelefonPrivat and EmailPrivat.
		/// </summary>
		string TelefonBeruf { get; set; }

		string EmailBeruf { get; set; }

		/// <summary>
		/// Eine von der Anfrage betroffenen Person abweichende Privatanschrift als seiner Anschrift.
		/// </summary>
		string AnschriftPrivat { get; set; }

		string TelefonPrivat { get; set; }

		string EmailPrivat { get; set; }

		/// <summary>
		/// Read-only confirmation; it cannot be set through this interface.
		/// </summary>
		Confirmation RelativeNameConfirmed { get; }

		bool ValidateReferenzPerson { get; }

		/// <summary>
		/// Identify the date of birth.
		/// </summary>
		Date? GeburtsDatum { get; set; }

		/// <summary>
		/// Identify the birth location (city) part of the address.
		/// </summary>
		string Geburtsort { get; set; }

		/// <summary>
		/// Identify the birth location (district) part of the address.
		/// </summary>
		string Geburtskreis { get; set; }

		/// <summary>
		/// Identify the birth location (national state) part of the address.
		/// </summary>
		MDLocalizedText Geburtsbundesland { get; set; }

		/// <summary>
		/// Identify the birth location (country) part of the address.
		/// </summary>
		MDState Geburtsstaat { get; set; }

		/// <summary>
		/// Identify the country of birth name if no list value selected (if and only if geburtsstaat == null).
		/// </summary>
		string GeburtsstaatText { get; set; }

		/// <summary>
		/// Identify the sex.
		/// </summary>
		Sex Geschlecht { get; set; }

		/// <summary>
		/// Identify whether the user confirmed to proceed even though no value was selected.
		/// </summary>
		Confirmation NoSexSelectedConfirmed { get; }
	}
}
