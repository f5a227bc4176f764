// Stand-in for the configuration tool's property grid, which a plug-in fills with its fields (the tool is a host program).
using System.Collections.Generic;

namespace de.oblavio_ha.config_framework
{
    public class CGridFields
    {
        public List<CGridField> Fields { get; } = new List<CGridField>();
    }
}
