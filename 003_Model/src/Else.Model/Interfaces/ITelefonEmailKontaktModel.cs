using Else.Base.Model;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Represents a interface of contact data (telephone, e-mail, etc.).
	/// </summary>
	public interface ITelefonEmailKontaktModel : IModel, ICopyProperties
	{
		/// <summary>
		/// Identifiy the optional time of day for reaching the subject (case job).
		/// </summary>
		string UhrzeitVonBisBeruf { get; set; }

		/// <summary>
		/// Identifiy the (optional) telephone number of the subject (case job).
		/// </summary>
		string TelefonnummerBeruf { get; set; }

		/// <summary>
		/// Identifiy the (optional) mobile phone number of the subject (case job).
		/// </summary>
		string MobilfunknummerBeruf { get; set; }

		/// <summary>
		/// Identifiy the (optional) e-mail of the subject (case job).
		/// </summary>
		string EmailBeruf { get; set; }

		/// <summary>
		/// Identifiy the optional time of day for reaching the subject (case private).
		/// </summary>
		string UhrzeitVonBisPrivat { get; set; }

		/// <summary>
		/// Identifiy the (optional) telephone number of the subject (case private).
		/// </summary>
		string TelefonnummerPrivat { get; set; }

		/// <summary>
		/// Identifiy the (optional) mobile phone number of the subject (case private).
		/// </summary>
		string MobilfunknummerPrivat { get; set; }

		/// <summary>
		/// Identifiy the main personal (private) e-mail of the subject (case private).
		/// </summary>
		string EmailPrivat { get; set; }

		/// <summary>
		/// Identifiy the a comma separated (but simple comma separated, escape commas not yet implemented) list of further private e-mail addresses (case private).
		/// </summary>
		string WeitereEmailPrivat { get; set; }
	}
}
