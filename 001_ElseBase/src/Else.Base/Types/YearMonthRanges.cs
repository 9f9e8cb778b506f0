/*
 * Keeps a list of month ranges and computes union, intersection, complement and difference with a
 * sweep line. ToTimeLine turns each range into a +1 event at its first month count and a -1 event
 * one month after its last, summing events that fall on the same month. ToYearMonthRanges walks
 * the sorted events with a running count and emits a range each time a predicate on that count
 * switches on and back off. Until Normalize runs, the list keeps insertion order, overlaps and
 * duplicates.
 */
namespace Else.Base.Types
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  public class YearMonthRanges : IList<YearMonthRange>
  {
    #region membervariables

    private List<YearMonthRange> list = new List<YearMonthRange>();
    #endregion membervariables

    #region construction

    public YearMonthRanges()
    {
    }

    public YearMonthRanges(YearMonth from, YearMonth to)
    {
      var tmp = new YearMonthRange(from, to);
      this.Add(tmp);
    }

    public YearMonthRanges(Date from, Date to)
    {
      var tmp = new YearMonthRange(new YearMonth(from), new YearMonth(to));
      this.Add(tmp);
    }

    /// <summary>
    /// The set operations copy through this constructor and then replace the copy's list, so the
    /// caller's ranges stay unchanged.
    /// </summary>
    public YearMonthRanges(IEnumerable<YearMonthRange> range)
    {
      this.AddRange(range);
    }

    #endregion construction

    #region public methods

    public void Add(YearMonthRange ymr)
    {
      this.list.Add(ymr);
    }

    public void Add(YearMonth from, YearMonth to)
    {
      this.list.Add(new YearMonthRange(from, to));
    }

    public void Add(Date from, Date to)
    {
      this.list.Add(new YearMonthRange(new YearMonth(from), new YearMonth(to)));
    }

    public void AddRange(IEnumerable<YearMonthRange> range)
    {
      this.list.AddRange(range);
    }

    public void Clear()
    {
      this.list.Clear();
    }

    /// <summary>
    /// Merges overlapping and adjacent ranges and sorts them. For example, 01/2020-03/2020 and
    /// 03/2020-06/2020 give events +1 at 24240, +1 at 24242, -1 at 24243 and -1 at 24246. The count
    /// runs 1, 2, 1, 0, which yields the single range 01/2020-06/2020.
    /// </summary>
    public void Normalize()
    {
      var timeline = new SortedDictionary<int, int>();

      ToTimeLine(this.list, timeline);

      this.list = ToYearMonthRanges(timeline, (i) => { return i > 0; });
    }

    public YearMonthRanges Union(YearMonthRanges other)
    {
      var timeline = new SortedDictionary<int, int>();

      ToTimeLine(this.list, timeline);
      ToTimeLine(other.list, timeline);
      return new YearMonthRanges(ToYearMonthRanges(timeline, (i) => { return i > 0; }));
    }

    public YearMonthRanges Intersection(YearMonthRanges other)
    {
      var timeline = new SortedDictionary<int, int>();

      var self = new YearMonthRanges(this);
      // Each side is normalized first so that overlaps within one side cannot raise the count to
      // 2. A count of 2 then means both sides cover the month, so 01/2020-03/2020 against
      // 03/2020-06/2020 leaves only 03/2020.
      self.Normalize();
      var normalizedOther = new YearMonthRanges(other);
      normalizedOther.Normalize();
      ToTimeLine(self.list, timeline);
      ToTimeLine(normalizedOther.list, timeline);
      return new YearMonthRanges(ToYearMonthRanges(timeline, (i) => { return i > 1; }));
    }

    public YearMonthRanges Inversion()
    {
      var intervale = new YearMonthRanges(this);
      intervale.Normalize();
      var result = new YearMonthRanges();
      if (intervale.Count > 0)
      {
        int from = -1;
        int to = -1;
        // When the first range starts at the earliest month, the first gap begins right after it;
        // otherwise the first gap begins at MinMonthCount. Normalized ranges are never adjacent,
        // so each gap between them holds at least one month.
        if (intervale[0].FromMonthCount == YearMonthRange.MinMonthCount)
        {
          from = intervale[0].ToMonthCount + 1;
          for (int i = 1; i < intervale.Count; i++)
          {
            to = intervale[i].FromMonthCount - 1;
            var temp = new YearMonthRange(from, to);
            result.Add(temp);
            from = intervale[i].ToMonthCount + 1;
          }
        }
        else
        {
          from = YearMonthRange.MinMonthCount;
          for (int i = 0; i < intervale.Count; i++)
          {
            to = intervale[i].FromMonthCount - 1;
            var temp = new YearMonthRange(from, to);
            result.Add(temp);
            from = intervale[i].ToMonthCount + 1;
          }
        }
        // The tail gap is added only if the last range ends before MaxMonthCount. An empty input
        // inverts to the full range.
        if (intervale[intervale.Count - 1].ToMonthCount < YearMonthRange.MaxMonthCount)
        {
          to = YearMonthRange.MaxMonthCount;

          var temp = new YearMonthRange(from, to);
          result.Add(temp);
        }
      }
      else
      {
        // ganz Leer
        var temp = new YearMonthRange(YearMonthRange.MinMonthCount, YearMonthRange.MaxMonthCount);
        result.Add(temp);
      }
      result.Normalize();
      return result;
    }

    public YearMonthRanges Subtraction(YearMonthRanges other)
    {
      // For example, 01/2020-06/2020 minus 03/2020 gives 01/2020-02/2020 and 04/2020-06/2020.
      var other2 = other.Inversion();
      return this.Intersection(other2);
    }

    public YearMonthRanges Fill(int maxGap)
    {
      var timeline = new YearMonthRanges(this);
      timeline.Normalize();

      if (maxGap > 0)
      {
        // Walks backwards so that RemoveAt does not shift entries still to be visited, which lets
        // a chain of small gaps collapse into one range. For 01/2020-02/2020 and 05/2020-06/2020
        // the gap is 24244 - 24241 - 1 = 2 missing months, so maxGap 2 merges them into
        // 01/2020-06/2020.
        for (var i = timeline.list.Count - 1; i > 0; i--)
        {
          if (timeline.list[i].FromMonthCount - timeline.list[i - 1].ToMonthCount - 1 <= maxGap)
          {
            timeline.list[i - 1].ToMonthCount = timeline.list[i].ToMonthCount;
            timeline.list.RemoveAt(i);
          }
        }
      }
      return timeline;
    }

    public YearMonthRanges RemoveGaps(int maxGap)
    {
      var timeline = new YearMonthRanges(this);
      timeline.Normalize();
      if (maxGap > 0)
      {
        for (var i = timeline.list.Count - 1; i >= 0; i--)
        {
          // Drops each range whose length, counting both ends, is at most maxGap, so a lone
          // 03/2020 goes with maxGap 1.
          if (timeline.list[i].ToMonthCount - timeline.list[i].FromMonthCount + 1 <= maxGap)
          {
            timeline.list.RemoveAt(i);
          }
        }
      }
      return timeline;
    }

    #endregion public methods

    #region private methods

    private static void ToTimeLine(List<YearMonthRange> li, SortedDictionary<int, int> timeline)
    {
      foreach (var item in li)
      {
        SetEvent(timeline, item.FromMonthCount, 1);
        SetEvent(timeline, item.ToMonthCount + 1, -1);
      }
    }

    private static void SetEvent(SortedDictionary<int, int> timeline, int tc, int count)
    {
      if (timeline.ContainsKey(tc))
      {
        timeline[tc] += count;
      }
      else
      {
        timeline[tc] = count;
      }
    }

    private static List<YearMonthRange> ToYearMonthRanges(SortedDictionary<int, int> timeline, Func<int, bool> isOn)
    {
      var li = new List<YearMonthRange>();
      var count = 0;
      var from = -1;
      // The count at MinMonthCount is loaded before the loop and skipped inside it, so a range
      // starting at the earliest month is already switched on.
      if (timeline.TryGetValue(YearMonthRange.MinMonthCount, out count))
      {
        from = YearMonthRange.MinMonthCount;
      }
      var to = -1;
      foreach (var item in timeline)
      {
        var isOnLast = isOn(count);
        if (item.Key != YearMonthRange.MinMonthCount)
        {
          count += item.Value;
        }
        if (isOn(count))
        {
          if (!isOnLast)
          {
            from = item.Key;
          }
        }
        else if (isOnLast)
        {
          to = item.Key;
          // The off event lies one month after the last covered month, which is why one is
          // subtracted here.
          li.Add(new YearMonthRange(from, to - 1));
        }
      }
      return li;
    }
    #endregion private methods

    #region implements IList<YearMonthRange>

    public IEnumerator<YearMonthRange> GetEnumerator()
    {
      return list.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return list.GetEnumerator();
    }

    public int IndexOf(YearMonthRange item)
    {
      return list.IndexOf(item);
    }

    public void Insert(int index, YearMonthRange item)
    {
      list.Insert(index, item);
    }

    public void RemoveAt(int index)
    {
      list.RemoveAt(index);
    }

    public YearMonthRange this[int index]
    {
      get
      {
        return list[index];
      }
      set
      {
        list[index] = value;
      }
    }

    public bool Contains(YearMonthRange item)
    {
      return list.Contains(item);
    }

    public void CopyTo(YearMonthRange[] array, int arrayIndex)
    {
      list.CopyTo(array, arrayIndex);
    }

    public int Count
    {
      get { return list.Count; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public bool Remove(YearMonthRange item)
    {
      return list.Remove(item);
    }

    #endregion implements IList<YearMonthRange>
    
    #region implements Object
    
    public override string ToString()
    {
      var result = new StringBuilder();
      foreach (var item in this.list)
      {
        if (result.Length > 0)
        {
          result.Append(", ");
        }
        result.Append(item.ToString());
      }

      return result.ToString();
    }
    
    public static bool Equals(YearMonthRanges rngA, YearMonthRanges rngB)
    {
      // Compares count and text in list order without normalizing, so the same months listed in a
      // different order are not equal.
      if (rngA != null || rngB != null)
      {
        if ((rngA == null) ^ (rngB == null))
        {
          return false;
        }

        if (rngA.Count != rngB.Count)
        {
          return false;
        }

        if (!string.Equals(rngA.ToString(), rngB.ToString()))
        {
          return false;
        }
      }
      return true;
    }
    
    public override bool Equals(object obj)
    {
      return obj is YearMonthRanges other && YearMonthRanges.Equals(this, other);
    }

    public override int GetHashCode()
    {
      var hash = 17;
      foreach (var ymr in this.list)
      {
        hash = hash * 23 + ymr.GetHashCode();
      }
      return hash;
    }

    #endregion implements Object
  }

}
