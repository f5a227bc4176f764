// Stand-in for the configuration tool's list of a plug-in's child items (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public class CPluginListItems
    {
        public bool Sort { get; set; }
    }
}
