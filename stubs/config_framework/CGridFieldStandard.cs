// Stand-in for the configuration tool's text field in the property grid (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public class CGridFieldStandard : CGridField
    {
        public CGridFieldStandard(int _id, string _caption, string _info, object _owner, string _propertyName)
            : base(_caption, _owner, _propertyName)
        {
        }
    }
}
