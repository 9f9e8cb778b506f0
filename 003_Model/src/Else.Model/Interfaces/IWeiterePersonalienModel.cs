using Else.Base.Model;
using Else.Model.Models;
using System.Collections.Generic;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Further persons section. Entfaellt is kept separately from the WeiterePersonen list, so an
	/// empty list and a section marked as not required are two different states.
	/// </summary>
	public interface IWeiterePersonalienModel : IModel, ICopyProperties
	{
		/// <summary>
		/// Identify whether the personal data section is not required.
		/// </summary>
		System.Nullable<bool> Entfaellt { get; set; }

		/// <summary>
		/// Identify a list of further persons.
		/// </summary>
		List<WeiterePersonModel> WeiterePersonen { get; set; }
	}
}
