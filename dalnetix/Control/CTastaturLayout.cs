using System;
using System.Collections.Generic;
using System.Xml;

namespace dalnetix
{
    // A keyboard layout of one language (CTastatur.addKeyboardLayout: id 0 = first, 1 = second language)
    public class CTastaturLayout
    {
        /// <summary>
        /// Pages by page id; a later page with the same id replaces the earlier one.
        /// </summary>
        Dictionary<int, CTastaturLayoutPage> myPages = new Dictionary<int, CTastaturLayoutPage>();

        // Keyboard layout file, the reader stands on its root element (any name):
        //   <keyboard>
        //     <page id="0">
        //       <key id="1" text="q" />
        //     </page>
        //   </keyboard>
        // page id: 0 = normal, 1 = shift or caps lock, 2 = special characters, 3 = special characters with shift or caps lock.
        // key id: the key number of a click area of the keyboard design (<click key="1">);
        // text: what the key shows and types; a key without text on a page shows its design text and types nothing.
        public void load(XmlReader _xml)
        {
            // A missing or non-numeric id attribute throws; the error is logged, loading stops and
            // the pages read before it stay.
            try
            {
                readChildren(_xml, "page", () =>
                    myPages[int.Parse(_xml.GetAttribute("id"))] = new CTastaturLayoutPage(_xml));
            }
            catch (Exception err)
            {
                CLog.logError(GetType().FullName, err);
            }
        }

        // null when the layout has no such page
        public CTastaturLayoutPage getPage(int _page)
        {
            CTastaturLayoutPage page;
            // TryGetValue leaves page null when the id is missing.
            myPages.TryGetValue(_page, out page);
            return page;
        }

        // Calls _read for each child element named _child of the element the reader stands on; ends on its end element
        internal static void readChildren(XmlReader _xml, string _child, Action _read)
        {
            // An empty element has no end element, so reading on would run past it into the
            // following nodes.
            if (_xml.IsEmptyElement)
                return;

            // Kept because the reader moves on; the end element of this name ends the loop.
            string myName = _xml.Name;
            while (_xml.Read())
            {
                if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == myName)
                    return;

                // For a page, _read reads up to that page's end element, so the loop resumes after
                // it.
                if (_xml.NodeType == XmlNodeType.Element && _xml.Name == _child)
                    _read();
            }
        }
    }
}
