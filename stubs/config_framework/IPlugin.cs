// Stand-in for the configuration tool's plug-in interface (the tool is a host program, not part of this project).
using System.Collections.Generic;
using System.Xml;

namespace de.oblavio_ha.config_framework
{
    public interface IPlugin
    {
        void Init(string _defaultLang, XmlReader _configXml, CPluginImageManager _images);
        void OnSelectNode(CGridFields _fields);
        void OnItemChanged(CHsBase _item, ItemChangedTypes _type);
        CPluginListItems GetChilds();
        void OnSelectChild(CPluginListItem _child, CGridFields _fields);
        CPluginListItem CreateChild();
        bool DeleteChild(CPluginListItem _child);
        void GetLinks(ref List<CPluginLink> _lst);
        void LoadFromArray(byte[] _data);
        void SaveToArray(out byte[] _data);
        bool Validate(ref List<CPluginErrorItem> _lst);
        void Free();
        bool CanAddChilds();
        bool CanDeleteChilds();
        bool CanMoveChilds();
        void MoveChildUp(CPluginListItem _child);
        void MoveChildDown(CPluginListItem _child);
        void OnGridChanged();
        string GetHelpTopic();
        bool CanDrop(DragDropDestination _destination, CHsBase _item, int _fieldID);
        void DropOverGrid(CHsBase _item, int _fieldID);
        CPluginListItem DropOverList(CHsBase _item);
    }
}
