using System;

namespace Else.Base.Utils
{
    /// <summary>
    /// A value created by its factory on first use.
    /// </summary>
    public class DelayedInitValue<T>
    {
        private readonly Lazy<T> value;

        public DelayedInitValue(Func<T> factory)
        {
            value = new Lazy<T>(factory);
        }

        public T Value => value.Value;
    }
}
