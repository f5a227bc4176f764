/*
 * Holds one week number, set once; DateUtils.GetCalendarWeek creates it.
 */
namespace dalnetix.Core.Util
{
    class CalendarWeek
    {
        internal int Week { get; private set; }

        internal CalendarWeek(int _week)
        {
            Week = _week;
        }
    }
}
