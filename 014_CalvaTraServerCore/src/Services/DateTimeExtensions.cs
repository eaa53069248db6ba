using System;

namespace CalvaTra.Server.Core.Services
{
    /// <summary>
    /// Starts and ends of the month, week (Sunday to Saturday) and year of a date, moved by offset
    /// months, weeks or years.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTime StartOfMonth(DateTime date, int offset)
        {
            return new DateTime(date.Year, date.Month, 1).AddMonths(offset);
        }

        public static DateTime EndOfMonth(DateTime date, int offset)
        {
            return StartOfMonth(date, offset + 1).AddDays(-1);
        }

        public static DateTime StartOfWeek(DateTime date, int offset)
        {
            return date.Date.AddDays(-(int)date.DayOfWeek).AddDays(7 * offset);
        }

        public static DateTime EndOfWeek(DateTime date, int offset)
        {
            return StartOfWeek(date, offset).AddDays(6);
        }

        public static DateTime StartOfYear(DateTime date, int offset)
        {
            return new DateTime(date.Year + offset, 1, 1);
        }

        public static DateTime EndOfYear(DateTime date, int offset)
        {
            return new DateTime(date.Year + offset, 12, 31);
        }
    }
}
