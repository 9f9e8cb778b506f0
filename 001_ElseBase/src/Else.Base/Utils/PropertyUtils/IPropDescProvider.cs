namespace Else.Base.Utils.PropertyUtils {
	/// <summary>
	/// provider for property descriptors
	/// </summary>
	public interface IPropDescProvider {

		/// <summary>
		/// get property descriptor
		/// </summary>
		IPropDesc GetPropertyDescriptor(object rootTarget, out object target);

	}
}
