/*
 * Loads one stored message list for a key and passes its dates and texts to a single callback. run
 * reads the file only when both key and count are positive. onItemComplete parses the file,
 * invokes the callback and then clears it, so the following onAllComplete call does nothing. When
 * no file is read, or parsing throws before the callback runs, onAllComplete instead reports key 0
 * with null lists, so the caller hears back once unless the callback itself throws.
 */
using System;
using System.IO;
using System.Xml;
using dalnetix;

namespace Selsatia
{
	class CDownloadMsgArchiv
	{
		int myKey;
		int myCount;
		CQuadEnvironment.DelegateMsgArchivComplete myOnComplete;

		public CDownloadMsgArchiv(int _key, int _count)
		{
			myKey		= _key;
			myCount		= _count;
		}

		public void run(string _sessKey, CQuadEnvironment.DelegateMsgArchivComplete	_onComplete)
		{
			try {
				myOnComplete	= _onComplete;
				if (myKey > 0 && myCount > 0) {
					// The count only shapes the file path; the list size actually comes from the
					// msgarch element.
					byte[] itemData	= GPContainer.Instance.LoadFile("", "plugins\\msg\\" + myKey.ToString() + "\\" + myCount.ToString());
					onItemComplete(itemData);
					onAllComplete();
				}else{
					onAllComplete();
				}
			}catch(Exception _e){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}

		void onItemComplete(byte[] itemData)
		{
			try{
				if (myOnComplete != null) {
					string[]	dateList	= null;
					string[]	textList	= null;
					int 	pos      	= 0;
					if (itemData != null && itemData.Length > 0) {
						XmlReader xml			= XmlReader.Create(new MemoryStream(itemData));
						xml.MoveToContent();

						if (!xml.IsEmptyElement) {
							string	myName	= xml.Name;
							while (xml.Read()) {
								if (xml.NodeType == XmlNodeType.EndElement && xml.Name == myName) {
									break;
								}
								if (xml.NodeType == XmlNodeType.Element) {
									string	cmdName	= xml.Name;
									int		count;
									switch (cmdName) {
									case "msgarch"	:
										count	= int.Parse(xml.GetAttribute("count"));
										// A count outside 1 to 1000 leaves both lists null, so
										// every msg element is skipped and the callback receives
										// nulls.
										if (count <= 0 || count > 1000) {
											break;
										}
										dateList	= new string[count];
										textList	= new string[count];
										break;
									case "msg"	:
										if (dateList != null && dateList.Length > pos) {
											dateList[pos]	= xml.GetAttribute("date");
											textList[pos]	= xml.GetAttribute("text");
										}
										// pos advances even for skipped messages, so with count 2
										// and three msg elements the third is dropped while the
										// first two fill the lists.
										pos++;
										break;
									}
								}
							}
						}
					}
					myOnComplete(myKey, dateList, textList);
					myOnComplete = null;
				}		
			}catch(Exception _e){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}

		void onAllComplete()
		{
			try{
				if (myOnComplete != null) {
					myOnComplete(0, null, null);
				}
				myOnComplete = null;		
			}catch(Exception _e){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}
	}
}
