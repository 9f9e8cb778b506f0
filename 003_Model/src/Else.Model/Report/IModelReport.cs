using Else.Base.Report;
using Else.Model.Interfaces;
using System;
using System.IO;

namespace Else.Model.Report
{
	/// <summary>
	/// Report template kinds. C2_Ue1 and C2A_Ue2_Sab share form number C2, and C3_Ue2_Ue3 and
	/// C3_MAD share C3. The enum member, not the form number, therefore picks the template.
	/// </summary>
	public enum TemplateKind
	{
		/// <summary>
		/// Formular 'Identifikationsdaten und Vernehmung', ALLEDEX-Nr. C1.
		/// </summary>
		C1,

		/// <summary>
		/// Formular 'Sicherheitserklärung für den erweiterten Sicherheitsüberprüfungsanteil' (ü1-Sü1), ALLEDEX-Nr. C2.
		/// </summary>
		C2_Ue1,

		/// <summary>
		/// Formular 'Sicherheitserklärung für den erweiterten Sicherheitsüberprüfungsanteil', ALLEDEX-Nr. C2.
		/// </summary>
		C2A_Ue2_Sab,

		/// <summary>
		/// Formular 'Sicherheitserklärung für den erweiterten Sicherheitsüberprüfungsanteil' (Ü 2 - Sü3) und 'Sicherheitserklärung zur Sicherheitsüberprüfung' (Ü 3 - Sü3), ALLEDEX-Nr. C3.
		/// </summary>
		C3_Ue2_Ue3,

		/// <summary>
		/// Formular 'Sicherheitserklärung für den MAD', ALLEDEX-Nr. C4.
		/// </summary>
		C4,

		/// <summary>
		/// Formular '...', ALLEDEX-Nr. C5
		/// </summary>
		C5,

		/// <summary>
		/// Formular '...', ALLEDEX-Nr. C11
		/// </summary>
		C11,

		/// <summary>
		/// Formular 'Anhang - Hinweise zum Inhalt', ALLEDEX-Nr. C15
		/// </summary>
		C15,

		/// <summary>
		/// Formular 'Anhang - Datenschutzrechtliche Bestimmungen', ALLEDEX-Nr. C19
		/// </summary>
		C19,

		/// <summary>
		/// Formular 'Sicherheitserklärung', ALLEDEX-Nr. C3.
		/// </summary>
		C3_MAD,

		/// <summary>
		/// Anlage 'Hinweise zum Inhalt', ALLEDEX-Nr. B11.
		/// </summary>
		AnhangSichErkl,

		/// <summary>
		/// Anlage 'Gesetze etc.', ALLEDEX-Nr. B19.
		/// </summary>
		AnhangMad,

		/// <summary>
		/// Anlage 'Erfragung personenbezogener Daten für die BStU', ALLEDEX-Nr.B12.
		/// </summary>
		AnhangBstu,

		/// <summary>
		/// Anlage 'Datenübermittlung / Erfragung personenbezogener Daten von Privatpersonen', ALLEDEX-Nr. B14.
		/// </summary>
		AnhangC11,

		/// <summary>
		/// Anlage 'Erfragung personenbezogener Daten Dritter', ALLEDEX-Nr. B13.
		/// </summary>
		AnhangC5
	}

	/// <summary>
	/// Output mode of a report. Empty is 0 and is also the default in GetTemplatePath.
	/// </summary>
	public enum Mode
	{
		Empty,
		Draft,
		Final
	}

	/// <summary>
	/// Creates reports as streams. The interface is IDisposable, so the owner of an instance has to
	/// dispose it.
	/// </summary>
	public interface IModelReport : IReport, IDisposable
	{
		Stream CreateReport(IDocumentModel docModel);

		Stream CreateReport(IDocumentModel docModel, Mode mode);

		/// <summary>
		/// Without a mode argument, this asks for the Mode.Empty template.
		/// </summary>
		string GetTemplatePath(TemplateKind templateKind, Mode mode = Mode.Empty);
	}
}
