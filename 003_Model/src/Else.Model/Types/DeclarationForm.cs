namespace Else.Model.Types
{
	/// <summary>
	/// Valid forms of security declaration.
	/// </summary>
	public enum DeclarationForm
	{
		/// <summary>
		/// Undefined security declaration form.
		/// </summary>
		Undefined,

		/// <summary>
		/// C5 for first time or repeated inspections.
		/// </summary>
		C5_FirstOrRepeated,

		/// <summary>
		/// C11 for actualization inspections.
		/// </summary>
		C11_Actualized
	}
}
