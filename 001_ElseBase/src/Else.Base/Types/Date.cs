using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Else.Base.Types
{
    /// <summary>
    /// Value type holding a DateTime at midnight. Both public constructors store a value whose time
    /// of day is zero, so equality and ordering compare calendar days. default(Date) equals
    /// MinValue, 1 Jan 0001.
    /// </summary>
    [Serializable()]
    public struct Date : IComparable, IFormattable, ISerializable, IComparable<Date>, IEquatable<Date>
    {
        /// <summary>
        /// The DateTimeKind of the source value is kept, but it plays no part in comparisons or
        /// equality, which look at ticks only.
        /// </summary>
        private DateTime _dt;

        /// <summary>
        /// ctor from year, month and day
        /// </summary>
        public Date(int year, int month, int day)
        {
            // Out-of-range parts, such as month 13 or 30 February, throw
            // ArgumentOutOfRangeException from DateTime.
            this._dt = new DateTime(year, month, day);
        }

        /// <summary>
        /// ctor from DateTime. Done with truncation of DateTime.Ticks to full days ticks
        /// </summary>
        public Date(DateTime dateTime)
        {
            // Ticks count from midnight of 1 Jan 0001, so the remainder modulo TicksPerDay is the
            // time of day. Example: 4 May 2023 10:30 is 378,000,000,000 ticks past midnight, and
            // subtracting that leaves 4 May 2023 00:00. AddTicks keeps the Kind.
            this._dt = dateTime.AddTicks(-dateTime.Ticks % TicksPerDay);
        }

        /// <summary>
        /// deserilization ctor
        /// </summary>
        private Date(SerializationInfo info, StreamingContext context)
        {
            // Reads back the value that GetObjectData writes under "ticks", so the key name must
            // match in both places.
            this._dt = new DateTime((Int64)info.GetValue("ticks", typeof(Int64)));
        }

        #region operators

        /// <summary>
        /// Decrement operator implements TimeSpan operator -(Date d1, Date d2).
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static TimeSpan operator -(Date d1, Date d2)
        {
            // With both operands at midnight the result is a whole number of days. For example, 2
            // Mar 2023 minus 28 Feb 2023 gives 2 days. The result is negative when d1 is earlier.
            return d1._dt - d2._dt;
        }

        /// <summary>
        /// Decrement operator implements Date operator -(Date d, TimeSpan t).
        /// </summary>
        /// <param name="d"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Date operator -(Date d, TimeSpan t)
        {
            // The result is truncated again, so subtracting any positive span below one day moves
            // to the previous day. 4 May minus 1 hour is 3 May 23:00, which is stored as 3 May.
            // Going below MinValue throws.
            return new Date(d._dt - t);
        }

        /// <summary>
        /// Unequality operator implements bool operator !=(Date d1, Date d2).
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool operator !=(Date d1, Date d2)
        {
            return d1._dt != d2._dt;
        }

        /// <summary>
        /// Increments operator implements Date operator +(Date d, TimeSpan t).
        /// </summary>
        /// <param name="d"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Date operator +(Date d, TimeSpan t)
        {
            // Truncation drops spans under a day: adding 23 hours leaves the date unchanged, and
            // adding 25 hours moves it one day.
            return new Date(d._dt + t);
        }

        /// <summary>
        /// Less then operator that implements bool operator &lt;(Date d1, Date d2).
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool operator <(Date d1, Date d2)
        {
            return d1._dt < d2._dt;
        }

        /// <summary>
        /// Less or equal operator that implements bool operator &lt;=(Date d1, Date d2).
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool operator <=(Date d1, Date d2)
        {
            return d1._dt <= d2._dt;
        }

        /// <summary>
        /// Equality operator implements bool operator ==(Date d1, Date d2).
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool operator ==(Date d1, Date d2)
        {
            return d1._dt == d2._dt;
        }

        /// <summary>
        /// Greather then operator implements bool operator &gt;(Date d1, Date d2).
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool operator >(Date d1, Date d2)
        {
            return d1._dt > d2._dt;
        }

        /// <summary>
        /// Greather or equals operator implements bool operator &gt;=(Date d1, Date d2).
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool operator >=(Date d1, Date d2)
        {
            return d1._dt >= d2._dt;
        }

        /// <summary>
        /// Converts from Date to DateTime
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static implicit operator DateTime(Date d)
        {
            // Implicit because no information is lost. The DateTime has time 00:00 and the Kind
            // the Date was built from.
            return d._dt;
        }

        /// <summary>
        /// Convert from DateTime to Date.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static explicit operator Date(DateTime d)
        {
            // Explicit because the time of day is discarded.
            return new Date(d);
        }
        #endregion

        #region properties

        /// <summary>
        /// day of month
        /// </summary>
        public int Day
        {
            get { return this._dt.Day; }
        }

        /// <summary>
        /// day of week
        /// </summary>
        public DayOfWeek DayOfWeek
        {
            get { return this._dt.DayOfWeek; }
        }

        /// <summary>
        /// day of year
        /// </summary>
        public int DayOfYear
        {
            get { return this._dt.DayOfYear; }
        }

        /// <summary>
        /// month
        /// </summary>
        public int Month
        {
            get { return this._dt.Month; }
        }

        /// <summary>
        /// today !
        /// </summary>
        public static Date Today
        {
            // DateTime.Today is local time, so the value depends on the machine's time zone.
            get { return new Date(DateTime.Today); }
        }

        /// <summary>
        /// year (full 4 digits)
        /// </summary>
        public int Year
        {
            get { return this._dt.Year; }
        }
        #endregion

        #region methods

        /// <summary>
        /// add days, may be negative value to subtract days
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public Date AddDays(int value)
        {
            return new Date(this._dt.AddDays(value));
        }

        /// <summary>
        /// add months, may be negative value to subtract months
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public Date AddMonths(int value)
        {
            // DateTime.AddMonths clamps the day to the target month's length, so 31 Jan 2023 plus
            // one month gives 28 Feb 2023. Results outside years 1 to 9999 throw
            // ArgumentOutOfRangeException.
            return new Date(this._dt.AddMonths(value));
        }

        /// <summary>
        /// add years, may be negative value to subtract years
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public Date AddYears(int value)
        {
            // 29 Feb 2024 plus one year gives 28 Feb 2025.
            return new Date(this._dt.AddYears(value));
        }

        /// <summary>
        /// comparison function
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static int Compare(Date d1, Date d2)
        {
            return d1.CompareTo(d2);
        }

        /// <summary>
        /// comparison fuction
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int CompareTo(Date value)
        {
            return this._dt.CompareTo(value._dt);
        }

        /// <summary>
        /// comparison function
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int CompareTo(object value)
        {
            // Null counts as greater than every Date, so nulls sort after all dates.
            if (value == null) return -1;
            if (!(value is Date))
            {
                // A boxed DateTime is rejected here too, even though Date converts from it.
                throw new InvalidCastException("value is not a Date");
            }
            return this.CompareTo((Date)value);
        }

        /// <summary>
        /// returns days in month of given year
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public static int DaysInMonth(int year, int month)
        {
            return DateTime.DaysInMonth(year, month);
        }

        /// <summary>
        /// equals operation
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Equals(Date value)
        {
            return this._dt.Equals(value._dt);
        }

        /// <summary>
        /// equals operation
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool Equals(Object value)
        {
            // Only a boxed Date can be equal. A DateTime with the same value yields false.
            return (value is Date) && (this._dt.Equals(((Date)value)._dt));
        }

        /// <summary>
        /// get hashcode
        /// </summary>
        /// <returns></returns>
        public override Int32 GetHashCode()
        {
            // Consistent with Equals because both use only _dt.
            return this._dt.GetHashCode();
        }

        /// <summary>
        /// equals operation
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool Equals(Date d1, Date d2)
        {
            return d1._dt.Equals(d2._dt);
        }

        /// <summary>
        /// serialization helper function
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only raw ticks are stored and the Kind is not written, so a deserialized Date has
            // Kind Unspecified.
            info.AddValue("ticks", this._dt.Ticks);
        }

        /// <summary>
        /// has the year 366 (==true or 365 days ==false)
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public static bool IsLeapYear(int year)
        {
            return DateTime.IsLeapYear(year);
        }

        /// <summary>
        /// parse from string in current culture, clip time out
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Date Parse(string s)
        {
            // Uses the current culture. A time part is accepted and dropped, so "2023-05-04 17:00"
            // yields 4 May 2023. Unparseable input throws FormatException.
            return new Date(DateTime.Parse(s));
        }

        /// <summary>
        /// parse from string in given culture, clip time out
        /// </summary>
        /// <param name="s"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static Date Parse(string s, IFormatProvider provider)
        {
            return new Date(DateTime.Parse(s, provider));
        }

        /// <summary>
        /// parse from string with given culture and date time style, clip time out
        /// </summary>
        /// <param name="s"></param>
        /// <param name="provider"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public static Date Parse(string s, IFormatProvider provider, DateTimeStyles style)
        {
            return new Date(DateTime.Parse(s, provider, style));
        }

        /// <summary>
        /// parse from given format string and culture, clip time out
        /// </summary>
        /// <param name="s"></param>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static Date ParseExact(string s, string format, IFormatProvider provider)
        {
            return new Date(DateTime.ParseExact(s, format, provider));
        }

        /// <summary>
        /// parse from given format string, culture and style, clip time out
        /// </summary>
        /// <param name="s"></param>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public static Date ParseExact(string s, string format, IFormatProvider provider, DateTimeStyles style)
        {
            return new Date(DateTime.ParseExact(s, format, provider, style));
        }
        /// <summary>
        /// parse from multiple string possible formats, with culture and style
        /// </summary>
        /// <param name="s"></param>
        /// <param name="formats"></param>
        /// <param name="provider"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public static Date ParseExact(string s, string[] formats, IFormatProvider provider, DateTimeStyles style)
        {
            return new Date(DateTime.ParseExact(s, formats, provider, style));
        }


        /// <summary>
        /// shorthand for Date - Date
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public TimeSpan Subtract(Date value)
        {
            return this - value;
        }

        /// <summary>
        /// shorthand Date - TimeSpan
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public Date Subtract(TimeSpan value)
        {
            return this - value;
        }

        /// <summary>
        /// culture specific long string
        /// </summary>
        /// <returns></returns>
        public string ToLongString()
        {
            return this._dt.ToLongDateString();
        }

        /// <summary>
        /// culture specific short string
        /// </summary>
        /// <returns></returns>
        public string ToShortString()
        {
            return this._dt.ToShortDateString();
        }

        /// <summary>
        /// culture speciifc string, uses ShortString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.ToShortString();
        }

        /// <summary>
        /// string in given culture
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public string ToString(IFormatProvider provider)
        {
            // Uses the general "G" format, so the output normally carries a 00:00:00 time part.
            return this._dt.ToString(provider);
        }

        /// <summary>
        /// string with given format string, caveat : may produce time string
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public string ToString(string format)
        {
            // The round-trip and sortable formats would print a time part, so they are replaced by
            // the date-only ISO form, e.g. "2023-05-04". The recursive call takes the other branch
            // because "yyyy-MM-dd" is none of the three.
            if (format == "O" || format == "o" || format == "s")
            {
                return ToString("yyyy-MM-dd");
            }

            return this._dt.ToString(format);
        }

        /// <summary>
        /// uses the format string with given culture, caveat: may produce time string
        /// </summary>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public string ToString(string format, IFormatProvider provider)
        {
            // The format goes through unchanged here, so "o" or "s" print the midnight time part.
            return this._dt.ToString(format, provider);
        }

        /// <summary>
        /// try parse from string
        /// </summary>
        /// <param name="s"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(string s, out Date result)
        {
            DateTime _result;
            // On failure DateTime.TryParse sets its result to DateTime.MinValue, so result becomes
            // Date.MinValue while false is returned. Callers must check the return value. The same
            // holds for the other try-parse methods.
            bool ret = DateTime.TryParse(s, out _result);
            result = new Date(_result);
            return ret;
        }

        /// <summary>
        /// try parse with given culture and style
        /// </summary>
        /// <param name="s"></param>
        /// <param name="provider"></param>
        /// <param name="style"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(string s, IFormatProvider provider, DateTimeStyles style, out Date result)
        {
            DateTime _result;
            bool ret = DateTime.TryParse(s, provider, style, out _result);
            result = new Date(_result);
            return ret;
        }

        /// <summary>
        /// try parse with given format, culture and style
        /// </summary>
        /// <param name="s"></param>
        /// <param name="format"></param>
        /// <param name="provider"></param>
        /// <param name="style"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParseExact(string s, string format, IFormatProvider provider, DateTimeStyles style, out Date result)
        {
            DateTime _result;
            bool ret = DateTime.TryParseExact(s, format, provider, style, out _result);
            result = new Date(_result);
            return ret;
        }

        /// <summary>
        /// try parse with given formats, culture and style
        /// </summary>
        /// <param name="s"></param>
        /// <param name="formats"></param>
        /// <param name="provider"></param>
        /// <param name="style"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParseExact(string s, string[] formats, IFormatProvider provider, DateTimeStyles style, out Date result)
        {
            DateTime _result;
            bool ret = DateTime.TryParseExact(s, formats, provider, style, out _result);
            result = new Date(_result);
            return ret;
        }

        #endregion

        /// <summary>
        /// max
        /// </summary>
        public static readonly Date MaxValue = new Date(DateTime.MaxValue);

        /// <summary>
        /// min
        /// </summary>
        public static readonly Date MinValue = new Date(DateTime.MinValue);
        /// <summary>
        /// 24 h × 60 min × 60 s × 10,000,000 ticks per second = 864,000,000,000 ticks in a day.
        /// </summary>
        internal const long TicksPerDay = 864000000000;

        /// <summary>
        /// compare date ranges (for checking intersection):
        /// returns -1 if von1 before von2 or if von1 equal to von2 and bis1 before bis2
        /// returns  0 if von1 equal to von2 and bis1 oqual to bis2
        /// returns  1 if von1 after von2 or if von1 equal to von2 and bis1 after bis2
        /// </summary>
        /// <param name="von1"></param>
        /// <param name="bis1"></param>
        /// <param name="von2"></param>
        /// <param name="bis2"></param>
        /// <returns></returns>
        public static int CompareRange(Date? von1, Date? bis1, Date? von2, Date? bis2)
        {
            // Ends are compared only when the starts tie. A missing value sorts before any present
            // value, at both start and end, and two missing values tie. Example: (null, 5 Jan)
            // against (1 Jan, 3 Jan) gives -1 from the starts alone. (1 Jan, null) against (1 Jan,
            // 5 Jan) gives -1 from the ends.
            int cmp = 0;

            if (von1.HasValue && von2.HasValue)
                cmp = Date.Compare(von1.Value, von2.Value);
            else if (!von1.HasValue && von2.HasValue)
                cmp = -1;
            else if (von1.HasValue && !von2.HasValue)
                cmp = 1;

            if (cmp == 0)
            {
                if (bis1.HasValue && bis2.HasValue)
                    cmp = Date.Compare(bis1.Value, bis2.Value);
                else if (!bis1.HasValue && bis2.HasValue)
                    cmp = -1;
                else if (bis1.HasValue && !bis2.HasValue)
                    cmp = 1;
            }

            return cmp;
        }

        /// <summary>
        /// compare date ranges (for checking intersection):
        /// returns -1 if von1 before von2 or if von1 equal to von2 and bis1 before bis2
        /// returns  0 if von1 equal to von2 and bis1 oqual to bis2
        /// returns  1 if von1 after von2 or if von1 equal to von2 and bis1 after bis2
        /// </summary>
        /// <param name="von1"></param>
        /// <param name="bis1"></param>
        /// <param name="von2"></param>
        /// <param name="bis2"></param>
        /// <returns></returns>
        public static int CompareRange(DateTime? von1, DateTime? bis1, DateTime? von2, DateTime? bis2)
        {
            // Same rules as the Date overload, but time of day counts here: 1 Jan 08:00 sorts
            // before 1 Jan 09:00.
            int cmp = 0;

            if (von1.HasValue && von2.HasValue)
                cmp = DateTime.Compare(von1.Value, von2.Value);
            else if (!von1.HasValue && von2.HasValue)
                cmp = -1;
            else if (von1.HasValue && !von2.HasValue)
                cmp = 1;

            if (cmp == 0)
            {
                if (bis1.HasValue && bis2.HasValue)
                    cmp = DateTime.Compare(bis1.Value, bis2.Value);
                else if (!bis1.HasValue && bis2.HasValue)
                    cmp = -1;
                else if (bis1.HasValue && !bis2.HasValue)
                    cmp = 1;
            }

            return cmp;
        }
    }
}
