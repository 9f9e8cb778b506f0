/*
 * Holds an optional integer evaluation result, compared like any ParameterResult and described as
 * text with its value and source.
 */
using Else.Base.Types;

namespace Else.Model.WohnsitzRechner
{
    public class ParameterIntResult : ParameterResult
    {
        public ParameterIntResult(int? value)
          : base((object)value)
        {
        }

        protected override bool IsEqualTo(ParameterResult other, System.Collections.Generic.List<string> diffFieldNames = null)
        {
            return base.IsEqualTo(other, diffFieldNames);
        }

        public override string ToString(Date? geburtstag, Date heute)
        {
            // The boxed value converts back to int?, and an empty one prints as null.
            int? nullable = (int?)Value;
            return $"Integer: '{(nullable.HasValue ? nullable.Value.ToString() : "null")}'; ({this.Source.ToString()})";
        }
    }
}
