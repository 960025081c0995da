using System;
using System.Globalization;

namespace DBHandler
{
    /// <summary>
    /// First and last days of the week and of the month that hold a date. The week starts on the
    /// current culture's first day of the week.
    /// </summary>
    public static class DateTimeHelper
    {
        public static DateTime GetFirstDayOfWeek(DateTime date)
        {
            int offset = (7 + date.DayOfWeek - CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek) % 7;
            return date.Date.AddDays(-offset);
        }

        public static DateTime GetLastDayOfWeek(DateTime date)
        {
            return GetFirstDayOfWeek(date).AddDays(6);
        }

        public static DateTime GetFirstDayOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTime GetLastDayOfMonth(DateTime date)
        {
            return GetFirstDayOfMonth(date).AddMonths(1).AddDays(-1);
        }
    }
}
