using System;

namespace WellaRio
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// The date of the first day of the week that holds dt, the week starting on firstDay.
        /// </summary>
        public static DateTime GetWeek(this DateTime dt, DayOfWeek firstDay)
        {
            int daysIntoWeek = (7 + (dt.DayOfWeek - firstDay)) % 7;
            return dt.Date.AddDays(-daysIntoWeek);
        }
    }
}
