/*
 * Maps template kinds to the file names of their continuation-page templates. ReportService uses
 * this table for kinds its switch does not handle, and it fills the {0} placeholder with
 * string.Format.
 */
using System.Collections.Generic;
using Else.Model.Report;

namespace Else.Report
{
    public static class ReportConst
    {
        /// <summary>
        /// Vorlagen der Fortsetzungsseiten; {0} ist "" fuer die betroffene, "_MBP" fuer die mitbetroffene Person
        /// </summary>
        public static readonly Dictionary<TemplateKind, string> TemplateFiles = new Dictionary<TemplateKind, string>
        {
            { TemplateKind.AnhangSichErkl, "Anhang_SichErkl.pdf" },
            { TemplateKind.AnhangMad, "Anhang_MAD.pdf" },
            { TemplateKind.AnhangBstu, "Anhang_BStU{0}.pdf" },
            { TemplateKind.AnhangC5, "Anhang_C5.pdf" },
            { TemplateKind.AnhangC11, "Anhang_C11.pdf" },
            { TemplateKind.C19, "C19.pdf" },
        };
    }
}
