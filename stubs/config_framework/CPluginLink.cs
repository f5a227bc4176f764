// Stand-in for the configuration tool's link from a plug-in to other project objects (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public class CPluginLink
    {
    }
}
