namespace Else.Model.Types
{
	/// <summary>
	/// Valid modi of security declaration.
	/// </summary>
	public enum DeclarationModus
	{
		/// <summary>
		/// First member, so it is the default (0) value of the enum.
		/// </summary>
		Undefined,
		First,
		Repeated,
		Actualized,
		Nachbericht
	}
}
