/*
 * Sets up the runtime from a framework configuration element: fixed environment values and logging
 * first, then design, icon, translation and keyboard files named by child elements. Each child's
 * path attribute is joined to the parent's path, and the file is loaded from the container's
 * storage; a missing file skips that child. Language and keyboard choices follow the container's
 * runtime language, matched against lang ids. The reader must start on the framework element, and
 * each helper returns at the end tag of the element it started on.
 */
using System;
using System.Net.NetworkInformation;
using System.Xml;
using System.IO;
using dalnetix;

namespace Selsatia
{
	class GPFramework
	{
		//################################################################################
		public GPFramework(XmlReader reader) 
		//################################################################################
		{
			// init runs before any file is read, so the system id and log files exist when loading
			// begins.
			init();

			string	myName	= reader.Name;
			string	parentPath	= reader.GetAttribute("path");
			while(reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element) {
					// Computed while the reader is still on the element, because readLanguageCode
					// and readKeyboardMap move the reader past it.
					string	newPath		= parentPath + "/" + reader.GetAttribute("path");
					byte[]	data;
					switch(reader.Name){
					case "design"		:
						data			= GPContainer.Instance.LoadFile(GPContainer._StorageId, newPath);
						if (data == null) {
							break;
						}
						readDesign(data);
						break;
					case "icons"		:
						data			= GPContainer.Instance.LoadFile(GPContainer._StorageId, newPath);
						if (data == null) {
							break;
						}
						CIconVector.init();
						CIconVector.addArchiv(new MemoryStream(data));
						break;
					case "language_map"	:
						// The language code is read from the language_map children before the
						// translation file loads.
						readLanguageCode(reader);
						data				= GPContainer.Instance.LoadFile(GPContainer._StorageId, newPath);
						if (data == null) {
							break;
						}
						CTranslate.readTransData(new MemoryStream(data));
						break;
					case "keyboard_map"	:
						readKeyboardMap(reader, parentPath);
						break;
					}
				}else if(reader.NodeType == XmlNodeType.EndElement && reader.Name == myName){
					return;
				}
			}
		}

		void readLanguageCode(XmlReader _reader)
		{
			string	myName	= _reader.Name;
			string	runLanguage	= GPContainer.Instance.runtimeLang();
			while(_reader.Read()) {
				if (_reader.NodeType == XmlNodeType.Element) {
					switch(_reader.Name){
					case "lang"		:
						string	id	= _reader.GetAttribute("id");
						if (id == runLanguage) {
							// The lang element's text becomes the language code; if several ids
							// match, the last one wins.
							CTranslate._langCode	= _reader.ReadString();
						}
						break;
					}
				}else if(_reader.NodeType == XmlNodeType.EndElement && _reader.Name == myName){
					return;
				}
			}
		}
	
		void readKeyboardMap(XmlReader _reader, string _parentPath)
		{
			string	myName	= _reader.Name;
			while(_reader.Read()) {
				if (_reader.NodeType == XmlNodeType.Element) {
					string	cmdName	= _reader.Name;
					switch(cmdName){
					case "lang"						:
						string	id					= _reader.GetAttribute("id");
						if (GPContainer.Instance.runtimeLang() == id) {
							// Only the lang block matching the runtime language is read; the
							// others are walked past element by element.
							readKeyboard(_reader, _parentPath);
						}
						break;
					}
				}else if(_reader.NodeType == XmlNodeType.EndElement && _reader.Name == myName){
					return;
				}
			}
		}
		
		void readKeyboard(XmlReader _reader, string _parentPath)
		{
			string	myName	= _reader.Name;
			while(_reader.Read()) {
				if (_reader.NodeType == XmlNodeType.Element) {
					string	cmdName	= _reader.Name;
					switch(cmdName){
					case "keyboard"					:
						string	id                  	= _reader.GetAttribute("id");
						_reader.MoveToContent();
						// The keyboard element's text is a path relative to the framework's parent
						// path, and its id attribute, converted to an integer, keys the layout.
						string	path					= _parentPath + "/" + _reader.ReadString();
						byte[]	data				= GPContainer.Instance.LoadFile(GPContainer._StorageId, path);
						if (data != null) {
							XmlReader	xml			= XmlReader.Create(new MemoryStream(data));
							xml.MoveToContent();
							CTastatur._item.addKeyboardLayout(Convert.ToInt32(id), xml);
						}
						break;
					}
				}else if(_reader.NodeType == XmlNodeType.EndElement && _reader.Name == myName){
					return;
				}
			}
		}

		void init()
		{
			NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

			// The first interface whose physical address string is non-empty supplies the system
			// id, and every interface checked up to then is logged. If none has an address,
			// systemId keeps its previous value.
			foreach (NetworkInterface nic in allNetworkInterfaces) {
				string	myHardwareAddr=nic.GetPhysicalAddress().ToString();
				GPContainer.Instance.logDebug("Retrieve SystemID from NIC: " + nic.Description);
				GPContainer.Instance.logDebug("Physical Address: " + nic.GetPhysicalAddress().ToString());
				if (myHardwareAddr.Length > 0) {
					CQuadEnvironment._item.systemId	= myHardwareAddr;
					break;
				}
			}

			CQuadEnvironment._item.currentUser		= "";
			CQuadEnvironment._item.ScreenMode		= 1;

			CLog.init("giraplugins_error.log", "giraplugins_info.log");

			CSkins._layoutMenu						= 98;
			CSkins._layoutRooms						= 99;
			CSkins._layoutDevices					= 99;
		}

		//###############################################################################
		private void readDesign(byte[] _data)
		//###############################################################################
		{
			XmlReader	xml	= XmlReader.Create(new MemoryStream(_data));
			xml.MoveToContent();

			// Elements of the design file are visited at any depth. Only the listed names are
			// acted on, and screen is ignored.
			while (xml.Read()) {
				if (xml.NodeType == XmlNodeType.Element) {
					string	cmdName	= xml.Name;
					switch(cmdName) {
					case "screen"            	: break;
					case "fonts"				:
						// The base font family is set before the font data is handed on.
						string	fontBase = xml.GetAttribute("base");
						CText.setFontFamily(fontBase);
						CFonts.onDesignData(xml);
						break;
					case "keyboard"            	: CTastatur._item.loadDesign(xml, -80);				break;
					case "popup_alpha_error"	:	CAlphaPopupError._item.loadDesign(xml);				break;
					case "popup_alpha_base"     :   CAlphaPopupBase.onBaseData(xml, -80);					break;
					}
				}
			}
		}
	}
}
