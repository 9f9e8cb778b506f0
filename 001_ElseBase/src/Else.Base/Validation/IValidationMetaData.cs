using System;

namespace Else.Base.Validation
{
	/// <summary>
	/// types info for validators
	/// </summary>
	public interface IValidationMetaData
	{
		/// <summary>
		/// model type 
		/// </summary>
		Type ModelType { get; }

		/// <summary>
		/// validator
		/// </summary>
		Type ValidatorType { get; }
	}
}
