// Stand-in for the configuration tool's base of the server's project objects (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public class CHsBase
    {
    }
}
