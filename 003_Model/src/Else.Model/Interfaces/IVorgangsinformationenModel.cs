using Else.Base.Model;
using Else.Model.Types;
using System;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Represents basic information of inspection.
	/// </summary>
	public interface IVorgangsinformationenModel : IModel, ICopyProperties
	{
		/// <summary>
		/// Identify the person type.
		/// </summary>
		DeclarationCheckKind InspectionType { get; set; }

		/// <summary>
		/// Identify the person type.
		/// </summary>
		DeclarationPersonKind InspectionPerson { get; set; }

		/// <summary>
		/// Identify if the declaration is a Anfrage.
		/// </summary>
		System.Nullable<bool> Anfrage { get; set; }

		/// <summary>
		/// Identify if the declaration is a Durchsicht.
		/// </summary>
		System.Nullable<bool> Durchsicht { get; set; }

		/// <summary>
		/// Identify if the declaration is a DurchsichtSiBe.
		/// </summary>
		System.Nullable<bool> DurchsichtSiBe { get; set; }

		/// <summary>
		/// Identifier for DocModel.
		/// </summary>
		string Barcode { get; set; }

		/// <summary>
		/// Clears the stored Barcode.
		/// </summary>
		void ClearBarcode();

		string GetPasswordFormBarcode();
		/// <summary>
		/// The second overload takes the barcode as an argument.
		/// </summary>
		string GetPasswordFormBarcode(string barcode);
	}
}
