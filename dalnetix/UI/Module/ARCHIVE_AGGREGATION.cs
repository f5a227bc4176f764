/*
 * How archive values are combined: minimum, maximum or average.
 */
namespace dalnetix.UI.Module
{
    public enum ARCHIVE_AGGREGATION
    {
        MIN,
        MAX,
        AVERAGE
    }
}
