using System.Xml;

namespace dalnetix
{
    // Design of a touchable popup area: a key of the keyboard, the alpha field, the alpha error box
    public class CPopupClickAreaData
    {
        internal int myKey;
        internal int myLeft;
        internal int myTop;
        internal int myWidth;
        internal int myHeight;
        internal string myIcon;
        internal string myIconDown;
        internal string myIconSec;
        internal string myPrimeText;
        internal string mySecText;
        internal CTextData myTextData;

        public CPopupClickAreaData(XmlReader _xml)
        {
            loadXmlData(_xml);
        }

        // <click key="904" left="0" top="180" width="90" height="60" ico="key" ico_down="key_down" ico_sec="key_on"
        //        text="Shift" text_sec="SHIFT">
        //   <txt left="0" top="0" width="90" height="60" align="center" />
        // </click>
        // key: 1.. character keys (texts from the keyboard layout), 901..909 the special keys of CTastatur;
        // left/top: in the keyboard area; ico: background, ico_down: while pressed, ico_sec: in the second state;
        // text: shown when the layout has no text for the key, text_sec: shown in the second state (caps lock, shift on);
        // txt: place and font of the text (CTextData). Left out: no such icon or text (numbers: 0); key only for keys.
        // The IME keys are found by their place in the order of the click elements: key n is the (n + 8)th element.
        private void loadXmlData(XmlReader _xml)
        {
            // TryParse writes 0 for a missing or non-numeric value, so such attributes read as 0
            // without an error.
            int.TryParse(_xml.GetAttribute("key"), out myKey);
            int.TryParse(_xml.GetAttribute("left"), out myLeft);
            int.TryParse(_xml.GetAttribute("top"), out myTop);
            int.TryParse(_xml.GetAttribute("width"), out myWidth);
            int.TryParse(_xml.GetAttribute("height"), out myHeight);
            // GetAttribute gives null for a missing attribute; a null icon or text means that
            // variant is not there.
            myIcon = _xml.GetAttribute("ico");
            myIconDown = _xml.GetAttribute("ico_down");
            myIconSec = _xml.GetAttribute("ico_sec");
            myPrimeText = _xml.GetAttribute("text");
            mySecText = _xml.GetAttribute("text_sec");

            // myTextData stays null unless a txt child makes readChildren run the callback.
            CTastaturLayout.readChildren(_xml, "txt", () => myTextData = new CTextData(_xml));
        }
    }
}
