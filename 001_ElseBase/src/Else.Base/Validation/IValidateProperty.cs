using System;
using System.Collections;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Else.Base.Validation
{
	/// <summary>
	/// property validation
	/// </summary>
	public interface IValidateProperty : INotifyDataErrorInfo
	{
		/// <summary>
		/// validate self
		/// </summary>
		ValidationResult ValidateModel();

		/// <summary>
		/// validate single property
		/// </summary>
		ValidationResult ValidateProperty<TProperty>(Expression<Func<TProperty>> property);

		/// <summary>
		/// validate single property
		/// </summary>
		ValidationResult ValidateProperty(string propertyName);

		/// <summary>
		/// call property error notification
		/// </summary>
		void NotifyOnErrorsChanged<TProperty>(Expression<Func<TProperty>> property);

		/// <summary>
		/// call property error notification
		/// </summary>
		void NotifyOnErrorsChanged(string propertyName);

		/// <summary>
		/// call property error notification
		/// </summary>
		void NotifyOnErrorsChanged<TProperty>(Expression<Func<TProperty>> property,
			bool hasErrorsPropertyChanged, bool errorCountChanged);
		
		/// <summary>
		/// call property error notification
		/// </summary>
		void NotifyOnErrorsChanged(string propertyName,
			bool hasErrorsPropertyChanged, bool errorCountChanged);

		/// <summary>
		/// errors count of all properties
		/// </summary>
		int ErrorCount { get; }

		/// <summary>
		/// sort errors 
		/// </summary>
		IEnumerable AllErrorsSorted { get; }

		/// <summary>
		/// all current errors (of all properties)
		/// </summary>
		IEnumerable AllErrors { get; }

		/// <summary>
		/// retrieve validation result
		/// </summary>
		ValidationResult GetValidationResult(string propertyName);

	}
}
