/*
 * Builds the icon names of chart bars from a colour and a suffix. The instance properties take the
 * colour from BarColor, while GetLegendIconName takes the colour as an argument and picks the
 * suffix from the layout type.
 */
namespace dalnetix.UI.Module
{
    // icon names of the bars: chart_bar_<color>[_active], chart_bar_<color>_layer1[_active],
    // chart_bar_<color>_layer2[_active] and chart_bar_neutral (<color> = red, green, blue, yellow, gray)
    class BarChart_BarIconData
    {
        internal BAR_COLOR BarColor { get; set; }

        internal string icon { get { return GetIconName(BarColor, ""); } }
        internal string icon_active { get { return GetIconName(BarColor, "_active"); } }
        internal string icon_neutral { get { return "chart_bar_neutral"; } }
        internal string icon_layer1 { get { return GetIconName(BarColor, "_layer1"); } }
        internal string icon_layer1_active { get { return GetIconName(BarColor, "_layer1_active"); } }
        internal string icon_layer2 { get { return GetIconName(BarColor, "_layer2"); } }
        internal string icon_layer2_active { get { return GetIconName(BarColor, "_layer2_active"); } }

        /// <summary>
        /// LAYER_1 gives the layer1 icon and LAYER_2 the layer2 icon; any other value gives the
        /// plain icon, e.g. (BLUE, LAYER_BOTH) gives chart_bar_blue.
        /// </summary>
        public static string GetLegendIconName(BAR_COLOR _color, LAYOUT_TYPE _type)
        {
            switch (_type)
            {
                case LAYOUT_TYPE.LAYER_1: return GetIconName(_color, "_layer1");
                case LAYOUT_TYPE.LAYER_2: return GetIconName(_color, "_layer2");
            }
            return GetIconName(_color, "");
        }

        /// <summary>
        /// The enum name is lower-cased, so GRAY with "_active" gives chart_bar_gray_active.
        /// </summary>
        private static string GetIconName(BAR_COLOR _color, string _suffix)
        {
            return "chart_bar_" + _color.ToString().ToLower() + _suffix;
        }
    }
}
