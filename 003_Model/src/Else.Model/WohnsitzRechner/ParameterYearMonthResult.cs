/*
 * Holds a date parameter result that also carries a year offset from the birthday and a month
 * offset back from today. It compares those offsets when results are checked for equality, and
 * renders a German explanation of how the resulting date follows from a given birthday and today.
 */
using Else.Base.Types;
using System;
using System.Collections.Generic;
using System.Text;

namespace Else.Model.WohnsitzRechner
{
    public class ParameterYearMonthResult : ParameterResult
    {
        private int? year1;
        private int? month2;

        public ParameterYearMonthResult(Date? value, int? y1, int? m2) : base(value)
        {
            year1 = y1;
            month2 = m2;
        }

        public int? Year1 { get => year1; }
        public int? Month2 { get => month2; }

        /// <summary>
        /// Runs the base comparison, then checks both offsets without stopping early, so every
        /// differing field name is added to diffFieldNames. object.Equals counts two nulls as
        /// equal.
        /// </summary>
        protected override bool IsEqualTo(ParameterResult other, List<string> diffFieldNames = null)
        {
            var otherResult = other as ParameterYearMonthResult;
            var equal = base.IsEqualTo(other, diffFieldNames);

            if (!object.Equals(year1, otherResult.year1))
            {
                equal = false;
                if (diffFieldNames != null)
                    diffFieldNames.Add("JahreNachGeburt");
            }

            if (!object.Equals(month2, otherResult.month2))
            {
                equal = false;
                if (diffFieldNames != null)
                    diffFieldNames.Add("MonateVorHeute");
            }

            return equal;
        }

        /// <summary>
        /// Chooses one of four texts depending on which offsets are set. With both offsets set, the
        /// shown date is the earlier of birthday plus year1 years and today moved back month2 − 1
        /// months.
        /// </summary>
        public override string ToString(Date? geburtstag, Date heute)
        {
            var s = new StringBuilder();

            if (year1 != null && month2 != null)
            {
                var g = geburtstag.HasValue ? geburtstag.Value.ToShortString() : "unbekannt";
                var d = (Date?)null;
                // An unknown birthday makes trans1 null, so only trans2 decides the shown date.
                var trans1 = geburtstag?.AddYears(year1.Value);
                // The +1 keeps month2 = 1 at today's month; example: month2 3 calls AddMonths(-2)
                // on today.
                Date? trans2 = heute.AddMonths(-month2.Value + 1);
                if (trans1 != null && trans2 != null)
                    d = trans1.Value < trans2.Value ? trans1 : trans2;
                else if (trans2 != null)
                    d = trans2;
                else if (trans1 != null)
                    d = trans1;
                var ds = d.HasValue ? d.Value.ToShortString() : "";
                s.AppendFormat("Minimum(Geburtstag ({0}) plus {1} Jahre, Monat nach Heute ({2}) minus {3} Monate) = {4}; ({5})", g, year1.Value, heute.ToShortString(), month2.Value, ds, Source.ToString());
            }
            else if (year1 != null && month2 == null)
            {
                var g = geburtstag.HasValue ? geburtstag.Value.ToShortString() : "unbekannt";
                var d = geburtstag?.AddYears(year1.Value);
                var ds = d.HasValue ? d.Value.ToShortString() : "";
                s.AppendFormat("Geburtstag ({0}) plus {1} Jahre = {2}; ({3})", g, year1.Value, ds, Source.ToString());
            }
            else if (year1 == null && month2 != null)
            {
                var d = default(Date?);
                Date? trans2 = heute.AddMonths(-month2.Value + 1);
                if (trans2 != null)
                    d = trans2;
                var ds = d.HasValue ? d.Value.ToShortString() : "";
                s.AppendFormat("Monat nach Heute ({0}) minus {1} Monate = {2}; ({3})", heute.ToShortString(), month2.Value, ds, Source.ToString());
            }
            else
                s.Append("unbekannt");

            return s.ToString();
        }
    }
}
