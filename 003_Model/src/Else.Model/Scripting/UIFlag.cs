/*
 * Holds the state and script texts of one UI flag. Evaluate recomputes Enabled, Required and
 * Delete from their scripts through an evaluator supplied by the caller, and scripts see the
 * results read-only. Any change is recorded in Changed, which stays true until code outside resets
 * it, as SiBeSueFlags.ResetChangeFlags does. Check validates the three scripts and throws on the
 * first one whose check returns text.
 */
using System;
using Microsoft.ClearScript;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Scripting
{
    public class UIFlag
    {
        [ScriptUsage(ScriptAccess.ReadOnly)]
        public bool Value { get; set; }

        [ScriptUsage(ScriptAccess.ReadOnly)]
        public bool Enabled { get; set; }

        [ScriptUsage(ScriptAccess.ReadOnly)]
        public bool Delete { get; set; }

        [ScriptUsage(ScriptAccess.ReadOnly)]
        public bool Required { get; set; }

        /// <summary>
        /// Never empty: falls back to the notempty_error resource when RequiredText was cleared.
        /// </summary>
        [NoScriptAccess]
        public string RequiredMessage
        {
            get
            {
                if (String.IsNullOrEmpty(RequiredText))
                {
                    return Else.ResourceLib.Properties.Resources.notempty_error;
                }

                return RequiredText;
            }
        }

        /// <summary>
        /// Each script defaults to the literal text False rather than empty. Only RequiredScript
        /// has a fallback: when it is empty, Evaluate uses EnabledScript instead.
        /// </summary>
        [NoScriptAccess]
        public string EnabledScript { get; set; } = "False";

        [NoScriptAccess]
        public string DeleteScript { get; set; } = "False";

        [NoScriptAccess]
        public string RequiredScript { get; set; } = "False";

        [NoScriptAccess]
        public string RequiredText { get; set; } = Else.ResourceLib.Properties.Resources.notempty_error;

        [NoScriptAccess]
        public string EnabledText { get; set; }

        [NoScriptAccess]
        public bool Changed { get; set; }

        /// <summary>
        /// index selects the work: 0 evaluates Enabled, Required and Delete in that order, while 1,
        /// 2 and 3 evaluate only one of them, and any other value evaluates nothing. The evaluator
        /// receives the script and the current value. The return value is the accumulated Changed,
        /// not just the change made by this call.
        /// </summary>
        [NoScriptAccess]
        public bool Evaluate(int index, Func<string, bool, bool> evaluator)
        {
            if ((index == 0) || (index == 1))
            {
                bool oldEnabled = this.Enabled;
                this.Enabled = evaluator(this.EnabledScript, this.Enabled);
                if (oldEnabled != this.Enabled)
                {
                    Changed = true;
                }
            }

            if ((index == 0) || (index == 2))
            {
                bool oldRequired = this.Required;
                // Required can only be true while Enabled is true. When Enabled is false, the &&
                // short-circuits and the evaluator is not called. So with index 0, an Enabled flip
                // from true to false also forces Required to false and marks Changed. With index
                // 2, the Enabled value from an earlier call is used.
                this.Required = this.Enabled && evaluator(String.IsNullOrEmpty(RequiredScript) ? EnabledScript : RequiredScript, this.Required);
                if (oldRequired != this.Required)
                {
                    Changed = true;
                }
            }

            if ((index == 0) || (index == 3))
            {
                bool oldDelete = this.Delete;
                this.Delete = evaluator(this.DeleteScript, Delete);
                if (oldDelete != this.Delete)
                {
                    Changed = true;
                }
            }

            return Changed;
        }

        /// <summary>
        /// Scripts are checked in the order Enabled, Delete, Required, and empty scripts are
        /// skipped. The exception carries the section and the name of the failing script property.
        /// </summary>
        [NoScriptAccess]
        public void Check(string fileName, DeclarationModus modus, DeclarationCheckKind checkKind, string section, Func<string, string> checkScript)
        {
            if (!String.IsNullOrEmpty(this.EnabledScript))
            {
                string result = checkScript(this.EnabledScript);
                if (!String.IsNullOrEmpty(result))
                {
                    throw new ElseParameterException(fileName, ElseParameterError.ScriptError, modus, checkKind, section, nameof(EnabledScript), result);
                }
            }

            if (!String.IsNullOrEmpty(this.DeleteScript))
            {
                string result = checkScript(this.DeleteScript);
                if (!String.IsNullOrEmpty(result))
                {
                    throw new ElseParameterException(fileName, ElseParameterError.ScriptError, modus, checkKind, section, nameof(DeleteScript), result);
                }
            }

            if (!String.IsNullOrEmpty(this.RequiredScript))
            {
                string result = checkScript(this.RequiredScript);
                if (!String.IsNullOrEmpty(result))
                {
                    throw new ElseParameterException(fileName, ElseParameterError.ScriptError, modus, checkKind, section, nameof(RequiredScript), result);
                }
            }
        }
    }
}
