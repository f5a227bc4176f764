/*
 * Reads one chart view from XML. The name, time span and type come from attributes, defaulting to
 * "", 1440 and "D" when missing, along with an optional id; the bar and X-axis settings come from
 * child elements, up to the element's own end tag.
 */
using System.Xml;

namespace dalnetix.UI.Module
{
    class ChartDetailData
    {
        string myName = "";
        int myTimeSpan = 1440;
        string myType = "D";
        internal string ID { get; set; }

        internal string Name { get { return myName; } }
        internal int TimeSpan { get { return myTimeSpan; } }
        internal string Type { get { return myType; } }

        internal ChartBarData myBarLayer0_Data;
        internal ChartBarData myBarLayer1_Data;
        internal ChartBarData myBarLayer2_Data;
        internal ChartAxisXData myChartAxisXData;

        internal ChartDetailData(XmlReader _xml)
        {
            loadXmlData(_xml);
        }

        private void loadXmlData(XmlReader _xml)
        {
            // For an empty element nothing is read, not even the attributes, so the defaults stay
            // and the bar and axis data stay null.
            if (!_xml.IsEmptyElement)
            {
                var _eName = _xml.Name;
                myName = _xml.GetAttribute("name") ?? myName;
                int timeSpan;
                // A timespan that is missing or is not a number leaves 1440 in place.
                if (int.TryParse(_xml.GetAttribute("timespan"), out timeSpan))
                {
                    myTimeSpan = timeSpan;
                }
                myType = _xml.GetAttribute("type") ?? myType;
                ID = _xml.GetAttribute("id");

                while (_xml.Read())
                {
                    if(_xml.NodeType == XmlNodeType.EndElement && _xml.Name == _eName)
                    {
                        break;
                    }
                    if(_xml.NodeType == XmlNodeType.Element)
                    {
                        switch (_xml.Name)
                        {
                            case "bar":
                                // One bar element produces three separate ChartBarData objects, so
                                // each layer gets its own Bars array and its own color.
                                myBarLayer0_Data = new ChartBarData(_xml);
                                myBarLayer1_Data = new ChartBarData(_xml);
                                myBarLayer2_Data = new ChartBarData(_xml);
                                break;
                            case "axis_x":
                                myChartAxisXData = new ChartAxisXData(_xml);
                                break;
                            default: break;
                        }
                    }
                }
            }
        }
    }
}
