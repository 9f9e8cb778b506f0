/*
 * Pairs a value with a name, either given directly or taken from a property lambda, whose name
 * comes from CSUtils.PN and whose value comes from compiling and invoking the lambda once.
 */
using System;
using System.Linq.Expressions;

using Else.Base.Utils;

namespace Else.Model.WohnsitzRechner
{
    public class NameValuePair<T>
    {
        public NameValuePair(string name, T value)
        {
            Name = name;
            Value = value;
        }

        public NameValuePair(Expression<Func<T>> property)
        {
            Name = CSUtils.PN<T>(property);

            Func<T> func = property.Compile();
            Value = func();
        }

		public string Name { get; set; }
		public T Value { get; set; }
	}
}
