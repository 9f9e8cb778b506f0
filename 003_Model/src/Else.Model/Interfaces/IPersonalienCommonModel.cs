using Else.Base;
using Else.Base.Model;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Types;
using System;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Represents a interface of personal data (first name, name, etc.).
	/// </summary>
	public interface IPersonalienCommonModel : IModel, ICopyProperties
	{
		#region name section

		/// <summary>
		/// Identify the name.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Identify whether the subject has/had any other name.
		/// </summary>
		System.Nullable<bool> KeineFruehereNamen { get; set; }

		/// <summary>
		/// Identify a list of other names.
		/// </summary>
		List<FruehererNameItem> FruehereNamen { get; set; }

		/// <summary>
		/// Identify the call name.
		/// </summary>
		string Rufname { get; set; }

		#endregion name section

		#region first name section

		/// <summary>
		/// Identify whether the subject has/had any first names other than the call name.
		/// </summary>
		System.Nullable<bool> KeineWeiterenVornamen { get; set; }

		/// <summary>
		/// Identify a list of other first names.
		/// </summary>
		List<VornameItem> WeitereVornamen { get; set; }

		#endregion first name section

		#region birthday section

		/// <summary>
		/// Identify the birthday.
		/// </summary>
		System.Nullable<Date> GeburtsDatum { get; set; }

		#endregion birthday section

		#region birth residence section

		/// <summary>
		/// Identify the residence in the bundesstate DDR.
		/// </summary>
		System.Nullable<bool> WohnhaftInDDR { get; set; }

		/// <summary>
		/// Identify the city of birth.
		/// </summary>
		string Geburtsort { get; set; }

		/// <summary>
		/// Identify the district of birth.
		/// </summary>
		string Geburtskreis { get; set; }

		/// <summary>
		/// Identify the bundesstate of birth.
		/// </summary>
		MDLocalizedText Geburtsbundesland { get; set; }

		/// <summary>
		/// Identify the country of birth.
		/// </summary>
		MDState Geburtsstaat { get; set; }

		/// <summary>
		/// Identify the country of birth name if no list value selected (if and only if geburtsstaat == null).
		/// </summary>
		string GeburtsstaatText { get; set; }

		/// <summary>
		/// Identify if the country of birth is 'Deutschland'.
		/// </summary>
		bool GeburtsstaatIstDeutschland { get; }

		/// <summary>
		/// Identify if the country of birth is 'Deutschland' or 'Deutsche Demokratische Republik'.
		/// </summary>
		bool GeburtsstaatIstDeutschlandOderDDR { get; }

		/// <summary>
		/// Identify whether the birth location is confirmed even though the city is not in the list.
		/// </summary>
		Confirmation CityNotFromListConfirmed { get; }

		#endregion birth residence section
	}
}
