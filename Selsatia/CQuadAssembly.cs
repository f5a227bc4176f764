/*
 * Holds an assembly's name, raw bytes and loaded Assembly object as internal fields, plus a helper
 * that turns a hex string into bytes.
 */
using System;
using System.Reflection;
using System.Globalization;

namespace Selsatia
{
	class CQuadAssembly
	{
		internal string				myAssemblyName			= null;
		internal byte[]				myAssemblyData			= null;
		internal Assembly			myAssembly				= null;
	
		//---------------------------------------------------------------------------
		private static byte[] stringToByteArray(string text)
		{
			// Each pair of hex digits becomes one byte, so "0AFF" gives {0x0A, 0xFF}; the input
			// needs an even length.
			byte[] buffer = new byte[text.Length / 2];
			for (int i = 0; i < text.Length; i = i + 2)
			{
				buffer[i / 2] = Byte.Parse(text[i].ToString() + text[i + 1].ToString(), NumberStyles.HexNumber);
			}
			return buffer;
		}
	
		//---------------------------------------------------------------------------
		public CQuadAssembly(){

		}
	}
}
