using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Else.Base.Utils
{
    /// <summary>
    /// Context of an IsEmpty check of a model: evaluates a property and tests it for emptiness.
    /// </summary>
    public class EmptyCheckContext
    {
        private readonly Dictionary<MemberInfo, Delegate> overwrittenChecks = new Dictionary<MemberInfo, Delegate>();

        public bool CheckEmpty<T>(Expression<Func<T>> property, Func<T, bool> isEmpty)
        {
            if (overwrittenChecks.TryGetValue(property.GetMemberInfo(), out Delegate check))
            {
                isEmpty = (Func<T, bool>)check;
            }

            return isEmpty(property.Compile()());
        }

        /// <summary>
        /// Replaces the emptiness test of a property for the checks made with this context
        /// (e.g. a text the program filled in itself counts as empty).
        /// </summary>
        public void OverwriteCheck<T>(Expression<Func<T>> property, Func<T, bool> isEmpty)
        {
            overwrittenChecks[property.GetMemberInfo()] = isEmpty;
        }
    }
}
