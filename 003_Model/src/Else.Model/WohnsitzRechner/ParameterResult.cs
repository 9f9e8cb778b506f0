using Else.Base.Types;

namespace Else.Model.WohnsitzRechner
{
    /// <summary>
    /// Value is set only by the constructor, while Source can be changed later.
    /// </summary>
    public abstract class ParameterResult
    {
        public ParameterResult(object value)
        {
            this.Value = value;
        }
        /// <summary>
        /// Der Wert des Auswertungsergebnisses.
        /// </summary>
        public object Value { get; private set; }

        public ParameterResultSource Source { get; set; }

        /// <summary>
        /// Prüft, ob die beiden ParameterResult-Referenzen inhaltlich gleich sind
        /// </summary>
        /// <param name="result1"></param>
        /// <param name="result2"></param>
        /// <param name="diffFieldNames"></param>
        /// <returns></returns>
        public static bool AreEqual(ParameterResult result1, ParameterResult result2, System.Collections.Generic.List<string> diffFieldNames = null)
        {
            // Both null counts as equal and exactly one null as different; otherwise the first
            // result decides.
            if (result1 == null && result2 == null)
                return true;
            if ((result1 == null && result2 != null) || (result1 != null && result2 == null))
                return false;
            return result1.IsEqualTo(result2, diffFieldNames);
        }

        /// <summary>
        /// Prüft auf inhaltliche Gleichheit
        /// </summary>
        /// <param name="other"></param>
        /// <param name="diffFieldNames"></param>
        /// <returns></returns>
        protected virtual bool IsEqualTo(ParameterResult other, System.Collections.Generic.List<string> diffFieldNames = null)
        {
            // The runtime types must match, so ParameterIntResult(5) and ParameterTextResult("5")
            // differ. diffFieldNames is not filled here.
            return other != null && other.GetType().Equals(this.GetType()) && object.Equals(this.Value, other.Value);
        }

        /// <summary>
        /// Liefert eine Beschreibung
        /// </summary>
        /// <param name="geburtstag"></param>
        /// <param name="heute"></param>
        /// <returns></returns>
        public virtual string ToString(Date? geburtstag, Date heute)
        {
            // The base type has no description and returns an empty string.
            return "";
        }
    }
}
