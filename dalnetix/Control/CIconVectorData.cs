namespace dalnetix
{
    using System.Xml;

    /// <summary>
    /// An icon of the design: its archive name plus position and size.
    /// </summary>
    public class CIconVectorData : CDrawItemData
    {
        #region Constructors

        public CIconVectorData()
        {
        }

        // XML: attributes of the current element only (the reader is not moved):
        //   <any_name left="10" top="20" width="100" height="30" ico="icon_name" />
        //   ico = name of an icon of the icon archive (see CIconVector.addArchiv); the rest as CDrawItemData.
        public CIconVectorData(XmlReader _xml)
            : base(_xml)
        {
            this._icon = _xml.GetAttribute("ico");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when the element has no ico attribute. CIconVector then draws nothing.
        /// </summary>
        internal string _icon { get; set; }

        #endregion
    }
}
