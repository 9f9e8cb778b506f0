/*
 * Extension methods that convert a DateTime into a Date or into a YearMonth.
 */
namespace Else.Base.Types
{
    public static class DateTimeExtensions
    {
        public static Date ToDate(this System.DateTime dt)
        {
            // The Date constructor cuts the ticks to whole days, so 14:30 becomes midnight of that
            // day.
            return new Date(dt);
        }

        public static YearMonth ToYearMonth(this System.DateTime dt)
        {
            return new YearMonth(dt);
        }
    }
}
