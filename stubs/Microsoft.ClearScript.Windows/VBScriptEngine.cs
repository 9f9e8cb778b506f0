// Stands in for the Windows-only VBScriptEngine of Microsoft.ClearScript (ClearScript.Windows),
// written from the program's callers; not the library's code.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Microsoft.ClearScript.Windows
{
    /// <summary>
    /// Runs the small part of VBScript that the program's parameter file uses: Execute takes
    /// Function blocks whose lines are assignments or one-line If..Then; Evaluate takes an
    /// expression with Or, And, Not, =, &lt;&gt;, &lt;, &gt;, &lt;=, &gt;=, parentheses, the literals
    /// True/False/numbers/strings, function calls and properties or fields of host objects.
    /// Names are not case-sensitive; an unknown name is Empty (Undefined.Value).
    /// </summary>
    public class VBScriptEngine
    {
        /// <summary>
        /// Any character outside these tokens, such as +, -, *, /, &amp;, a ':' separator or a '
        /// comment, makes Tokenize throw a syntax error, though VBScript accepts them.
        /// </summary>
        private static readonly Regex TokenRx = new Regex(@"\s*(""(?:[^""]|"""")*""|\d+(?:\.\d+)?|[A-Za-z_]\w*|<>|<=|>=|[=<>().,])", RegexOptions.Compiled);

        private readonly Dictionary<string, object> globals = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Function> functions = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);

        public VBScriptEngine()
        {
            Script = new Globals(globals);
        }

        /// <summary>The global variables: engine.Script.x = value.</summary>
        public dynamic Script { get; }

        public void AddHostObject(string itemName, object target)
        {
            globals[itemName] = target;
        }

        public void Execute(string code)
        {
            Function function = null;
            // Lines run as they are read, so a function called above its Function line is not
            // found yet; VBScript compiles the whole script first and makes every function visible
            // from the start.
            foreach (string line in code.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                List<string> tokens = Tokenize(line);
                if (Is(tokens, 0, "Function"))
                {
                    int close = tokens.IndexOf(")");
                    function = new Function { Parameters = tokens.Skip(3).Take(close - 3).Where(t => t != ",").ToList() };
                    functions[tokens[1]] = function;
                }
                else if (Is(tokens, 0, "End") && Is(tokens, 1, "Function"))
                {
                    function = null;
                }
                else if (function != null)
                {
                    function.Lines.Add(tokens);
                }
                else
                {
                    Run(tokens, globals);
                }
            }
        }

        public object Evaluate(string code)
        {
            return new Parser(this, Tokenize(code), globals).Whole();
        }

        private static bool Is(List<string> tokens, int index, string word)
        {
            return index < tokens.Count && string.Equals(tokens[index], word, StringComparison.OrdinalIgnoreCase);
        }

        private static List<string> Tokenize(string code)
        {
            var tokens = new List<string>();
            int position = 0;
            while (position < code.Length && code.Substring(position).Trim().Length > 0)
            {
                Match match = TokenRx.Match(code, position);
                if (!match.Success || match.Index != position)
                {
                    throw new ScriptEngineException("Syntax error: " + code.Substring(position).Trim());
                }

                tokens.Add(match.Groups[1].Value);
                position += match.Length;
            }

            return tokens;
        }

        // One statement: "name = expression" or "If expression Then statement".
        private void Run(List<string> tokens, Dictionary<string, object> variables)
        {
            // Only the one-line If works here: nothing after Then, or an Else or End If line, ends
            // in a syntax error, while VBScript accepts block If.
            if (Is(tokens, 0, "If"))
            {
                int then = tokens.FindIndex(t => string.Equals(t, "Then", StringComparison.OrdinalIgnoreCase));
                if (then < 0)
                {
                    throw new ScriptEngineException("Expected 'Then'");
                }

                if (Parser.ToBool(new Parser(this, tokens.GetRange(1, then - 1), variables).Whole()))
                {
                    Run(tokens.Skip(then + 1).ToList(), variables);
                }
            }
            else if (tokens.Count > 2 && tokens[1] == "=")
            {
                // Inside a function this writes to the call's own locals, so a global of that name
                // stays unchanged; in VBScript the assignment changes the global.
                variables[tokens[0]] = new Parser(this, tokens.Skip(2).ToList(), variables).Whole();
            }
            else
            {
                // Dim, Call, Exit Function or a bare procedure call all throw here, though they
                // are valid VBScript.
                throw new ScriptEngineException("Syntax error: " + string.Join(" ", tokens));
            }
        }

        private object Call(string name, List<object> arguments)
        {
            Function function = functions[name];
            if (function.Parameters.Count != arguments.Count)
            {
                throw new ScriptEngineException("Wrong number of arguments: '" + name + "'");
            }

            var variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { [name] = Undefined.Value };
            for (int i = 0; i < arguments.Count; i++)
            {
                // Arguments are copied into locals, so assigning to a parameter does not reach the
                // caller's variable, unlike VBScript's default ByRef.
                variables[function.Parameters[i]] = arguments[i];
            }

            function.Lines.ForEach(line => Run(line, variables));
            return variables[name];
        }

        private class Function
        {
            public List<string> Parameters;
            public readonly List<List<string>> Lines = new List<List<string>>();
        }

        private class Globals : DynamicObject
        {
            private readonly Dictionary<string, object> globals;

            public Globals(Dictionary<string, object> globals)
            {
                this.globals = globals;
            }

            public override bool TrySetMember(SetMemberBinder binder, object value)
            {
                globals[binder.Name] = value;
                return true;
            }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                return globals.TryGetValue(binder.Name, out result);
            }
        }

        // Recursive descent in VBScript's order: Or, And, Not, comparison, operand.
        private class Parser
        {
            private readonly VBScriptEngine engine;
            private readonly List<string> tokens;
            private readonly Dictionary<string, object> variables;
            private int position;

            public Parser(VBScriptEngine engine, List<string> tokens, Dictionary<string, object> variables)
            {
                this.engine = engine;
                this.tokens = tokens;
                this.variables = variables;
            }

            public object Whole()
            {
                object value = Expression();
                if (position < tokens.Count)
                {
                    throw new ScriptEngineException("Expected end of statement at '" + tokens[position] + "'");
                }

                return value;
            }

            private object Expression()
            {
                object value = And();
                while (Accept("Or"))
                {
                    object right = And();
                    value = Logic(value, right, (a, b) => a || b, (a, b) => a | b);
                }

                return value;
            }

            private object And()
            {
                object value = Not();
                while (Accept("And"))
                {
                    object right = Not();
                    value = Logic(value, right, (a, b) => a && b, (a, b) => a & b);
                }

                return value;
            }

            private object Not()
            {
                if (Accept("Not"))
                {
                    object value = Not();
                    return value is bool b ? (object)!b : ~ToInt(value);
                }

                return Comparison();
            }

            private object Comparison()
            {
                object value = Operand();
                string[] operators = { "=", "<>", "<", ">", "<=", ">=" };
                while (position < tokens.Count && operators.Contains(tokens[position]))
                {
                    string op = tokens[position++];
                    int compared = Compare(value, Operand());
                    value = op == "=" ? compared == 0 : op == "<>" ? compared != 0 : op == "<" ? compared < 0
                        : op == ">" ? compared > 0 : op == "<=" ? compared <= 0 : compared >= 0;
                }

                return value;
            }

            private object Operand()
            {
                if (position >= tokens.Count)
                {
                    throw new ScriptEngineException("Expected expression");
                }

                string token = tokens[position++];
                if (token == "(")
                {
                    object value = Expression();
                    Expect(")");
                    return value;
                }

                if (token.StartsWith("\""))
                {
                    return token.Substring(1, token.Length - 2).Replace("\"\"", "\"");
                }

                if (char.IsDigit(token[0]))
                {
                    return int.TryParse(token, out int number) ? number : (object)double.Parse(token, System.Globalization.CultureInfo.InvariantCulture);
                }

                if (string.Equals(token, "True", StringComparison.OrdinalIgnoreCase) || string.Equals(token, "False", StringComparison.OrdinalIgnoreCase))
                {
                    return string.Equals(token, "True", StringComparison.OrdinalIgnoreCase);
                }

                object result;
                if (engine.functions.ContainsKey(token))
                {
                    var arguments = new List<object>();
                    if (Accept("("))
                    {
                        while (!Accept(")"))
                        {
                            if (arguments.Count > 0)
                            {
                                Expect(",");
                            }

                            arguments.Add(Expression());
                        }
                    }

                    result = engine.Call(token, arguments);
                }
                else if (!variables.TryGetValue(token, out result) && !engine.globals.TryGetValue(token, out result))
                {
                    result = Undefined.Value;
                }

                while (Accept("."))
                {
                    result = Member(result, tokens[position++]);
                }

                return result;
            }

            private static object Member(object target, string name)
            {
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
                // Only public properties and fields are looked up, so host methods cannot be
                // called from script, unlike ClearScript.
                MemberInfo member = target?.GetType().GetMember(name, MemberTypes.Property | MemberTypes.Field, flags).FirstOrDefault();
                if (member == null || target is Undefined || member.IsDefined(typeof(NoScriptAccessAttribute), true))
                {
                    throw new ScriptEngineException("Object doesn't support this property or method: '" + name + "'");
                }

                return member is PropertyInfo property ? property.GetValue(target) : ((FieldInfo)member).GetValue(target);
            }

            private bool Accept(string token)
            {
                if (position < tokens.Count && string.Equals(tokens[position], token, StringComparison.OrdinalIgnoreCase))
                {
                    position++;
                    return true;
                }

                return false;
            }

            private void Expect(string token)
            {
                if (!Accept(token))
                {
                    throw new ScriptEngineException("Expected '" + token + "'");
                }
            }

            public static bool ToBool(object value)
            {
                return value is bool b ? b : ToDouble(value) != 0;
            }

            private static object Logic(object left, object right, Func<bool, bool, bool> logical, Func<int, int, int> bitwise)
            {
                return left is bool a && right is bool b ? logical(a, b) : (object)bitwise(ToInt(left), ToInt(right));
            }

            private static int Compare(object left, object right)
            {
                if (left is string || right is string)
                {
                    return string.CompareOrdinal(Convert.ToString(left), Convert.ToString(right));
                }

                return ToDouble(left).CompareTo(ToDouble(right));
            }

            private static int ToInt(object value)
            {
                return (int)ToDouble(value);
            }

            // VBScript: True is -1, False and Empty are 0.
            private static double ToDouble(object value)
            {
                if (value is bool b)
                {
                    return b ? -1 : 0;
                }

                if (value is Undefined)
                {
                    return 0;
                }

                if (value is IConvertible && !(value is string))
                {
                    return Convert.ToDouble(value);
                }

                throw new ScriptEngineException("Type mismatch");
            }
        }
    }
}
