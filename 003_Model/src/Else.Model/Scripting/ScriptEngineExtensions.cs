/*
 * Validates a VBScript expression by evaluating it and reports any problem as text. A null result
 * means the script is empty or produced a Boolean. This matches the checkScript delegate in
 * UIFlag.Check, where any non-empty text is treated as an error.
 */
using Microsoft.ClearScript;
using System;

namespace Else.Model.Scripting
{
    public static class ScriptEngineExtensions
    {
        public static string CheckBoolResult(this Microsoft.ClearScript.Windows.VBScriptEngine engine, string script)
        {
            if (!String.IsNullOrEmpty(script))
            {
                try
                {
                    object result = engine.Evaluate(script);

                    // The script is really executed here, so side effects in the engine happen
                    // during the check. A null result also fails the Boolean test because
                    // result?.GetType() is then null.
                    if (result == Undefined.Value)
                    {
                        return Else.ResourceLib.Properties.Resources.const_undefinierter_Ausdruck;
                    }
                    else if (typeof(Boolean) != result?.GetType())
                    {
                        return Else.ResourceLib.Properties.Resources.const_Ausdruck_nicht_bool;
                    }
                }
                catch(ScriptEngineException ex)
                {
                    return ex.GetError(script);
                }
                catch(Exception ex)
                {
                    return ex.Message;
                }
            }

            return null;
        }
    }
}
