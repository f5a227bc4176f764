/*
 * Reads a tab strip's layout from XML: its position, size and empty-tab icon name as attribute
 * strings, and one CQuadControlTabItemData per nested tab element in document order. Parsing stops
 * at the strip's own end tag.
 */
using System.Xml;
using System.Collections.Generic;

namespace Selsatia
{
	class CQuadControlTabsData
	{
		internal string				myLeft;
		internal string				myTop;
		internal string				myWidth;
		internal string				myHeight;
		internal string				myIcoTabEmptyName;
		internal List<CQuadControlTabItemData>	myTabDataList;

		//------------------------------------------------------------------------------
		public CQuadControlTabsData(XmlReader _xml)
		{
			myTabDataList = new List<CQuadControlTabItemData>();
			loadXmlData(_xml);
		}

		//------------------------------------------------------------------------------
		private void loadXmlData(XmlReader _xml)
		{
			myLeft				= _xml.GetAttribute("left");
			myTop				= _xml.GetAttribute("top");
			myWidth				= _xml.GetAttribute("width");
			myHeight			= _xml.GetAttribute("height");
			// Null when the attribute is absent, in which case no empty-tab icon is created.
			myIcoTabEmptyName	= _xml.GetAttribute("ico_tab_empty");
			if (!_xml.IsEmptyElement) {
				string	myName = _xml.Name;
				while (_xml.Read()) {
					if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == myName) {
						return;
					}
					if (_xml.NodeType == XmlNodeType.Element) {
						string	cmdName = _xml.Name;
						switch (cmdName) {
						case "tab" : {
							// The item parser consumes the tab up to its end tag, so this loop
							// never sees its children. A self-closing tab still yields an entry
							// that has only attributes.
							CQuadControlTabItemData tabItemData = new CQuadControlTabItemData(_xml);
							myTabDataList.Add(tabItemData);
							break;
						}
						}
					}
				}
			}
		}
	}
}
