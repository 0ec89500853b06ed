using System;
using System.Globalization;

namespace Peltaro
{
    public static class DateTimeUtil
    {
        /// <summary>
        /// Converts the specified datetime to date by removing the time
        /// </summary>
        /// <param name="dateTime">The datetime</param>
        /// <returns>The date</returns>
        public static DateTime StrokeZero(DateTime dateTime)
        {
            // The result has Kind Unspecified whatever the input's Kind was.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
        }

        static GregorianCalendar gregorianCalendar = new GregorianCalendar();

        /// <summary>
        /// Return the week number in the year 
        /// </summary>
        /// <param name="dateTime">The date</param>
        /// <returns>The week number</returns>
        public static int GetWeekOfYear(DateTime dateTime)
        {
            // Weeks start on Monday, and week 1 is the first week with four days in the year.
            // Early January days can therefore return 52 or 53.
            return gregorianCalendar.GetWeekOfYear(dateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        public static Object NullIfNoTicks(DateTime dateTime)
        {
            // Zero ticks is default(DateTime), i.e. DateTime.MinValue. Any other value is returned
            // boxed.
            if (dateTime.Ticks == 0)
                return null;

            return dateTime;
        }
    }
}
