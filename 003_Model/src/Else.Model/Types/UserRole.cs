namespace Else.Model.Types
{
	/// <summary>
	/// Valid roles of using Else.
	/// </summary>
	public enum UserRole
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Undefinded,

		/// <summary>
		/// The betroffene Bediensteter.
		/// </summary>
		BP,

		/// <summary>
		/// The Sicherheitsbeauftragte.
		/// </summary>
		SiBe
	}
}
