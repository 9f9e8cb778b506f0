/*
 * Holds a text evaluation result; equality uses the base check for the same type and an equal
 * value.
 */
using Else.Base.Types;

namespace Else.Model.WohnsitzRechner
{
    public class ParameterTextResult : ParameterResult
    {
        public ParameterTextResult(string text)
          : base(text)
        {
        }

        protected override bool IsEqualTo(ParameterResult other, System.Collections.Generic.List<string> diffFieldNames = null)
        {
            return base.IsEqualTo(other, diffFieldNames);
        }

        public override string ToString(Date? geburtstag, Date heute)
        {
            string resultado = "";
            // A null text prints as null, and the two date arguments are not used.
            resultado = $"Text: '{(base.Value == null ? "null" : base.Value)}'; ({this.Source.ToString()})";
            return resultado;
        }
    }
}
