using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Else.Base.Utils
{
    /// <summary>
    /// Small helpers used all over the program: property names from expressions, string joins,
    /// default values, and the public key the program's assemblies are signed with.
    /// </summary>
    public static class CSUtils
    {
        /// <summary>The public key of the program's strong-name key (the plug-ins must carry it).</summary>
        public static byte[] OwnPublicKey => typeof(CSUtils).Assembly.GetName().GetPublicKey();

        /// <summary>The member an expression such as () => x.P or x => x.P names.</summary>
        public static MemberInfo GetMemberInfo(this Expression expression)
        {
            switch (expression)
            {
                case LambdaExpression lambda: return GetMemberInfo(lambda.Body);
                case UnaryExpression unary: return GetMemberInfo(unary.Operand);
                case MemberExpression member: return member.Member;
                case MethodCallExpression call: return call.Method;
                default: throw new ArgumentException("Expression names no member: " + expression);
            }
        }

        /// <summary>Property name: CSUtils.PN(() => this.Name) is "Name".</summary>
        public static string PN<TProperty>(Expression<Func<TProperty>> property)
        {
            return property.GetMemberInfo().Name;
        }

        /// <summary>Property name of a type's property: CSUtils.TPN&lt;T&gt;(x => x.Name) is "Name".</summary>
        public static string TPN<T>(Expression<Func<T, object>> property)
        {
            return property.GetMemberInfo().Name;
        }

        public static string TPN<T, TProperty>(Expression<Func<T, TProperty>> property)
        {
            return property.GetMemberInfo().Name;
        }

        /// <summary>Joins the parts that are not empty.</summary>
        public static string Join(string separator, params string[] parts)
        {
            return Join(separator, (IEnumerable<string>)parts);
        }

        public static string Join(string separator, IEnumerable<string> parts)
        {
            return string.Join(separator, parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        /// <summary>Joins the parts that are not empty, the last two with lastSeparator: "a, b oder c".</summary>
        public static string Concat(string separator, string lastSeparator, params string[] parts)
        {
            var list = parts.Where(p => !string.IsNullOrEmpty(p)).ToList();
            if (list.Count < 2)
            {
                return string.Join("", list);
            }

            return string.Join(separator, list.Take(list.Count - 1)) + " " + lastSeparator + " " + list.Last();
        }

        /// <summary>The assembly's informational version (AssemblyInformationalVersionAttribute).</summary>
        public static string GetInformationalVersion(this Assembly assembly)
        {
            return assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        }

        public static object GetDefault(Type type)
        {
            return type != null && type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>Trims every line of a text and drops the empty lines at its start and end.</summary>
        public static string TrimLines(string text)
        {
            if (text == null)
            {
                return null;
            }

            var lines = text.Replace("\r\n", "\n").Split('\n').Select(l => l.Trim()).ToList();
            return string.Join(Environment.NewLine, lines.SkipWhile(string.IsNullOrEmpty).Reverse().SkipWhile(string.IsNullOrEmpty).Reverse());
        }
    }
}
