// Stand-in for the configuration tool's kind of change to a project object (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public enum ItemChangedTypes
    {
    }
}
