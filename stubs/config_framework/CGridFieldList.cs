// Stand-in for the configuration tool's list field in the property grid: offers its items for the owner's property (the tool is a host program).
namespace de.oblavio_ha.config_framework
{
    public class CGridFieldList : CGridField
    {
        public CGridFieldList(int _id, string _caption, string _info, object[] _items, object _owner, string _propertyName)
            : base(_caption, _owner, _propertyName)
        {
            Items = _items;
        }

        public object[] Items { get; }
    }
}
