/*
 * Bar colours; their lower-case names form icon names, e.g. chart_bar_red.
 */
namespace dalnetix.UI.Module
{
    public enum BAR_COLOR
    {
        RED,
        GREEN,
        BLUE,
        YELLOW,
        GRAY
    }
}
