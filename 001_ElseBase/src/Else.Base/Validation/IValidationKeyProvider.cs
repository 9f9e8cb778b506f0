namespace Else.Base.Validation
{
	/// <summary>
	/// key for validator
	/// </summary>
	public interface IValidationKeyProvider
	{
		/// <summary>
		/// key
		/// </summary>
		string ValidationKey { get; }
	}
}
