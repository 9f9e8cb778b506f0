using Else.Base.Model;
using Else.Model.Items;
using Else.Model.Types;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// DDR residences together with the current address. Each of the three Auskunft flags is
	/// read-only and, by its remarks, valid for only one subform, so read only the flag that
	/// matches the form. DerzeitigeAnschrift can be set directly, and DerzeitigeAnschriftBerechnet
	/// records whether it was calculated. BerechneterDerzeitigerWohnsitz and IstAktiv have only
	/// getters.
	/// </summary>
	public interface IWohnsitzeDDRModel : IModel, ICopyProperties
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
		/// Identify whether the danger exists that the contact person is aware of the information to be given
		/// due to the location of this residence in the DDR.
		/// </summary>
		/// <remarks>
		/// Only valid for Beruf subForm.
		/// </remarks>
		bool AuskunftBetroffenePersonWohnsitzDDR { get; }

		/// <summary>
		/// Identify whether the danger exists that the contact person is aware of the information to be given
		/// due to the location of this residence in the DDR.
		/// </summary>
		/// <remarks>
		/// Only valid for Privatanschrift subForm.
		/// </remarks>
		bool AuskunftLebenspartnerWohnsitzDDR { get; }

		/// <summary>
		/// Identify whether the danger exists that the contact person is aware of the residence
		/// which is under check due to respective residence on the DDR.
		/// </summary>
		/// <remarks>
		/// Only valid for Wohnsitz/Internetpräsenz form.
		/// </remarks>
		bool AuskunftWohnsitzDDR { get; }

		/// <summary>
		/// Identify whether the subject declared that no residences in Germany, DDR respectively.
		/// </summary>
		System.Nullable<bool> KeineDDR { get; set; }

		/// <summary>
		/// Identify a list of residences in germany (in te DDR respectively).
		/// </summary>
		List<WohnsitzDDRItem> WohnsitzeDDR { get; set; }

		/// <summary>
		/// Identify the current home address of the contact for automatic filling of the address for the disclaimer.
		/// </summary>
		string DerzeitigeAnschrift { get; set; }

		/// <summary>
		/// Identify whether the current residence was calculated.
		/// </summary>
		System.Nullable<bool> DerzeitigeAnschriftBerechnet { get; set; }

		/// <summary>
		/// Identify the current residence for wohnsitze check.
		/// </summary>
		WohnsitzDaten BerechneterDerzeitigerWohnsitz { get; }

		/// <summary>
		/// Identify the text to be shown in the UI.
		/// </summary>
		string UIAnschrift { get; set; }
	}
}
