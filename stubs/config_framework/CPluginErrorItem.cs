// Stand-in for the configuration tool's validation error item (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public class CPluginErrorItem
    {
    }
}
