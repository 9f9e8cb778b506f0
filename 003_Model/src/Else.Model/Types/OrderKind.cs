namespace Else.Model.Types
{
	/// <summary>
	/// Valid modi of security declaration.
	/// </summary>
	public enum OrderKind
	{
		/// <summary>
		/// Undefined is 0, the default. The other names pair an order kind with a form number.
		/// </summary>
		Undefined,
		FromSecurityDeclaration,
		NewOrderC5,
		NewPostReportC11,
		NewRequestC1,
		NewRequestC4
	}
}
