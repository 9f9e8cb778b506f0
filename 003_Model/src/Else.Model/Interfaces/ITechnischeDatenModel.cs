using Else.Base.Model;
using Else.Model.Types;
using System;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Represents a interface of technical data.
	/// </summary>
	public interface ITechnischeDatenModel : IModel, ICopyProperties
	{
		/// <summary>
		/// Identify the barcode for docModel.
		/// </summary>
		string Barcode { get; set; }

		/// <summary>
		/// Identify the date and time for saving docModel.
		/// </summary>
		DateTime? SpeicherZeitpunkt { get; set; }

		/// <summary>
		/// Identify the version identifier.
		/// </summary>
		string VersionElse { get; set; }

		/// <summary>
		/// Identify the version identifier used on last save for BP application.
		/// </summary>
		string bPApplicationVersion { get; set; }

		/// <summary>
		/// Identify the version identifier of the assembly containing the application for docModel.
		/// </summary>
		string bPHeaderApplicationVersion { get; set; }

		/// <summary>
		/// Identify how the current photo was used.
		/// </summary>
		PhotoKind LichtbildArtBp { get; set; }

		/// <summary>
		/// Identify how the current photo was used.
		/// </summary>
		PhotoKind LichtbildArtMbp { get; set; }
	}
}
