using Else.Base.Model;
using Else.Model.Items;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Section for other details and earlier checks. The yes/no answers are nullable, so an
	/// unanswered question can be told apart from an explicit no.
	/// </summary>
	public interface ISonstigesModel : IModel, ICopyProperties
	{
		/// <summary>
		/// Identify whether the subject has other special details to declare.
		/// </summary>
		System.Nullable<bool> SonstigeUmstaende { get; set; }

		//Sicherheitsgespräch für diesen Vorgang erforderlich
		System.Nullable<bool> Gespraech { get; set; }

		/// <summary>
		/// Identify whether there are previous checks.
		/// </summary>
		System.Nullable<bool> VorherigeUeberpruefung { get; set; }

		/// <summary>
		/// Identify a list of previous checks.
		/// </summary>
		List<FruehereUeberpruefungItem> FruehereUeberpruefungen { get; set; }
	}
}
