namespace Else.Model.Types
{
	/// <summary>
	/// Valid name kinds.
	/// </summary>
	public enum NameKind
	{
		/// <summary>
		/// Undefined maps to PZDId 10 and Born to 1. The ids do not follow the declaration order.
		/// </summary>
		[PZDId(10)]
		Undefined,

		/// <summary>
		/// Geborene/r
		/// </summary>
		[PZDId(1)]
		Born,

		/// <summary>
		/// Geschiedene/r
		/// </summary>
		[PZDId(12)]
		Divorced,

		/// <summary>
		/// Verwitwete/r
		/// </summary>
		[PZDId(13)]
		Widowed,

		/// <summary>
		/// Sonstige (e.g. Künstlername)
		/// </summary>
		[PZDId(14)]
		Other
	}
}
