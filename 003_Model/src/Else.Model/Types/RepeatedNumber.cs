namespace Else.Model.Types
{
	/// <summary>
	/// Security declaration repeated types.
	/// </summary>
	/// <remarks>
	/// Represents the repeated property in C5 header (core namespace).
	/// </remarks>
	public enum RepeatedNumber
	{
		/// <summary>
		///  Special text for either ActualizedInspection or UnknownRepeatedType.
		/// </summary>
		Undefined = -1,

		/// <summary>
		/// Wiederholungsüberprüfung - Erweiterte (Stufe 2) (no antecedents).
		/// formerly: WiederholungspruefungParagraph 13I.
		/// </summary>
		Nr_2702 = 0,

		/// <summary>
		/// Wiederholungsüberprüfung - Erweiterte (Stufe 2) (with antecedents)
		/// formerly: WiederholungspruefungParagraph 13II.
		/// </summary>
		Nr_2703 = 1,

		/// <summary>
		/// Wiederholungsüberprüfung - Einfache (Stufe 1)
		/// formerly: WiederPrEinfach.
		/// </summary>
		Nr_2709 = 2,
	}
}
