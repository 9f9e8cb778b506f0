/*
 * Works out which year-month spans inside a requested period are not covered by a set of date
 * ranges, so callers can find gaps in recorded residence or activity periods.
 */
using System;
using System.Collections.Generic;
using Else.Base.Types;
using Else.Model.Types;

namespace Else.Validation.Utils;

public static class DateUtils
{

    public static YearMonthRanges GetMissingDateRanges(YearMonth startDate, YearMonth endDate, IEnumerable<IDatumsBereich> ranges, int maxGap)
    {
        // Equal dates are rejected too, so the requested period must span at least two distinct
        // months.
        if (startDate >= endDate)
        {
            throw new ArgumentException("endDate must be > startDate");
        }
        YearMonthRanges work_range = new();
        YearMonthRanges range = new();
        work_range.Add(new YearMonthRange(startDate, endDate));
        if (ranges != null)
        {
            foreach (var item in ranges)
            {
                // A missing start or end date becomes YearMonth.MinValue, so an entry with no
                // dates still yields a range rather than being skipped.
                var start = item.VonDatum.GetValueOrDefault(YearMonth.MinValue);
                var end = item.BisDatum.GetValueOrDefault(YearMonth.MinValue);
                var r = new YearMonthRange(start, end);
                range.Add(r);
            }
        }
        range.Normalize();
        // Subtracts the normalized covered ranges from the single requested span, then passes the
        // remainder through Fill with maxGap.
        return work_range.Subtraction(range).Fill(maxGap);
    }
}
