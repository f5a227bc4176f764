// Stand-in for the configuration tool's grid field: shows and sets the owner's property named in the constructor (the tool is a host program).
using System.Reflection;

namespace de.oblavio_ha.config_framework
{
    public abstract class CGridField
    {
        protected CGridField(string _caption, object _owner, string _propertyName)
        {
            Caption = _caption;
            myOwner = _owner;
            myProperty = _owner.GetType().GetProperty(_propertyName);
        }

        public string Caption { get; }

        public string PropertyName
        {
            get { return myProperty.Name; }
        }

        public object Value
        {
            get { return myProperty.GetValue(myOwner, null); }
            set { myProperty.SetValue(myOwner, value, null); }
        }

        private readonly object myOwner;
        private readonly PropertyInfo myProperty;
    }
}
