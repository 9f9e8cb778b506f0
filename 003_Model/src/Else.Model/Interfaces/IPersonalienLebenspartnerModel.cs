using Else.Base;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Represents a interface of personal data (first name, name, etc.) of the total or relative partner.
	/// </summary>
	public interface IPersonalienLebenspartnerModel : IPersonalienbPmbPCommonModel
	{
		/// <summary>
		/// Identify whether the personal data section is not required (total partner only).
		/// </summary>
		System.Nullable<bool> Entfaellt { get; set; }

		/// <summary>
		/// The ID card number is free text here. Unlike IPersonalienUe23Model, this interface has
		/// no typed AusweisNummer.
		/// </summary>
		string AusweisNummerText { get; set; }

		string AusstellendeBehoerde { get; set; }

		/// <summary>
		/// The issue date is nullable, so null stands for no date entered.
		/// </summary>
		System.Nullable<Date> Ausstellungsdatum { get; set; }

		/// <summary>
		/// Identifiy whether the subject confirmed to proceed even though no data is entered (partner only).
		/// </summary>
		Confirmation PartnerOhneDatenConfirmed { get; }
	}
}
