/*
 * Groups six UIFlag settings with three scalar values that scripts may read but not write. Check
 * runs each flag's script validation in a fixed order and stops at the first one that throws;
 * nameof passes the flag's property name, which goes into the exception. ResetChangeFlags clears
 * the Changed marker on all six flags, since UIFlag.Evaluate only ever sets it to true.
 */
using Microsoft.ClearScript;
using System;
using Else.Model.Types;

namespace Else.Model.Scripting
{
    public class SiBeSueFlags
    {
        [ScriptUsage(ScriptAccess.ReadOnly)]
        public int Modus { get; set; }

        [ScriptUsage(ScriptAccess.ReadOnly)]
        public int Art { get; set; }

        [ScriptUsage(ScriptAccess.ReadOnly)]
        public bool Neuanlage { get; set; }

        /// <summary>
        /// Each flag is created once and the getter-only property always returns that instance, so
        /// a held reference sees later updates.
        /// </summary>
        public UIFlag SEinstUe { get; } = new UIFlag();

        public UIFlag BeoHUe { get; } = new UIFlag();

        public UIFlag DEinstUe { get; } = new UIFlag();
        
        public UIFlag FunktSaboSchutz { get; } = new UIFlag();

        public UIFlag Taetigkeit { get; } = new UIFlag();

        public UIFlag Umadressierung { get; } = new UIFlag();

        /// <summary>
        /// Marked NoScriptAccess so scripts cannot call it. The order of the calls below decides
        /// which flag's error is reported when several are broken.
        /// </summary>
        [NoScriptAccess]
        public void Check(string fileName, DeclarationModus modus, DeclarationCheckKind checkKind, Func<string, string> checkScript)
        {
            this.SEinstUe.Check(fileName, modus, checkKind, nameof(SEinstUe), checkScript);
            this.BeoHUe.Check(fileName, modus, checkKind, nameof(BeoHUe), checkScript);
            this.DEinstUe.Check(fileName, modus, checkKind, nameof(DEinstUe), checkScript);
            this.FunktSaboSchutz.Check(fileName, modus, checkKind, nameof(FunktSaboSchutz), checkScript);
            this.Taetigkeit.Check(fileName, modus, checkKind, nameof(Taetigkeit), checkScript);
            this.Umadressierung.Check(fileName, modus, checkKind, nameof(Umadressierung), checkScript);
        }

        [NoScriptAccess]
        public void ResetChangeFlags()
        {
            this.SEinstUe.Changed = false;
            this.BeoHUe.Changed = false;
            this.DEinstUe.Changed = false;
            this.FunktSaboSchutz.Changed = false;
            this.Taetigkeit.Changed = false;
            this.Umadressierung.Changed = false;
        }
    }
}
