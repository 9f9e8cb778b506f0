using System;
using System.Reflection;

using Else.Base.Model;

namespace Else.Base.Validation
{
	/// <summary>
	/// model validator
	/// </summary>
	public interface IValidator
	{

		/// <summary>
		/// handler for errors of properties
		/// </summary>
		Action<ValidationResult> PropertyErrorsHandler { get; set; }

		/// <summary>
		/// add assembly with validators used by the validator
		/// </summary>
		void AddValidationAssembly(Assembly assembly);

		/// <summary>
		/// validate property
		/// </summary>
		ValidationResult ValidateProperty<T, TProperty>(T instance,
			System.Linq.Expressions.Expression<Func<TProperty>> property);

		/// <summary>
		/// validate property
		/// </summary>
		ValidationResult ValidateProperty<T>(T instance, string propertyName);

		/// <summary>
		/// validate model
		/// </summary>
		ValidationResult ValidateObject<T>(T instance);

		/// <summary>
		/// validate model
		/// </summary>
		ValidationResult ValidateModel<T>(T model,
			Func<System.Reflection.PropertyInfo, bool> includeCollection = null)
			where T : IModel;

		/// <summary>
		/// validate model with properties of given group key
		/// </summary>
		ValidationResult ValidateModelProperties<T>(T model, object propertyGroupKey)
			where T : IModel;

	}
}
