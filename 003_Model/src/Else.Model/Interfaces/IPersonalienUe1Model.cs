using Else.Base.Model;

namespace Else.Model.Interfaces
{
	/// <summary>
	/// Represents a interface of personal data (first name, name, etc.) of the total relative.
	/// </summary>
	public interface IPersonalienUe1Model : IPersonalienbPmbPCommonModel
	{
		/// <summary>
		/// Identify a amount of children.
		/// </summary>
		System.Nullable<int> AnzahlKinder { get; set; }
	}
}
