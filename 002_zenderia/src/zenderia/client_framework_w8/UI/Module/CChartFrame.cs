using System.Xml;

namespace dalnetix.UI.Module
{
    static class CChartFrame
    {
        internal static int myLeft = 0;
        internal static int myTop = 0;
        internal static double myWidth = 0;
        internal static double myHeight = 0;

        // <frame_chart left="0" top="0" width="800" height="480"/>
        public static void LoadDesignData(XmlReader _xml)
        {
            _xml.MoveToContent();

            int.TryParse(_xml.GetAttribute("left"), out myLeft);
            int.TryParse(_xml.GetAttribute("top"), out myTop);
            double.TryParse(_xml.GetAttribute("width"), out myWidth);
            double.TryParse(_xml.GetAttribute("height"), out myHeight);
        }
    }
}
