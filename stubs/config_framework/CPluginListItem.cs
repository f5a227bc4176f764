// Stand-in for the configuration tool's child item of a plug-in (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public class CPluginListItem
    {
        public object Tag { get; set; }
    }
}
