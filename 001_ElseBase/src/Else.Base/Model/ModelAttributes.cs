using System;
using System.Reflection;

namespace Else.Base.Model
{
    /// <summary>
    /// Display name of a model class or property, looked up by ResourceKey in the program's
    /// resources (Resources is set by Else.ResourceLib's ResourceManager.InitDisplayNameResources).
    /// </summary>
    public class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public static System.Resources.ResourceManager Resources { get; set; }

        public string ResourceKey { get; set; }

        public bool UseParentModelAsDisplayFormatArgument { get; set; }

        public override string DisplayName => GetText(ResourceKey) ?? base.DisplayName;

        private static string GetText(string resourceKey)
        {
            return resourceKey == null ? null : Resources?.GetString(resourceKey);
        }

        /// <summary>The display name of a model class; an instance may name its own resource key.</summary>
        public static string GetLocalizedClassName(Type type, object instance)
        {
            string key = (instance as IDynamicDisplayClassNameProvider)?.GetDisplayClassNameResourceKey()
                ?? type.GetCustomAttribute<DisplayNameAttribute>(true)?.ResourceKey;
            return GetText(key) ?? type.Name;
        }

        public static string GetLocalizedPropertyName(Type type, string propertyName)
        {
            var attribute = type.GetProperty(propertyName)?.GetCustomAttribute<DisplayNameAttribute>(true);
            return GetText(attribute?.ResourceKey) ?? propertyName;
        }
    }

    /// <summary>The page or sub-group (a PropertyGroupKey) a property belongs to.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = true)]
    public class PropertyGroupAttribute : Attribute
    {
        public object Key { get; set; }
    }

    /// <summary>Marks a model that gets a view model.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ViewModelAttribute : Attribute
    {
    }

    /// <summary>How the view models and the copying of models treat a property.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ViewModelPropertyAttribute : Attribute
    {
        public bool Ignore { get; set; }

        public bool DoNotCopy { get; set; }

        public bool ValidateCollectionOnChange { get; set; }

        public string CopyRedirectTo { get; set; }
    }

    /// <summary>Marks a model item that a view item wraps.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ViewItemAttribute : Attribute
    {
    }

    /// <summary>Excludes a property from the validation walk.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyValidationAttribute : Attribute
    {
        public bool Ignore { get; set; }
    }

    /// <summary>Trace of ModelUtils.CopyModelProperties.</summary>
    public class CopyModelPropertiesDumper
    {
        public void WriteLine(string format, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(format, args));
        }
    }
}
