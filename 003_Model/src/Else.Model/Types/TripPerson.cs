namespace Else.Model.Types
{
	/// <summary>
	/// Valid person kinds taking a trip.
	/// </summary>
	public enum TripPerson
	{
		/// <summary>
		/// Both covers requester and partner together. Undefined is 0, the default.
		/// </summary>
		Undefined,

		/// <summary>
		/// Antragsteller
		/// </summary>
		Requester,

		/// <summary>
		/// Partner
		/// </summary>
		Partner,

		/// <summary>
		/// Beide
		/// </summary>
		Both
	}
}
