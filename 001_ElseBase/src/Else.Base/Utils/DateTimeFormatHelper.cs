using System;

namespace Else.Base.Utils
{
    /// <summary>
    /// Dates entered with a precision of a day ("ddmmyyyy"), a month ("mmyyyy") or a year ("yyyy");
    /// the date pickers pass their display formats ("dd.MM.yyyy", "MM\/yyyy", "yyyy").
    /// </summary>
    public static class DateTimeFormatHelper
    {
        /// <summary>First day of the period the date stands for.</summary>
        public static DateTime? GetStartDate(DateTime? date, string format)
        {
            if (!date.HasValue)
            {
                return null;
            }

            switch (format)
            {
                // A day in June with "yyyy" gives 1 January of that year.
                case "yyyy": return new DateTime(date.Value.Year, 1, 1);
                case @"MM\/yyyy":
                // The picker format and the "mmyyyy" spelling map to the same month precision; any
                // other format keeps the day and drops the time.
                case "mmyyyy": return new DateTime(date.Value.Year, date.Value.Month, 1);
                default: return date.Value.Date;
            }
        }

        /// <summary>Last day of the period the date stands for.</summary>
        public static DateTime? GetEndDate(DateTime? date, string format)
        {
            if (!date.HasValue)
            {
                return null;
            }

            switch (format)
            {
                case "yyyy": return new DateTime(date.Value.Year, 12, 31);
                case @"MM\/yyyy":
                // DaysInMonth handles leap years: February ends on the 28th or 29th.
                case "mmyyyy": return new DateTime(date.Value.Year, date.Value.Month, DateTime.DaysInMonth(date.Value.Year, date.Value.Month));
                // The end date is midnight of that day, not its last moment.
                default: return date.Value.Date;
            }
        }

        public static string GetDateFormatStringOrDefault(DateTime? date, string format, string defaultValue)
        {
            if (!date.HasValue)
            {
                return defaultValue;
            }

            switch (format)
            {
                case "yyyy": return date.Value.ToString("yyyy");
                case @"MM\/yyyy":
                // The backslash makes the slash literal rather than the culture's date separator;
                // the dots in "dd.MM.yyyy" are literal already.
                case "mmyyyy": return date.Value.ToString(@"MM\/yyyy");
                default: return date.Value.ToString("dd.MM.yyyy");
            }
        }
    }
}
