namespace dalnetix
{
    using System.Windows.Media;
    using System.Xml;

    public class CButtonData
    {
        #region Fields

        internal string myLeft;

        internal string myTop;

        internal string myWidth;

        internal string myHeight;

        internal CIconVectorData iconUpData = null;

        internal CTextData textData = null;

        internal Color txtColorActive = Color.FromRgb(255, 255, 255);

        internal Color txtColorInactive = Color.FromRgb(255, 255, 255);

        internal CIconVectorData iconDownData = null;

        internal CIconVectorData iconInactiveData = null;

        #endregion

        #region Constructors

        public CButtonData(XmlReader _xml)
        {
            this.loadXmlData(_xml);
        }

        public string _upIcon
        {
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    this.iconUpData = new CIconVectorData();
                    this.iconUpData._icon = value;
                }
            }
        }

        public string _downIcon
        {
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    this.iconDownData = new CIconVectorData();
                    this.iconDownData._icon = value;
                }
            }
        }

        public string _inactiveIcon
        {
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    this.iconInactiveData = new CIconVectorData();
                    this.iconInactiveData._icon = value;
                }
            }
        }
        #endregion

        #region Methods

        private void loadXmlData(XmlReader _xml)
        {
            this.myLeft = _xml.GetAttribute("left");
            this.myTop = _xml.GetAttribute("top");
            this.myWidth = _xml.GetAttribute("width");
            this.myHeight = _xml.GetAttribute("height");

            string temp = _xml.GetAttribute("ico_up");
            if ((temp != null) && (temp.Length > 0))
            {
                this.iconUpData = new CIconVectorData();
                this.iconUpData._icon = temp;
            }

            temp = _xml.GetAttribute("ico_down");
            if ((temp != null) && (temp.Length > 0))
            {
                this.iconDownData = new CIconVectorData();
                this.iconDownData._icon = temp;
            }

            temp = _xml.GetAttribute("ico_inactive");
            if ((temp != null) && (temp.Length > 0))
            {
                this.iconInactiveData = new CIconVectorData();
                this.iconInactiveData._icon = temp;
            }

            //--- If node is empty, no need to loop on child
            if (!_xml.IsEmptyElement)
            {
                //--- Store node name
                string myName = _xml.Name;

                while (_xml.Read())
                {
                    if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == myName)
                        //--- If we reach end node we can return
                        return;

                    if (_xml.NodeType == XmlNodeType.Element)
                    {
                        switch (_xml.Name)
                        {
                            case "btn_text":
                                temp = _xml.GetAttribute("color");
                                if (temp != null)
                                {
                                    this.txtColorActive = CTools.String2Color(temp);
                                }

                                temp = _xml.GetAttribute("color_inactive");
                                if (temp != null)
                                {
                                    this.txtColorInactive = CTools.String2Color(temp);
                                }
                                else
                                {
                                    this.txtColorInactive = this.txtColorActive;
                                }

                                this.textData = new CTextData(_xml);
                                break;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
