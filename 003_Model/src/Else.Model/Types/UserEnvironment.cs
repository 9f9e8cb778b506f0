namespace Else.Model.Types
{
	/// <summary>
	/// Valid user environemnts.
	/// </summary>
	public enum UserEnvironment
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Undefinded,

		/// <summary>
		/// Für MAD.
		/// </summary>
		MAD,

		/// <summary>
		/// Für EVVATO.
		/// </summary>
		EVVATO,

		/// <summary>
		/// Andere.
		/// </summary>
		Other
	}
}
