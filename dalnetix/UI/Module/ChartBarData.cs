using System.Xml;

namespace dalnetix.UI.Module
{
    class ChartBarData
    {
        int myCount = 0;
        int mySpace1 = 0;
        int mySpace2 = 0;
        double myFullHeight = 0;

        internal int Count { get { return myCount; } }
        internal int Space1 { get { return mySpace1; } }
        internal int Space2 { get { return mySpace2; } }
        internal double FullHeight { get { return myFullHeight; } }

        internal CIconVectorData bar_Data;
        internal BarChart_BarIconData icon_Data = new BarChart_BarIconData();
        internal CIconVector[] Bars;

        internal ChartBarData(XmlReader _xml)
        {
            loadXmlData(_xml);
        }

        // <bar count="24" space1="20" space2="17" fullheight="200" left="40" top="60" width="16" height="200" />
        // left/top/width/height (CIconVectorData) = first bar; bar n is drawn space1 * n (space2 * n with two y axes)
        // to the right of it; fullheight = height of a 100 % bar. Only attributes: one element serves the three layers.
        private void loadXmlData(XmlReader _xml)
        {
            int.TryParse(_xml.GetAttribute("count"), out myCount);
            int.TryParse(_xml.GetAttribute("space1"), out mySpace1);
            int.TryParse(_xml.GetAttribute("space2"), out mySpace2);
            double.TryParse(_xml.GetAttribute("fullheight"), out myFullHeight);

            // The first bar's geometry comes from the attributes of this same element.
            bar_Data = new CIconVectorData(_xml);
            // Only holds the slots; ChartDetail.show fills them. A missing count gives no bars.
            Bars = new CIconVector[myCount];
        }
    }
}
