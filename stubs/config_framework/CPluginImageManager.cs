// Stand-in for the configuration tool's image store handed to a plug-in (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public class CPluginImageManager
    {
    }
}
