/*
 * Represents a closed span of months whose constructors order the bounds so that From is not after
 * To, filling a missing bound with the earliest or latest representable month. Months can also be
 * read and written as one count, Year * 12 + Month - 1, which YearMonthRanges uses for its
 * arithmetic. Equality compares the short text of both bounds.
 */
namespace Else.Base.Types
{
  using System;

  public class YearMonthRange
  {
    #region membervariables

    #endregion membervariables

    #region construction

    /// <summary>
    /// Passing null gives the full range from YearMonth.MinValue to YearMonth.MaxValue.
    /// </summary>
    public YearMonthRange() : this(null)
    {
    }

    public YearMonthRange(YearMonthRange other)
    {
      var f = other != null ? other.From : YearMonth.MinValue;
      var t = other != null ? other.To : YearMonth.MaxValue;
      if (f <= t)
      {
        this.From = f;
        this.To = t;
      }
      else
      {
        this.From = t;
        this.To = f;
      }
    }

    public YearMonthRange(YearMonth? f, YearMonth? t)
    {
      var tmp1 = f ?? YearMonth.MinValue;
      var tmp2 = t ?? YearMonth.MaxValue;
      if (tmp1 <= tmp2)
      {
        this.From = tmp1;
        this.To = tmp2;
      }
      else if (tmp2 < tmp1)
      {
        this.From = tmp2;
        this.To = tmp1;
      }
    }

    public YearMonthRange(int fMonthCount, int tMonthCount)
    {
      if (fMonthCount <= tMonthCount)
      {
        this.FromMonthCount = fMonthCount;
        this.ToMonthCount = tMonthCount;
      }
      else
      {
        this.FromMonthCount = tMonthCount;
        this.ToMonthCount = fMonthCount;
      }
    }

    #endregion construction

    #region properties

    public YearMonth From { get; private set; }

    public YearMonth To { get; private set; }

    /// <summary>
    /// March 2020 gives 2020 * 12 + 2 = 24242, and the setter reverses this as 24242 / 12 = 2020
    /// and 24242 % 12 + 1 = 3. The setters do not reorder the bounds.
    /// </summary>
    public int FromMonthCount
    {
      get
      {
        return this.From.Year * 12 + this.From.Month - 1;
      }
      set
      {
        this.From = new YearMonth(value / 12, value % 12 + 1);
      }
    }

    public int ToMonthCount
    {
      get
      {
        return this.To.Year * 12 + this.To.Month - 1;
      }
      set
      {
        this.To = new YearMonth(value / 12, value % 12 + 1);
      }
    }

    /// <summary>
    /// Zero for a one-month range, so the number of months covered is MonthDelta + 1.
    /// </summary>
    public int MonthDelta
    {
      get
      {
        return this.ToMonthCount - this.FromMonthCount;
      }
    }

    /// <summary>
    /// The count for 01/0001 is 12; MaxMonthCount for 12/9999 is 119999.
    /// </summary>
    public static int MinMonthCount
    {
      get
      {
        return YearMonth.MinValue.Year * 12 + YearMonth.MinValue.Month - 1;
      }
    }

    public static int MaxMonthCount
    {
      get
      {
        return YearMonth.MaxValue.Year * 12 + YearMonth.MaxValue.Month - 1;
      }
    }

    #endregion properties

    #region methods

    public override string ToString()
    {
      return string.Format("{0}-{1}", this.From.ToShortString(), this.To.ToShortString());
    }
    
    public static bool Equals(YearMonthRange ymr1, YearMonthRange ymr2)
    {
      // Two nulls are equal and one null is not; otherwise the MM/yyyy texts of both bounds must
      // match.
      return (ymr1 == null && ymr2 == null) || (ymr1 != null && ymr2 != null && ymr1.ToString().Equals(ymr2.ToString()));
    }
    
    public override bool Equals(object obj)
    {
      if (!(obj is YearMonthRange other))
      {
        return false;
      }
      return YearMonthRange.Equals(this, other);
    }
    
    public override int GetHashCode()
    {
      return (this.From, this.To).GetHashCode();
    }

    #endregion methods
  }

}
