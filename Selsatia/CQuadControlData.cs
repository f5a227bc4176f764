/*
 * Holds the control strip's layout read from a "quad_control" element: the raw left, top, width
 * and height attribute strings, which CQuadControl parses later, and the data of its btn_left,
 * btn_right and tabs children.
 */
using System;
using dalnetix;

namespace Selsatia
{
    internal class CQuadControlData
    {
        internal String myLeft;
        internal String myTop;
        internal String myWidth;
        internal String myHeight;

        internal CButtonData myBtnLeftData = null;
        internal CButtonData myBtnRightData = null;
        internal CQuadControlTabsData myTabsData = null;

        public CQuadControlData (System.Xml.XmlReader _xml)
		{
            loadXmlData(_xml);
		}

        private void loadXmlData(System.Xml.XmlReader _xml)
        {
            myLeft = _xml.GetAttribute("left");
            myTop = _xml.GetAttribute("top");
            myWidth = _xml.GetAttribute("width");
            myHeight = _xml.GetAttribute("height");

            // Children are read until this element's end tag. Unknown children are ignored, a
            // repeated child replaces the earlier one, and an empty element leaves all three null.
            if (!_xml.IsEmptyElement)
            {
                string nodeName = _xml.Name;
                while (_xml.Read())
                {
                    if (_xml.NodeType == System.Xml.XmlNodeType.EndElement && _xml.Name == nodeName)
                    {
                        break;
                    }

                    if (_xml.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        switch (_xml.Name)
                        {
                            case "btn_left":
                                myBtnLeftData = new CButtonData(_xml);
                                break;

                            case "btn_right":
                                myBtnRightData = new CButtonData(_xml);
                                break;

                            case "tabs":
                                myTabsData = new CQuadControlTabsData(_xml);
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
        }
    }
}
