using System.Xml;

namespace dalnetix.UI.Module
{
    /// <summary>
    /// Design data for the x-axis labels. The spacing values are read-only after loading.
    /// </summary>
    class ChartAxisXData
    {
        int myCount = 0;
        int mySpace1 = 0;
        int mySpace2 = 0;
        int myIgnore = 0;

        internal int Count { get { return myCount; } }
        internal int Space1 { get { return mySpace1; } }
        internal int Space2 { get { return mySpace2; } }
        internal int Ignore { get { return myIgnore; } }

        internal CTextData LabelData;
        internal CText[] Labels;

        internal ChartAxisXData(XmlReader _xml)
        {
            loadXmlData(_xml);
        }

        // <axis_x count="24" space1="20" space2="17" ignore="2"><label left="40" top="270" width="16" height="20" size="12" /></axis_x>
        // label (CTextData, optional) = first label; label n is drawn space1 * n (space2 * n with two y axes)
        // to the right of it; ignore = labels left out after each shown label.
        private void loadXmlData(XmlReader _xml)
        {
            int.TryParse(_xml.GetAttribute("count"), out myCount);
            int.TryParse(_xml.GetAttribute("space1"), out mySpace1);
            int.TryParse(_xml.GetAttribute("space2"), out mySpace2);
            int.TryParse(_xml.GetAttribute("ignore"), out myIgnore);
            // Only holds the slots; ChartDetail.show fills them. If count is missing or not a
            // number, TryParse leaves 0 and the array is empty.
            Labels = new CText[myCount];

            if (!_xml.IsEmptyElement)
            {
                var _eName = _xml.Name;

                while (_xml.Read())
                {
                    // Stops at this element's own end tag, so the parent reader can continue after
                    // it.
                    if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == _eName)
                    {
                        break;
                    }
                    if (_xml.NodeType == XmlNodeType.Element && _xml.Name == "label")
                    {
                        LabelData = new CTextData(_xml);
                    }
                }
            }
        }
    }
}
