// Stand-in for the configuration tool's drop target (grid or list) (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public enum DragDropDestination
    {
    }
}
