namespace Else.Model.Types
{
	/// <summary>
	/// Valid final states for closed procedures represented by value of 'action' attribute in 'caseB' case in core-2.0.xsd.
	/// </summary>
	public enum Verfahrensabschluss
	{
		/// <summary>
		/// Enum values and PZDId ids are both set explicitly, and they agree from 0 to 3.
		/// </summary>
		[PZDId(0)]
		Undefined,

		/// <summary>
		/// 5530 - ..-verfahren ohne/gegen Aufla/Weisung eingestellt.
		/// </summary>
		[PZDId(1)]
		Einstellung = 1,

		/// <summary>
		/// 5610 - Strafbefehl.
		/// </summary>
		[PZDId(2)]
		Strafbefehl = 2,

		/// <summary>
		/// 5715 - Abschluss nach ... streitiger Verhandlung.
		/// </summary>
		[PZDId(3)]
		Urteil = 3
	}
}
