// Stand-in for the configuration tool's access point to its framework (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public static class CQConfig
    {
        public static CConfigFramework FW { get; } = new CConfigFramework();
    }
}
