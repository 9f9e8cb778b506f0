using Else.Base.Persistence;
using Else.Model.Interfaces;
using Else.Model.Types;
using System;

namespace Else.Model.Persistence
{
	/// <summary>
	/// Loads and saves document models. Password and UserRole are passed on every Save and Load
	/// call, not stored. HasEncryptedContent only tells whether the content is encrypted; it does
	/// not check the content. CreateOrderIdentifier reports failure with an empty string rather
	/// than null, so callers test for an empty string. HasOrderIdentifier works on the file name,
	/// so it needs no loaded model.
	/// </summary>
	public interface IModelPersistence : IPersistence
	{
		/// <summary>
		/// Dokument versions-unabhängig (!) laden / speichern - Passwortgeschützt
		/// </summary>
		void Save(IDocumentModel docModel, string fileName, bool doEncrypt, string password, UserRole role);

		/// <summary>
		/// Deprecated: Neue Datei erzeugen.
		/// </summary>
		void Create(IDocumentModel docModel, string fileName, UserRole role, bool encryptNetData);

		/// <summary>
		/// Load the document model.
		/// </summary>
		IDocumentModel Load(string fileName, string password, UserRole role);

		/// <summary>
		/// Identify whether the file content is encrypted without testing it.
		/// </summary>
		/// <param name="fileName">Name of file to check.</param>
		/// <returns>Flag for successful test result, true if the file content is encrypted, false otherwise.</returns>
		bool HasEncryptedContent(string fileName);

		/// <summary>
		/// Identify whether the file contains starting document identified by 'Auftrag'.
		/// </summary>
		/// <param name="fileName">Name of file to check.</param>
		bool IsAuftragFile(string fileName);

		/// <summary>
		/// Save ElseApplicationSettings for Dienststelle.
		/// </summary>
		void SaveDienstelle(IDienststellenAngabenModel dam);

		/// <summary>
		/// Load ElseApplicationSettings for Dienststelle.
		/// </summary>
		void LoadDienstelle(IDienststellenAngabenModel dam);

		/// <summary>
		/// Creates an identifier for given order.
		/// </summary>
		/// <param name="barcode">Barcode of the order to identify.</param>
		/// <param name="birthday">Optional birthday of the subject.</param>
		/// <returns>Generated identifier or empty string if faild.</returns>
		string CreateOrderIdentifier(string barcode, DateTime? birthday = null);

		/// <summary>
		/// Verifies whether the given file contains order matching given identifier.
		/// </summary>
		/// <param name="fileName">Order to search into.</param>
		/// <param name="identifier">Order identifier.</param>
		/// <returns>True if file contains requested order identifier, false otherwise.</returns>
		bool HasOrderIdentifier(string fileName, string identifier);

		/// <summary>
		/// Gibt die Version der Applikation als String zurück.
		/// </summary>
		string CurrentDocumentVersion { get; }
	}
}
