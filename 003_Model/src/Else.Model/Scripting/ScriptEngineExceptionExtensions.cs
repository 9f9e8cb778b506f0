/*
 * Turns a ClearScript error into readable text. Each location marker in the error details is
 * rewritten into row, column and the source token found at that place. GetError needs the exact
 * script text the engine ran, otherwise the row and column point into the wrong text.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.ClearScript;

namespace Else.Model.Scripting
{
    public static class ScriptEngineExceptionExtensions
    {
        private static readonly string rxLocation = @"at\s+\(\[(?<symbol>.+)\]\:(?<line>\d+)\:(?<column>\d+)\)";

        /// <summary>
        /// Falls back to the plain message when the engine gave no details. Otherwise every match
        /// of rxLocation is replaced through ReplaceLocation.
        /// </summary>
        public static string GetError(this ScriptEngineException ex, string text)
        {
            if (string.IsNullOrEmpty(ex.ErrorDetails))
            {
                return ex.Message;
            }
            return Regex.Replace(ex.ErrorDetails, rxLocation, m => ReplaceLocation(text, m));
        }

        private static string ReplaceLocation(string text, Match m)
        {
            StringBuilder sb = new StringBuilder();

            string symbol = m.Groups["symbol"]?.Value;
            int.TryParse(m.Groups["line"].Value, out int row);
            int.TryParse(m.Groups["column"].Value, out int column);
            var lines = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

            sb.Append("at ");
            // The symbol is omitted when it is empty or the literal unknown, leaving just the
            // position and token.
            if (!string.IsNullOrEmpty(symbol) && "unknown" != symbol)
            {
                sb.Append("'" + symbol + "' ");
            }

            var srcLine = lines[row - 1];

            sb.Append($"[{row}:{column}] '");
            for (int i = column; i < srcLine.Length; i++) 
            {
                if (char.IsWhiteSpace(srcLine[i]))
                    break;

                sb.Append(srcLine[i]);
            }

            sb.Append("'");

            return sb.ToString();
        }
    }
}
