using Else.Base;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Types;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Represents a interface of personal data (first name, name, etc.) of the total or relative partner.
	/// </summary>
	public interface IPersonalienUe23Model : IPersonalienUe1Model
	{
		/// <summary>
		/// Read-only typed ID card number. It is kept next to the editable text form,
		/// AusweisNummerText.
		/// </summary>
		IdCardId AusweisNummer { get; }

		string AusweisNummerText { get; set; }

		string AusstellendeBehoerde { get; set; }

		System.Nullable<Date> Ausstellungsdatum { get; set; }

		/// <summary>
		/// Identify a amount of children.
		/// </summary>
		System.Nullable<int> AnzahlKinder { get; set; }
	}
}
