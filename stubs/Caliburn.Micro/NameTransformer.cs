// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Caliburn.Micro
{
    /// <summary>
    /// Turns a type name into candidate names by regular-expression rules. A rule applies when
    /// its pattern matches the whole name; its replacement may use the pattern's named groups
    /// (e.g. "${basename}"). Rules give their candidates in the order they were added.
    /// </summary>
    public class NameTransformer
    {
        private readonly List<KeyValuePair<Regex, string>> rules = new List<KeyValuePair<Regex, string>>();

        public void AddRule(string replacePattern, string replaceValue)
        {
            var regex = new Regex("^(?:" + replacePattern + ")$", RegexOptions.Compiled);
            rules.Add(new KeyValuePair<Regex, string>(regex, replaceValue));
        }

        internal IEnumerable<string> Transform(string source)
        {
            foreach (KeyValuePair<Regex, string> rule in rules)
            {
                if (rule.Key.IsMatch(source))
                {
                    yield return rule.Key.Replace(source, rule.Value);
                }
            }
        }
    }
}
