/*
 * Holds an optional start month and end month exactly as passed in; they are not reordered or
 * checked, and the parameterless constructor leaves both null.
 */
namespace Else.Base.Types
{
  public class YearMonthPair
  {
    #region construction

    public YearMonthPair()
    {
      // leer
    }

    public YearMonthPair(YearMonth? f, YearMonth? t)
    {
      From = f;
      To = t;
    }

    #endregion construction

    #region public properties

    /// <summary>
    /// Anfangs-YearMonth.
    /// </summary>
    public YearMonth? From { get; private set; }

    /// <summary>
    /// End-YearMonth.
    /// </summary>
    public YearMonth? To { get; private set; }

    #endregion public properties
  }
}
