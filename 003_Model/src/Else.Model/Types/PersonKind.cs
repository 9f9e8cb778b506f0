namespace Else.Model.Types
{
	/// <summary>
	/// Valid types of person to security declaration.
	/// </summary>
	public enum PersonKind
	{
		/// <summary>
		/// Undefined security declaration form.
		/// </summary>
		Undefined,

		/// <summary>
		/// Betroffene Person (required contact person).
		/// </summary>
		BP,

		/// <summary>
		/// Mit Betroffener Person (total or partial partner in the same domestic arrangement, but otherwise unrelated).
		/// </summary>
		MbP,

		/// <summary>
		/// Parent (biological or legal parent).
		/// </summary>
		Parents,

		/// <summary>
		/// Other (Third Party).
		/// </summary>
		Other
	}
}
