/*
 * Orders and trims lists of IDatumsBereich ranges. Compare treats null as smaller than any range
 * and two nulls as equal, and defers to YearMonth.CompareRange otherwise, so it can serve as a
 * comparison for sorting. ClipDateRanges keeps only ranges that reach minValue or later, changing
 * the items in place.
 */
using System.Collections;
using System.Collections.Generic;
using Else.Base.Types;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Types
{
    public static class DatumsBereichComparer
    {
        public static int Compare(IDatumsBereich i1, IDatumsBereich i2)
        {
            if (i1 == null && i2 == null)
            {
                return 0;
            }

            int result = 0;
            if (i1 != null && i2 != null)
            {
                result = YearMonth.CompareRange(i1.VonDatum, i1.BisDatum, i2.VonDatum, i2.BisDatum);
            }
            else if (i1 == null && i2 != null)
            {
                result = -1;
            }
            else if (i1 != null && i2 == null)
            {
                result = 1;
            }

            return result;
        }
    }

    public static class DatumsBereichUtils
    {

        public static void ClipDateRanges(IList lstDateRanges, YearMonth? minValue)
        {
            if (lstDateRanges != null && minValue != null)
            {
                // Walks backwards so RemoveAt does not shift items not yet visited. A range ending
                // before minValue is dropped, and one that merely starts before it gets its
                // VonDatum raised to minValue. A null BisDatum counts as open and is kept.
                for (int i = lstDateRanges.Count - 1; i >= 0; i--)
                {
                    IDatumsBereich daterange = (IDatumsBereich)lstDateRanges[i];

                    if (daterange.BisDatum != null && daterange.BisDatum < minValue)
                    {
                        lstDateRanges.RemoveAt(i);
                    }
                    else if (daterange.VonDatum != null && daterange.VonDatum < minValue)
                    {
                        daterange.VonDatum = minValue;
                    }
                }
            }
        }
    }
}
