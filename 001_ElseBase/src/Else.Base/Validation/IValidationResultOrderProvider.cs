using System;

namespace Else.Base.Validation
{
	/// <summary>
	/// provider for order key of validation result
	/// </summary>
	public interface IValidationResultOrderProvider
	{
		/// <summary>
		/// order key of result
		/// </summary>
		int GetValidationResultOrder(Type type, string propertyName);
	}
}
