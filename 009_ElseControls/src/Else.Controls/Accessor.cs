/*
 * Invokes an instance method by name through reflection, reaching public and non-public members,
 * so callers can run protected methods of another object. CallAction discards the result and
 * CallFunction casts it to TR.
 */
using System;
using System.Reflection;

namespace Else.Controls
{
    public static class Accessor
    {
        public static void CallAction(object target, string actionName, params object[] args)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            // An empty name is rejected with the same ArgumentNullException as a null one.
            if (string.IsNullOrEmpty(actionName)) throw new ArgumentNullException(nameof(actionName));
            Type type = target.GetType();
            // Only instance methods are searched. If more than one overload carries the name,
            // GetMethod throws AmbiguousMatchException rather than choosing one.
            var actionInfo = type.GetMethod(actionName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (actionInfo == null)
                throw new NotImplementedException($"class '{type.Name}' does not support action '{actionName}'.");
            // args must match the parameter list in count and type. An exception raised inside the
            // method arrives wrapped in TargetInvocationException.
            actionInfo.Invoke(target, args);
        }

        public static TR CallFunction<TR>(object target, string functionName, params object[] args)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (string.IsNullOrEmpty(functionName)) throw new ArgumentNullException(nameof(functionName));
            Type type = target.GetType();
            var functionInfo = type.GetMethod(functionName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (functionInfo == null)
                throw new NotImplementedException($"class '{type.Name}' does not support function '{functionName}'.");
            // If TR does not fit the returned object, this cast throws InvalidCastException.
            return (TR)functionInfo.Invoke(target, args);
        }
    }
}
