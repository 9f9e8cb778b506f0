namespace Else.Model.Types
{
	/// <summary>
	/// Valid relations of a child to the subject of the security declaration.
	/// </summary>
	public enum ChildRelation
	{
		/// <summary>
		/// PZDId values 0 to 5 follow the declaration order here. Other enums, such as NameKind, do
		/// not, so read ids through the attribute.
		/// </summary>
		[PZDId(0)]
		Undefined,

		/// <summary>
		/// Natürliches Kind
		/// </summary>
		[PZDId(1)]
		Natural,

		/// <summary>
		/// Adoptiertes Kind
		/// </summary>
		[PZDId(2)]
		Adopted,

		/// <summary>
		/// Stiefkind
		/// </summary>
		[PZDId(3)]
		Stepchild,

		/// <summary>
		/// Pflegekind
		/// </summary>
		[PZDId(4)]
		Fosterchild,

		/// <summary>
		/// Sonstige
		/// </summary>
		[PZDId(5)]
		Other
	}
}
