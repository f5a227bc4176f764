/*
 * Builds a chart legend of two vector icons from an XML fragment. CChartLegendData scans the
 * reader for ico_legend_serial and ico_legend_serial_color and keeps their icon data, and
 * CChartLegend turns each one into a CIconVector. Calling run places both icons on a canvas and
 * sets their icon names; clear takes them off again.
 */
using System.Windows.Controls;
using System.Xml;

namespace dalnetix.UI.Module
{
    class CChartLegendData
    {
        internal CIconVectorData icoLegendSerialData;
        internal CIconVectorData icoLegendSerialColorData;

        public CChartLegendData(XmlReader _xml)
        {
            loadXmlData(_xml);
        }

        private void loadXmlData(XmlReader _xml)
        {
            // The loop stops only when Read returns false, so it scans every element the reader
            // still yields; if a name appears twice, the later one wins.
            _xml.MoveToContent();

            while (_xml.Read())
            {
                switch (_xml.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (_xml.Name)
                        {
                            case "ico_legend_serial":
                                icoLegendSerialData = new CIconVectorData(_xml);
                                break;
                            case "ico_legend_serial_color":
                                icoLegendSerialColorData = new CIconVectorData(_xml);
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    class CChartLegend
    {
        CIconVector icoLegendSerial;
        CIconVector icoLegendSerialColor;
        internal string IconName { get; set; }

        public CChartLegend(CChartLegendData _data)
        {
            icoLegendSerial = new CIconVector(_data.icoLegendSerialData);
            icoLegendSerialColor = new CIconVector(_data.icoLegendSerialColorData);
        }

        public void run(Canvas _parent, BAR_COLOR _color, LAYOUT_TYPE _ltype)
        {
            icoLegendSerial.run(_parent);

            // The series icon keeps the name from its XML data unless IconName was set to a
            // non-empty value before run.
            if (!string.IsNullOrEmpty(IconName)) { icoLegendSerial._icon = IconName; }

            icoLegendSerialColor.run(_parent);
            // The color icon's name comes from the bar color and the layout type, not from the
            // XML, so it matches the bars.
            icoLegendSerialColor._icon = BarChart_BarIconData.GetLegendIconName(_color, _ltype);
        }

        public void clear()
        {
            icoLegendSerial.clear();
            icoLegendSerialColor.clear();
        }
    }
}
