/*
 * Parses one XML element that describes a scroll bar into raw string fields. It keeps the
 * element's own left, top, width and height, a background icon from an "ico_bg" child, and the
 * marker's top, height and range along with its icon from a "mark" child. No value is converted to
 * a number here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace dalnetix
{
    public class CPanelScrollData
    {
        internal String myLeft;
        internal String myTop;
        internal String myWidth;
        internal String myHeight;

        internal CIconVectorData icoBg;
        internal CIconVectorData icoMark;
        internal String scrollTop;
        internal String scrollHeight;
        internal String scrollRange;

        //! Constructor for graphical control scroll bar
        public CPanelScrollData(XmlReader _xml)
        {
           LoadData(_xml);
        }

        private void LoadData(XmlReader _xml)
        {
            // Reading through ReadSubtree limits the loop to this element; when the subtree reader
            // is disposed, the caller's reader is left on this element's end tag.
            using (XmlReader xml = _xml.ReadSubtree())
            {
                xml.MoveToContent();

                if (xml.HasAttributes)
                {
                    myLeft = xml.GetAttribute("left");
                    myTop = xml.GetAttribute("top");
                    myWidth = xml.GetAttribute("width");
                    myHeight = xml.GetAttribute("height");
                }

                // Child elements are matched at any depth inside the subtree. Names other than
                // "ico_bg" and "mark" are skipped, and a repeated name replaces the earlier value.
                if (!xml.IsEmptyElement)
                {
                    while (xml.Read())
                    {
                        if (xml.NodeType == XmlNodeType.Element)
                        {
                            switch (xml.Name)
                            {
                                case "ico_bg":
                                    icoBg = new CIconVectorData(xml);
                                    break;

                                case "mark":
                                    // The mark's attributes are read before its icon is built from
                                    // the same reader position, so they come from the mark element
                                    // itself; a missing attribute gives null.
                                    scrollTop = xml.GetAttribute("top");
                                    scrollHeight = xml.GetAttribute("height");
                                    scrollRange = xml.GetAttribute("range");
                                    icoMark = new CIconVectorData(xml);
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
}
