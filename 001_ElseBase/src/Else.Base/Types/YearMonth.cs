namespace Else.Base.Types
{
  using System;
  using System.Globalization;
  using System.Runtime.CompilerServices;
  using System.Runtime.Serialization;

  /// <summary>
  /// Struktur für einen Monat eines Jahres, mit der sich Monate vergleichen lassen.
  /// </summary>
  [Serializable]
  public struct YearMonth: IComparable, IFormattable, ISerializable, IComparable<YearMonth>, IEquatable<YearMonth>
  {
    #region membervariables

    /// <summary>
    /// Culture used where no provider is passed; month names come out in German, e.g. "März 2024".
    /// </summary>
    private static readonly CultureInfo _de = new CultureInfo("de-DE");

    /// <summary>
    /// kleinstmöglicher Monat (0001.01).
    /// </summary>
    public static readonly YearMonth MinValue = new YearMonth(DateTime.MinValue);

    /// <summary>
    /// größtmöglicher Monat (9999.12).
    /// </summary>
    public static readonly YearMonth MaxValue = new YearMonth(DateTime.MaxValue);

    /// <summary>
    /// The constructors always set this to midnight on the first of the month, so equality, hashing
    /// and ordering come down to comparing this value. default(YearMonth) holds 0001-01-01 and thus
    /// equals MinValue.
    /// </summary>
    private readonly DateTime _dt;

    #endregion membervariables

    #region construction

    /// <summary>
    /// Initialisiert einen neue Instanz vom Typ YearMonth.
    /// </summary>
    public YearMonth(int year, int month)
    {
      // Year must lie in 1..9999 and month in 1..12, otherwise DateTime throws
      // ArgumentOutOfRangeException.
      this._dt = new DateTime(year, month, 1);
    }

    public YearMonth(DateTime dateTime)
    {
      // Day and time of day are dropped; only year and month count.
      this._dt = new DateTime(dateTime.Year, dateTime.Month, 1);
    }

    public YearMonth(Date date)
    {
      this._dt = new DateTime(date.Year, date.Month, 1);
    }

    /// <summary>
    /// Deserialisierungskonstruktor
    /// </summary>
    private YearMonth(SerializationInfo info, StreamingContext context)
    {
      // Ticks are taken as stored; GetObjectData writes them from an already normalized value.
      this._dt = new DateTime((long)info.GetValue("ticks", typeof(long)));
    }

    #endregion construction

    #region operators

    /// <summary>
    /// subtrahiert d2 von d1 und gibt das Ergebnis zurück.
    /// </summary>
    public static TimeSpan operator -(YearMonth d1, YearMonth d2)
    {
      // Result is the days between the two month starts, e.g. 2024-03 minus 2024-02 gives 29 days.
      return d1._dt - d2._dt;
    }

    /// <summary>
    /// subtrahiert t von d und gibt das Ergebnis zurück.
    /// </summary>
    public static YearMonth operator -(YearMonth d, TimeSpan t)
    {
      // Subtracts first, then truncates to the month: 2024-03 minus one day gives 2024-02. A
      // result before 0001-01-01 throws ArgumentOutOfRangeException.
      return new YearMonth(d._dt - t);
    }

    /// <summary>
    /// Ermittelt, ob die Instanz des YearMonth-Typs von einem angegebenen Instanz des YearMonth-Typs verschieden ist.
    /// </summary>
    /// 
    /// <returns>
    /// Der Wert true, wenn d1 und d2 verschiedene Jahr-Monate demonstrieren; ansonsten false.
    /// </returns>
    public static bool operator !=(YearMonth d1, YearMonth d2)
    {
      return d1._dt != d2._dt;
    }

    /// <summary>
    /// fügt t zu d hinzu und gibt das Ergebnis zurück.
    /// </summary>
    public static YearMonth operator +(YearMonth d, TimeSpan t)
    {
      // Because the base is the first of the month, 2024-01 plus 30 days stays 2024-01 (31
      // January), while plus 31 days gives 2024-02.
      return new YearMonth(d._dt + t);
    }

    /// <summary>
    /// Bestimmt, ob die Instanz YearMonth kleiner als die angegebene Instanz YearMonth.
    /// </summary>
    /// 
    /// <returns>
    /// Der Wert true, wenn d1 ist kleiner als d2 ansonsten false ist.
    /// </returns>
    public static bool operator <(YearMonth d1, YearMonth d2)
    {
      return d1._dt < d2._dt;
    }

    /// <summary>
    /// Bestimmt, ob die Instanz YearMonth kleiner oder gleich die angegebene Instanz YearMonth.
    /// </summary>
    /// 
    /// <returns>
    /// Der Wert true, wenn d1 ist kleiner oder gleich d2 ansonsten false ist.
    /// </returns>
    public static bool operator <=(YearMonth d1, YearMonth d2)
    {
      return d1._dt <= d2._dt;
    }

    /// <summary>
    /// Ermittelt, ob die Instanz des YearMonth-Typs gleich der angegebenen Instanz des YearMonth-Typs
    /// </summary>
    /// 
    /// <returns>
    /// Der Wert true, wenn d1 und d2 gleiche Monate demonstrieren; ansonsten false.
    /// </returns>
    public static bool operator ==(YearMonth d1, YearMonth d2)
    {
      return d1._dt == d2._dt;
    }

    /// <summary>
    /// Bestimmt, ob die Instanz YearMonth größer als die angegebene Instanz YearMonth ist.
    /// </summary>
    /// 
    /// <returns>
    /// Der Wert true, wenn d1 größer als d2 ansonsten false ist.
    /// </returns>
    public static bool operator >(YearMonth d1, YearMonth d2)
    {
      return d1._dt > d2._dt;
    }

    /// <summary>
    /// Bestimmt, ob die Instanz YearMonth größer oder gleich die angegebene Instanz YearMonth ist.
    /// </summary>
    /// 
    /// <returns>
    /// Der Wert true, wenn d1 größer oder gleich d2 ansonsten false ist.
    /// </returns>
    public static bool operator >=(YearMonth d1, YearMonth d2)
    {
      return d1._dt >= d2._dt;
    }

    /// <summary>
    /// Umwandlung von YearMonth zu DateTime.
    /// </summary>
    public static implicit operator DateTime(YearMonth d)
    {
      return d._dt;
    }

    /// <summary>
    /// Umwandlung von DateTime zu YearMonth.
    /// </summary>
    public static explicit operator YearMonth(DateTime d)
    {
      return new YearMonth(d);
    }

    #endregion operators

    #region properties

    public int Month
    {
      get
      {
        return this._dt.Month;
      }
    }

    /// <summary>Gets the year part of the date represented by this instance.</summary>
    /// 
    /// <returns>The year.</returns>
    public int Year
    {
      get
      {
        return this._dt.Year;
      }
    }

    public static YearMonth CurrentMonth
    {
      get
      {
        // Uses the local date.
        var dt = DateTime.Today;
        return new YearMonth(dt);
      }
    }

    #endregion properties

    #region methods ohne string

    /// <summary>
    /// Gibt ein neues YearMonth, das den Wert dieser Instanz plus eines festgelegten Betrags.
    /// </summary>
    /// 
    /// <returns>
    /// Ein Wertobjekt.
    /// </returns>
    public YearMonth AddMonths(int value)
    {
      // Starting from day 1, no end-of-month clamping can occur. Leaving 0001-01..9999-12 throws
      // ArgumentOutOfRangeException.
      return new YearMonth(this._dt.AddMonths(value));
    }

    /// <summary>
    /// Gibt ein neues YearMonth, das den Wert dieser Instanz plus eines festgelegten Betrags.
    /// </summary>
    /// 
    /// <returns>
    /// Ein Wertobjekt.
    /// </returns>
    public YearMonth AddYears(int value)
    {
      return new YearMonth(this._dt.AddYears(value));
    }

    public static int Compare(YearMonth d1, YearMonth d2)
    {
      return d1.CompareTo(d2);
    }

    /// <summary>
    /// Vergleicht zwei YearMonth-Instanzen und gibt eine ganze Zahl an, die anzeigt, ob die erste Instanz vor, nach oder in der gleichen Position wie die zweite Instanz in der Sortierreihenfolge auftritt.
    /// </summary>
    public int CompareTo(YearMonth value)
    {
      return this._dt.CompareTo(value._dt);
    }

    public int CompareTo(object value)
    {
      // Null ranks after every instance; any other non-YearMonth type throws InvalidCastException.
      if (value == null)
      {
        return -1;
      }
      if (!(value is YearMonth))
      {
        throw new InvalidCastException("value is not a YearMonth");
      }
      return this.CompareTo((YearMonth)value);
    }

    /// <summary>
    /// Gibt einen Wert zurück, der angibt, ob die Instanz YearMonth mit der Instanz YearMonth identisch ist.
    /// </summary>
    public bool Equals(YearMonth value)
    {
      return this._dt.Equals(value._dt);
    }

    public override bool Equals(object value)
    {
      return value is YearMonth && this._dt.Equals(((YearMonth)value)._dt);
    }

    public override int GetHashCode()
    {
      return this._dt.GetHashCode();
    }

    /// <summary>
    /// Gibt einen Wert zurück, der angibt, ob die Instanz YearMonth mit der Instanz YearMonth identisch ist.
    /// 
    /// 
    /// True, wenn d1 und d2 gleich sind; andernfalls false.
    /// </summary>
    public static bool Equals(YearMonth d1, YearMonth d2)
    {
      return d1._dt.Equals(d2._dt);
    }

    /// <summary>
    /// Füllt ein SerializationInfo-Objekt mit den Datumsdaten der aktuellen Instanz YearMonth-Objekt.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Only the ticks are stored, so the DateTimeKind is not kept.
      info.AddValue("ticks", this._dt.Ticks);
    }

    /// <summary>
    /// Gibt einen Wert zurück, der angibt, ob das angegebene Jahr ein Schaltjahr ist.
    /// </summary>
    public static bool IsLeapYear(int year)
    {
      // Year must be 1..9999 or DateTime throws ArgumentOutOfRangeException.
      return DateTime.IsLeapYear(year);
    }

    /// <summary>
    /// Konvertiert die angegebene Zeichenfolgendarstellung eines Jahr-Monat YearMonth-Äquivalent.
    /// </summary>
    /// 
    /// <returns>
    /// Ein YearMonth-Objekt, das s entspricht.
    /// </returns>
    public static YearMonth Parse(string s)
    {
      // Slashes become dots, so "03/2024" is parsed as "03.2024". Without a provider
      // DateTime.Parse follows the current culture, and null throws ArgumentNullException.
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      return new YearMonth(DateTime.Parse(s));
    }

    /// <summary>
    /// Konvertiert die angegebene Zeichenfolgendarstellung eines Jahr-Monat YearMonth-Äquivalent mit den angegebenen Formatierungsinformationen.
    /// </summary>
    /// 
    /// <returns>
    /// Ein Wertobjekt.
    /// </returns>
    public static YearMonth Parse(string s, IFormatProvider provider)
    {
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      return new YearMonth(DateTime.Parse(s, provider));
    }

    /// <summary>
    /// Konvertiert die angegebene Zeichenfolgendarstellung eines Jahr-Monat YearMonth-Äquivalent mit den angegebenen Formatierungsinformationen und Stil.
    /// </summary>
    public static YearMonth Parse(string s, IFormatProvider provider, DateTimeStyles style)
    {
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      return new YearMonth(DateTime.Parse(s, provider, style));
    }

    /// <summary>
    /// Konvertiert die angegebene Zeichenfolgendarstellung eines Jahr-Monat YearMonth-Äquivalent mit den angegebenen Formatierungsinformationen.
    /// </summary>
    /// 
    /// <returns>
    /// Ein Wertobjekt.
    /// </returns>
    public static YearMonth ParseExact(string s, string format, IFormatProvider provider)
    {
      // Input and format get the same slash replacement so they keep matching: "MM/yyyy" with
      // "03/2024" becomes "MM.yyyy" with "03.2024".
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      if (!string.IsNullOrEmpty(format))
      {
        format = format.Replace("/", ".");
      }
      return new YearMonth(DateTime.ParseExact(s, format, provider));
    }

    /// <summary>
    /// Konvertiert die angegebene Zeichenfolgendarstellung eines Jahr-Monat YearMonth-Äquivalent mit den angegebenen Formatierungsinformationen und Stil.
    /// 
    /// 
    /// Ein Wertobjekt.
    /// </summary>
    public static YearMonth ParseExact(string s, string format, IFormatProvider provider, DateTimeStyles style)
    {
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      if (!string.IsNullOrEmpty(format))
      {
        format = format.Replace("/", ".");
      }
      return new YearMonth(DateTime.ParseExact(s, format, provider, style));
    }

    /// <summary>
    /// Konvertiert die angegebene Zeichenfolgendarstellung eines Jahr-Monat YearMonth-Äquivalent mit den angegebenen Formatierungsinformationen und Stil.
    /// 
    /// 
    /// Ein Wertobjekt.
    /// </summary>
    public static YearMonth ParseExact(string s, string[] formats, IFormatProvider provider, DateTimeStyles style)
    {
      if (formats == null)
      {
        throw new ArgumentNullException("formats");
      }
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      var strFormats = new string[formats.Length];
      for (var i = 0; i < formats.Length; i++)
      {
        // Null entries are passed on unchanged.
        strFormats[i] = (formats[i] == null ? null : formats[i].Replace("/", "."));
      }
      return new YearMonth(DateTime.ParseExact(s, strFormats, provider, style));
    }

    /// <summary>
    /// Berechnet die Differenz zwischen dieser YearMonth-Instanz und einem angegebenen YearMonth- Instanz.
    /// </summary>
    /// 
    /// <returns>
    /// Ein TimeSpan-Objekt, das den Differenzbetrag zwischen den beiden angegebenen Jahren und Monaten, ausgedrückt in Tagen, Stunden, Minuten und Sekunden.
    /// </returns>
    public TimeSpan Subtract(YearMonth value)
    {
      return this - value;
    }

    /// <summary>
    /// Subtrahiert eine angegebene TimeSpan-Instanz von dieser YearMonth-Instanz.
    /// </summary>
    /// 
    /// <returns>
    /// Ein Objekt, das die Differenz aus dem Wert dieser Instanz und der angegebenen TimeSpan-Instanz darstellt.
    /// </returns>
    public YearMonth Subtract(TimeSpan value)
    {
      return this - value;
    }

    /// <summary>
    /// Konvertiert den Jahr-Monat in eine Zeichenfolge im Langformat.
    /// </summary>
    public string ToLongString()
    {
      return this._dt.ToString("MMMM yyyy", _de);
    }

    /// <summary>
    /// Konvertiert den Jahr-Monat in eine Zeichenfolge im Langformat unter Verwendung der angegebenen Formatierungsinformationen.
    /// </summary>
    public string ToLongString(IFormatProvider provider)
    {
      return this._dt.ToString("MMMM yyyy", provider);
    }

    /// <summary>
    /// Konvertiert den Jahr-Monat in eine Zeichenfolge im Kurzformat (MM/yyyy).
    /// </summary>
    public string ToShortString()
    {
      // The escaped slash is written literally instead of the culture's date separator, giving
      // e.g. "03/2024".
      return this._dt.ToString(@"MM\/yyyy", _de).Replace(".", "/");
    }

    /// <summary>
    /// Konvertiert den Jahr-Monat in eine Zeichenfolge im Kurzformat (MM/yyyy) unter Verwendung der angegebenen Formatierungsinformationen.
    /// </summary>
    public string ToShortString(IFormatProvider provider)
    {
      return this._dt.ToString(@"MM\/yyyy", provider).Replace(".", "/");
    }

    /// <summary>
    /// Konvertiert den Jahr-Monat in eine Zeichenfolge im Kurzformat.
    /// </summary>
    public override string ToString()
    {
      return this.ToShortString();
    }

    /// <summary>
    /// Konvertiert den Jahr-Monat in eine Zeichenfolge im Kurzformat.
    /// </summary>
    public string ToString(IFormatProvider provider)
    {
      return this.ToShortString();
    }

    /// <summary>
    /// Konvertiert den Jahr-Monat im angegebenen Format in eine Zeichenfolge.
    /// </summary>
    public string ToString(string format)
    {
      // Round-trip and sortable formats would print day and time, so they are reduced to the short
      // form.
      if (format == "O" || format == "o" || format == "s")
      {
        return this._dt.ToString(@"MM\/yyyy", _de);
      }
      return this._dt.ToString(format, _de);
    }

    /// <summary>
    /// Konvertiert den Jahr-Monat im angegebenen Format unter Verwendung der angegebenen Formatierungsinformationen in eine Zeichenfolge.
    /// </summary>
    public string ToString(string format, IFormatProvider provider)
    {
      // Unlike ToString(string), O and s are not mapped here and print the full underlying date.
      return this._dt.ToString(format, provider);
    }

    public static bool TryParse(string s, out YearMonth result)
    {
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      // On failure d is DateTime.MinValue, so result becomes MinValue; only the return value tells
      // success.
      var fResult = DateTime.TryParse(s, out var d);
      result = new YearMonth(d);
      return fResult;
    }

    public static bool TryParse(string s, IFormatProvider provider, DateTimeStyles style, out YearMonth result)
    {
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      var fResult = DateTime.TryParse(s, provider, style, out var d);
      result = new YearMonth(d);
      return fResult;
    }

    public static bool TryParseExact(string s, string format, IFormatProvider provider, DateTimeStyles style, out YearMonth result)
    {
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      if (!string.IsNullOrEmpty(format))
      {
        format = format.Replace("/", ".");
      }
      var fResult = DateTime.TryParseExact(s, format, provider, style, out var d);
      result = new YearMonth(d);
      return fResult;
    }

    public static bool TryParseExact(string s, string[] formats, IFormatProvider provider, DateTimeStyles style, out YearMonth result)
    {
      if (formats == null)
      {
        throw new ArgumentNullException("formats");
      }
      if (!string.IsNullOrEmpty(s))
      {
        s = s.Replace("/", ".");
      }
      var strFormats = new string[formats.Length];
      for (var i = 0; i < formats.Length; i++)
      {
        strFormats[i] = (formats[i] == null ? null : formats[i].Replace("/", "."));
      }
      var fResult = DateTime.TryParseExact(s, strFormats, provider, style, out var d);
      result = new YearMonth(d);
      return fResult;
    }

    #endregion methods ohne string

    #region public void statics

    /// <summary>
    /// Caps value at max. A null on either side returns value unchanged, so a missing bound imposes
    /// no limit.
    /// </summary>
    public static YearMonth? ReduceToMax(YearMonth? value, YearMonth? max)
    {
      if (value == null || max == null)
      {
        return value;
      }
      else if (value.Value > max.Value)
      {
        return max;
      }
      return value;
    }

    /// <summary>
    /// Lifts value to min. A null on either side returns value unchanged.
    /// </summary>
    public static YearMonth? GrowToMin(YearMonth? value, YearMonth? min)
    {
      if (value == null || min == null)
      {
        return value;
      }
      else if (value.Value < min.Value)
      {
        return min;
      }
      return value;
    }

    /// <summary>
    /// Orders ranges by start, and by end only when the starts tie. A null bound ranks below any
    /// set bound in both positions, e.g. (2024-01, null) against (2024-01, 2024-06) gives -1.
    /// </summary>
    public static int CompareRange(YearMonth? von1, YearMonth? bis1, YearMonth? von2, YearMonth? bis2)
    {
      var iResult = 0;
      if (von1 != null || von2 != null)
      {
        if (von1 != null && von2 != null)
        {
          iResult = Compare(von1.Value, von2.Value);
        }
        else if (von1 == null && von2 != null)
        {
          iResult = -1;
        }
        else if (von1 != null && von2 == null)
        {
          iResult = 1;
        }
      }

      if (iResult == 0)
      {
        if (bis1 != null || bis2 != null)
        {
          if (bis1 != null && bis2 != null)
          {
            iResult = Compare(bis1.Value, bis2.Value);
          }
          else if (bis1 == null && bis2 != null)
          {
            iResult = -1;
          }
          else if (bis1 != null && bis2 == null)
          {
            iResult = 1;
          }
        }
      }

      return iResult; // 0 gleich
    }
    #endregion public void statics
  }

}
