using System;

namespace CalbeVo.Extensions
{
    /// <summary>
    /// Calendar helpers on dates; weeks start on Monday.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Monday of the date's week, at midnight.
        /// </summary>
        public static DateTime FirstDayOfWeek(this DateTime date)
        {
            return date.Date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
        }

        /// <summary>
        /// Calendar months from the month of <paramref name="from"/> to that of <paramref name="to"/>
        /// (negative when to comes first).
        /// </summary>
        public static int NumberOfMonths(this DateTime from, DateTime to)
        {
            return (to.Year - from.Year) * 12 + to.Month - from.Month;
        }
    }
}
