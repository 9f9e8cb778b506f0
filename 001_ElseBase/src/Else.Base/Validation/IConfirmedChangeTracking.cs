namespace Else.Base.Validation
{
	/// <summary>
	/// interface for tracking confirmation
	/// </summary>
	public interface IConfirmedChangeTracking
	{
		/// <summary>
		/// on confirmed (unconfirmed) changed (e.g. set) 
		/// </summary>
		void OnConfirmedChanged(ValidationFailure vf, bool value);
	}
}
