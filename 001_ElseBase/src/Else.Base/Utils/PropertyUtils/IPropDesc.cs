using System;
using System.Reflection;

namespace Else.Base.Utils.PropertyUtils {
	/// <summary>
	/// property description
	/// </summary>
	public interface IPropDesc {

		/// <summary>
		/// name of property
		/// </summary>
		string PropertyName { get; }

		/// <summary>
		/// type of target
		/// </summary>
		Type TargetType { get; }

		/// <summary>
		/// get target property
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		object GetPropertyValue(object target);

		/// <summary>
		/// value getter
		/// </summary>
		Func<object, PropertyInfo, object> ValueGetter { get; set; }

		/// <summary>
		/// set property
		/// </summary>
		void SetPropertyValue(object target, object value);

		/// <summary>
		/// value setter
		/// </summary>
		Action<object, PropertyInfo, object> ValueSetter { get; set; }

		/// <summary>
		/// apply action on target, when valid
		/// (TT = target.Type, TP = property.Type)
		/// </summary>
		void Apply<TT, TP>(object target, Action<TT, TP> action);

	}
}
