namespace Else.Model.Types
{
	/// <summary>
	/// Valid types of person to security declaration.
	/// </summary>
	public enum DeclarationPersonKind
	{
		/// <summary>
		/// Undefined declaration person type.
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Freiwilliger Wehrdienst Leistender (military personell) Typ BP.
		/// </summary>
		VoluntaryMilitaryService = 1,

		/// <summary>
		/// Soldat auf Zeit (military personell) Typ BP.
		/// </summary>
		Soldier = 2,

		/// <summary>
		/// Angestellter (employee) Typ MbP.
		/// </summary>
		EmployeeOrOfficial = 3,

		/// <summary>
		/// Andere (third party) Typ BP.
		/// </summary>
		Other = 4,

		/// <summary>
		/// MAD Angestellter (employee) Typ BP.
		/// </summary>
		MADEmployee = 5,

		/// <summary>
		/// Fortsetzung (dauerhaft) Wehrdienst Leistender (military personell) Typ BP.
		/// </summary>
		BasicMilitaryService = 6
	}
}
