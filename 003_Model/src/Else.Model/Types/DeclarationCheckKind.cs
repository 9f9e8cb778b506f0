namespace Else.Model.Types
{
	/// <summary>
	/// Valid check types of security declaration.
	/// </summary>
	public enum DeclarationCheckKind
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Undefined,

		/// <summary>
		/// Ü1 SÜ1
		/// </summary>
		Ue1,

		/// <summary>
		/// Ü2 SaboG
		/// </summary>
		Ue2Sabotage,

		/// <summary>
		/// Ü2 SÜ3
		/// </summary>
		Ue2,

		/// <summary>
		/// Ergaenzende Angabe zu Ü2 SÜ3
		/// </summary>
		Ue2Erg,

		/// <summary>
		/// Ü3 SÜ3
		/// </summary>
		Ue3,

		/// <summary>
		/// Ergaenzende Angabe zu Ü3 SÜ3
		/// </summary>
		Ue3Erg,

		/// <summary>
		/// Ü3 SÜ3IE
		/// </summary>
		Ue3IE
	}
}
