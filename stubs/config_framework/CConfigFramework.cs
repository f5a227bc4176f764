// Stand-in for the configuration tool's framework services (the tool is a host program).
using System;

namespace de.oblavio_ha.config_framework
{
    public class CConfigFramework
    {
        // No language tables here: the key is the text.
        public string Translate(string _key)
        {
            return _key;
        }

        public void LogError(string _message)
        {
            Console.Error.WriteLine(_message);
        }
    }
}
