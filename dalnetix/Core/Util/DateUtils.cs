using System;

namespace dalnetix.Core.Util
{
    static class DateUtils
    {
        // ISO 8601: weeks start on Monday, week 1 holds the year's first Thursday
        internal static CalendarWeek GetCalendarWeek(DateTime _date)
        {
            // (DayOfWeek + 6) % 7 counts Monday as 0 and Sunday as 6, so Monday moves 3 days on
            // and Sunday 3 back.
            DateTime _thursday = _date.Date.AddDays(3 - ((int)_date.DayOfWeek + 6) % 7);

            // Counts from the Thursday's year, so early January can get the last week of the year
            // before.
            return new CalendarWeek((_thursday.DayOfYear - 1) / 7 + 1);
        }
    }
}
