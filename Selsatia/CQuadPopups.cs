/*
 * Loads design settings for several popup types from one XML element, passing each recognized
 * child element by name to the matching popup class. Each child is handed over as its own subtree
 * reader, so a popup loader cannot read past its element, and disposing that reader leaves the
 * outer reader at the child's end tag. Unrecognized elements are ignored, and any exception is
 * logged as an error.
 */
using System;
using System.Xml;
using dalnetix;
using dalnetix.UI.Popup;
using dalnetix.UI.Cell;

namespace Selsatia
{
	static class CQuadPopups
	{
		public static void LoadDesignData(XmlReader _reader)
		{
			try {
				// Limiting reading to the current element keeps the loop from running into the
				// caller's following siblings.
				using(XmlReader xml			= _reader.ReadSubtree()) {
					if (!xml.IsEmptyElement) {
						while (xml.Read()) {
							switch (xml.NodeType) {
							case XmlNodeType.Element			:
								switch (xml.Name) {
								case "popup" 						: using(XmlReader childXml 		= xml.ReadSubtree()) { CPopup            		.LoadDesignData(childXml); } break;
								case "popup_list"					: using(XmlReader childXml 		= xml.ReadSubtree()) { CBaseListPopup<CListCell, CListCell.Data, CListCell.Item>.LoadDesignData(childXml); } break;
								case "popup_selection" 				: using(XmlReader childXml 		= xml.ReadSubtree()) { CBaseListPopup<CSelectableListCell, CSelectableListCell.Data, CSelectableListCell.Item>.LoadDesignData(childXml); } break;
								case "popup_numeric" 				: using(XmlReader childXml 		= xml.ReadSubtree()) { CNumericPopup			.LoadDesignData(childXml); } break;
								case "popup_text" 					: using(XmlReader childXml 		= xml.ReadSubtree()) { CTextPopup				.LoadDesignData(childXml); } break;
								case "popup_colorpicker" 			: using(XmlReader childXml		= xml.ReadSubtree()) { CColorPickerPopup		.LoadDesignData(childXml); } break;
								}
								break;
							}
						}
					}
				}
			}catch(Exception _e){
				CLog.logError(_e.ToString());
			}
		}
	}
}
