/*
 * Reads one tab's layout from XML: position, size and icon names as attribute strings, and its
 * title from a nested txt element. The reader must sit on the tab element. Loading consumes it up
 * to its matching end tag, so the caller's loop continues after the tab.
 */
using System.Xml;
using dalnetix;

namespace Selsatia
{
	class CQuadControlTabItemData
	{
		internal string				myLeft;
		internal string				myTop;
		internal string				myWidth;
		internal string				myHeight;
		internal string				myIcoDownName;
		internal string				myIcoTabName;
		internal CTextData			myTitelData;
	
		//------------------------------------------------------------------------------
		public CQuadControlTabItemData(XmlReader _xml)
		{
			loadXmlData(_xml);
        }
		
		//##############################################################################

		//------------------------------------------------------------------------------
		public void loadXmlData(XmlReader _xml)
		{
			// Attributes are read first because the loop below moves the reader off this element.
			myLeft				= _xml.GetAttribute("left");
			myTop				= _xml.GetAttribute("top");
			myWidth				= _xml.GetAttribute("width");
			myHeight			= _xml.GetAttribute("height");
			myIcoDownName 		= _xml.GetAttribute("ico_down");
			myIcoTabName 		= _xml.GetAttribute("ico_tab");
			if (!_xml.IsEmptyElement) {
				string	myName	= _xml.Name;
				while (_xml.Read()) {
					if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == myName) {
						return;
					}
					if (_xml.NodeType == XmlNodeType.Element) {
						string	cmdName	= _xml.Name;
						switch (cmdName) {
						case "txt" :
							// If several txt elements appear, the last one is kept.
							myTitelData			= new CTextData(_xml);
							break;
						}
					}
				}
			}
		}
	}	
}
