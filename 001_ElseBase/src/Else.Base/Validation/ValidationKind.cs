namespace Else.Base.Validation
{
	/// <summary>
	/// types of failure messages
	/// </summary>
	public enum ValidationKind
	{
		/// <summary>Validation Error</summary>
		Error,
		/// <summary>Validation Warning</summary>
		Warning
	}
}
