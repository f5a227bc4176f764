/*
 * Loads stored archive blocks for a list of keys from local plugin files. Each key's file is
 * parsed into per-block count, sum, min and max arrays and handed to a caller-supplied item
 * callback, and a completion callback fires at the end. The constructor fixes the start time,
 * block size, block count, keys and per-key values that together form each file path. run stores
 * the callbacks, calls onItemComplete for each key in order and ends with onAllComplete, which
 * clears both callbacks so a later run must pass them again. Every exception is logged and
 * swallowed.
 */
using System;
using System.IO;
using System.Globalization;
using System.Xml;
using dalnetix;

namespace Selsatia
{
	class CDownloadArchiv
	{
		DateTime					myStart	= DateTime.MaxValue;
		int							myBlockSize;
		int							myBlockCount;
		int[]						myKeys;
		int[]						myPrec;
		CQuadEnvironment.DelegateArchivItemComplete	myOnItemComplete;
		CQuadEnvironment.DelegateArchivComplete		myOnComplete;
		/// <summary>
		/// Stored numbers are parsed with a dot as the decimal separator whatever the machine
		/// culture is, so "12.5" reads as twelve and a half.
		/// </summary>
		NumberFormatInfo nfi;

		public CDownloadArchiv(DateTime _start, int _blockSize, int _blockCount, int[] _keys, int[] _prec)
		{
			try{
				myStart		= _start;
				myBlockSize	= _blockSize;
				myBlockCount= _blockCount;
				myKeys		= _keys;
				myPrec		= _prec;

				nfi = new NumberFormatInfo();
				nfi.NumberDecimalSeparator = ".";
			}catch(Exception _e){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}

		public void run(string _sessKey, CQuadEnvironment.DelegateArchivItemComplete _onItemComplete, CQuadEnvironment.DelegateArchivComplete _onComplete)
		{
			try {
				myOnItemComplete	= _onItemComplete;
				myOnComplete		= _onComplete;
				// Only minute precision enters the path, so two starts within the same minute
				// share one file.
				string						startStr	= myStart.ToString("yyMMddHHmm");
				if(myKeys != null && myKeys.Length > 0) {
					for(int pos = 0; pos < myKeys.Length; pos++){
						// myPrec is indexed alongside myKeys, so it needs at least as many
						// entries. A key whose file is missing still reaches onItemComplete with
						// whatever LoadFile returned.
						string		fileName	= "plugins\\arch\\" + myKeys[pos].ToString() + "\\" + startStr + "\\" + myBlockSize.ToString() + "\\" + myBlockCount.ToString() + "\\" + myPrec[pos].ToString();
						byte[]		itemData	= GPContainer.Instance.LoadFile("", fileName);
						onItemComplete(itemData, myKeys[pos]);
					}
					onAllComplete();
				}else{
					onAllComplete();
				}
			}catch(Exception _e){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}

		void onItemComplete(byte[] itemData, int key)
		{
			try {
				if (myOnItemComplete != null) {
					// The arrays are sized by myBlockCount and filled in row order. Slots without
					// a row stay zero, and an empty or absent file yields all-zero arrays that are
					// still passed to the callback.
					int[]	countList	= new int[myBlockCount];
					double[]	sumList		= new double[myBlockCount];
					double[]	minList		= new double[myBlockCount];
					double[]	maxList		= new double[myBlockCount];

					int	pos      = 0;
					if(itemData != null && itemData.Length > 0) {
						XmlReader	xml			= XmlReader.Create(new MemoryStream(itemData));
						xml.MoveToContent();

						if (!xml.IsEmptyElement) {
							string	myName	= xml.Name;
							while (xml.Read()) {
								if (xml.NodeType == XmlNodeType.EndElement && xml.Name == myName) {
									break;
								}
								if (xml.NodeType == XmlNodeType.Element) {
									string	cmdName	= xml.Name;
									switch (cmdName) {
									case "row"			:
										// A row beyond myBlockCount, or an attribute that fails to
										// parse, throws into the catch below, so the callback is
										// not invoked for this key.
										countList[pos]	= int.Parse(xml.GetAttribute("count"));
										sumList[pos]	= double.Parse(xml.GetAttribute("sum"), nfi);
										minList[pos]	= double.Parse(xml.GetAttribute("min"), nfi);
										maxList[pos]	= double.Parse(xml.GetAttribute("max"), nfi);
										pos++;
										break;
									}
								}
							}
						}
					}
					myOnItemComplete(key, countList, sumList, minList, maxList);
				}
			}catch(Exception _e){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}

		void onAllComplete()
		{
			try {
				if(myOnComplete != null) {
					myOnComplete();
				}
				// Clearing after the final callback drops the references to the caller's
				// delegates.
				myOnItemComplete	= null;
				myOnComplete		= null;
			}catch(Exception _e){
				GPContainer.Instance.logDebug(_e.ToString());
			}
		}
	}
}
