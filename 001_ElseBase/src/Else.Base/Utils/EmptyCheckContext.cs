using System;
using System.Linq.Expressions;

namespace Else.Base.Utils
{
    /// <summary>
    /// Context of an IsEmpty check of a model: evaluates a property and tests it for emptiness.
    /// </summary>
    public class EmptyCheckContext
    {
        public bool CheckEmpty<T>(Expression<Func<T>> property, Func<T, bool> isEmpty)
        {
            return isEmpty(property.Compile()());
        }
    }
}
