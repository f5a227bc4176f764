namespace dalnetix
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public static class CTranslate
    {
        #region Fields

        // language code of the texts translate gives (GPFramework: the language map's <lang id="...">de</lang>)
        public static string _langCode = "";

        // language code -> key -> text
        private static readonly Dictionary<string, Dictionary<string, string>> myTexts =
            new Dictionary<string, Dictionary<string, string>>();

        #endregion

        #region Methods

        // Reads a translation file (the framework's language file, the client's, each plug-in class's):
        //   <translation>
        //       <text key="#mo" de="Mo" en="Mon" ... />
        //   </translation>
        // Each text element holds a key and, per language code (attribute name), its text; the root's name is free.
        // Every file adds to the same table; a later text of a key and language replaces the earlier one.
        public static void readTransData(Stream _xmlStream)
        {
            // Disposing the reader leaves _xmlStream open; the caller still owns and closes it.
            using (XmlReader xml = XmlReader.Create(_xmlStream))
            {
                while (xml.Read())
                {
                    // Only elements named text count; the root and any other element are passed
                    // over.
                    if (xml.NodeType == XmlNodeType.Element && xml.Name == "text")
                    {
                        string key = xml.GetAttribute("key");
                        // A text element without key adds nothing.
                        if (key == null)
                        {
                            continue;
                        }

                        // Every attribute but key is a language code; e.g. de="Mo" en="Mon" puts
                        // "Mo" under de and "Mon" under en.
                        while (xml.MoveToNextAttribute())
                        {
                            if (xml.Name == "key")
                            {
                                continue;
                            }

                            Dictionary<string, string> texts;
                            if (!myTexts.TryGetValue(xml.Name, out texts))
                            {
                                texts = new Dictionary<string, string>();
                                myTexts[xml.Name] = texts;
                            }
                            texts[key] = xml.Value;
                        }
                    }
                }
            }
        }

        // The key's text in the language _langCode, else the key itself.
        public static string translate(string _key)
        {
            Dictionary<string, string> texts;
            string text;
            // A null key is never looked up, so null comes back; a missing language or key gives
            // the key itself, e.g. "#mo".
            if (_key != null && myTexts.TryGetValue(_langCode, out texts) && texts.TryGetValue(_key, out text))
            {
                return text;
            }
            return _key;
        }

        #endregion
    }
}
