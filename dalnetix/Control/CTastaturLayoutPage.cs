using System.Collections.Generic;
using System.Xml;

namespace dalnetix
{
    // One page of a keyboard layout: the text of each key (format: see CTastaturLayout.load)
    public class CTastaturLayoutPage
    {
        Dictionary<int, string> myTexts = new Dictionary<int, string>();

        public CTastaturLayoutPage(XmlReader _xml)
        {
            // A duplicate key id keeps the last text; a key without a text attribute stores null,
            // like a key not listed.
            CTastaturLayout.readChildren(_xml, "key", () =>
                myTexts[int.Parse(_xml.GetAttribute("id"))] = _xml.GetAttribute("text"));
        }

        // null when the page has no text for the key
        public string getText(int _key)
        {
            string text;
            myTexts.TryGetValue(_key, out text);
            return text;
        }
    }
}
