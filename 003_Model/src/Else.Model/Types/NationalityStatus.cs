namespace Else.Model.Types
{
	/// <summary>
	/// Valid nationality states.
	/// </summary>
	public enum NationalityStatus
	{
		/// <summary>
		/// Undefined maps to PZDId 3, and Currently maps to 0.
		/// </summary>
		[PZDId(3)]
		Undefined,

		/// <summary>
		/// Aktuelle
		/// </summary>
		[PZDId(0)]
		Currently,

		/// <summary>
		/// Frühere
		/// </summary>
		[PZDId(1)]
		Formerly,

		/// <summary>
		/// Unbekannte
		/// </summary>
		[PZDId(2)]
		Unknown
	}
}
