using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Personal data shared by bP and mbP, adding family status, sex, former first names,
	/// nationalities, occupation and photo to the common name and birth fields.
	/// </summary>
	public interface IPersonalienbPmbPCommonModel : IPersonalienCommonModel
	{
		#region family status section

		/// <summary>
		/// Each family status is its own nullable flag, so every one can be unset, true or false
		/// independently. Nothing in this interface makes them mutually exclusive; implementors
		/// must keep them consistent.
		/// </summary>
		System.Nullable<bool> FamilienstandGetrennt { get; set; }

		System.Nullable<bool> FamilienstandLedig { get; set; }

		System.Nullable<bool> FamilienstandVerheiratet { get; set; }

		System.Nullable<bool> FamilienstandGeschieden { get; set; }

		System.Nullable<bool> FamilienstandVerwitwet { get; set; }

		System.Nullable<bool> FamilienstandGemeinschaft { get; set; }

		/// <summary>
		/// Has no setter, so it cannot be assigned through this interface, not even when copying or
		/// loading; implementors supply its value.
		/// </summary>
		System.Nullable<bool> PartnerVorhanden { get; }

		System.Nullable<bool> FamilienstandLebenspartnerschaft { get; set; }

		System.Nullable<bool> FamilienstandLebenspartnerVerstorben { get; set; }

		/// <summary>
		/// Read-only text. The stored state is the separate flags above, so changes go through
		/// those.
		/// </summary>
		string Familienstand { get; }

		#endregion family status section

		#region sex section

		/// <summary>
		/// Identify the sex.
		/// </summary>
		Sex Geschlecht { get; set; }

		#endregion sex section

		#region first name section

		/// <summary>
		/// Identify whether the subject has/had any first names other than the call name.
		/// </summary>
		System.Nullable<bool> KeineFruehereVornamen { get; set; }

		/// <summary>
		/// Identify a list of former first names.
		/// </summary>
		List<FruehererVornameItem> FruehereVornamen { get; set; }

		#endregion first name section

		#region name section

		/// <summary>
		/// Identify a doctoral degree.
		/// </summary>
		bool DoktorTitel { get; set; }

		/// <summary>
		/// Identify the complete name for docModel.
		/// </summary>
		string NameKomplett { get; }

		#endregion name section

		#region birthday section

		/// <summary>
		/// Identify the virtual birthday for docModel.
		/// </summary>
		BirthdayOrPersonId GeburtsdatumOderPersonenKennfiffer { get; }

		/// <summary>
		/// Identify the virtual birthday for docModel as string (for binding magic only).
		/// </summary>
		string GeburtsDatumPKText { get; set; }

		/// <summary>
		/// Identify the virtual birthday for docModel as string (reduced).
		/// </summary>
		string GeburtsDatumPKNettoText { get; }

		#endregion birthday section

		#region personal number section

		/// <summary>
		/// Identify the personal number.
		/// </summary>
		string PersonalNummer { get; set; }

		#endregion personal number section

		#region nationality section

		/// <summary>
		/// Identify a list of current nationalities.
		/// </summary>
		List<NationalityItem> Staatsangehoerigkeiten { get; set; }

		/// <summary>
		/// Identify whether the subject had no other nationalities than the list.
		/// </summary>
		System.Nullable<bool> KeineFrueherenStaatsangehoerigkeiten { get; set; }

		/// <summary>
		/// Identify a list of former nationalities.
		/// </summary>
		List<NationalityItem> FruehereStaatsangehoerigkeiten { get; set; }

		/// <summary>
		/// Identify whether all nationalities provided are valid.
		/// </summary>
		System.Nullable<bool> StaatsangehoerigkeitenGueltig { get; set; }

		#endregion nationality section

		#region occupation section

		/// <summary>
		/// Identify the job name.
		/// </summary>
		string Beruf { get; set; }

		/// <summary>
		/// Identify the job group.
		/// </summary>
		MDLocalizedText MDBeruf { get; set; }

		/// <summary>
		/// Identify the rank name.
		/// </summary>
		string Dienstgrad { get; set; }

		/// <summary>
		/// Identify the employer name.
		/// </summary>
		string Arbeitgeber { get; set; }

		/// <summary>
		/// Identify the country where the employer resides.
		/// </summary>
		MDState ArbeitgeberLand { get; set; }

		/// <summary>
		/// Identify the country name of the employer resides if no list value selected (if and only if ArbeitgeberLand == null).
		/// </summary>
		string ArbeitgeberLandText { get; set; }

		/// <summary>
		/// Identify the employer telephone number.
		/// </summary>
		string ArbeitgeberTelefon { get; set; }

		/// <summary>
		/// Identify the employer e-mail address.
		/// </summary>
		string ArbeitgeberEmail { get; set; }

		/// <summary>
		/// Identify if the subject is an employee in a soldier or officer rank.
		/// </summary>
		bool IstSoldatOderBeamter { get; }

		#endregion occupation section

		/// <summary>
		/// Identify whether at least one nationality differs from the birth state and whether the user confirmed that still.
		/// </summary>
		Confirmation NationalityDiffersFromBirthStateConfirmed { get; }

		/// <summary>
		/// Identify if no nationality (ignore wrong data ) equals birth state.
		/// </summary>
		bool NoNationalityEqualsBirthState { get; }

		/// <summary>
		/// Identify if at least one nationality is not german.
		/// </summary>
		bool AtLeastOneNationalityIsNotGerman { get; }

		#region picture

		/// <summary>
		/// Stored picture data, separate from the year below; either can be set without the other.
		/// </summary>
		ImageData LichtbildDaten { get; set; }

		/// <summary>
		/// Nullable so the year can stay unentered. Only a year is held, with no month or day.
		/// </summary>
		System.Nullable<int> JahrDesFotos { get; set; }

		/// <summary>
		/// Read-only confirmation for the picture requirement; it cannot be set through this
		/// interface.
		/// </summary>
		Confirmation PictureRequiredConfirmed { get; }
		#endregion
	}
}
