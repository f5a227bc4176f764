/*
 * Reads the design of a quad sub control from its XML element. The place of the control comes from
 * the attributes; its background, buttons and text come from the child elements, each handed to
 * its data class on the same reader, which ends on the control's end element. The Background and
 * Text properties read the left and width of those parts, so they throw NullReferenceException
 * when the element had no ico_bg or no txt.
 */
namespace dalnetix
{
    using System.Xml;

    public class CQuadSubControlData
    {
        #region Fields

        internal int myLeft;

        internal int myTop;

        internal int myWidth;

        internal int myHeight;

        /// <summary>
        /// Each part stays null when its child element is missing; a repeated child replaces the
        /// one read before.
        /// </summary>
        internal CIconVectorData bgIconData = null;

        internal CButtonData btnLeftData = null;

        internal CButtonData btnRightData = null;

        internal CButtonData ActionButton1Data = null;

        internal CButtonData ActionButton2Data = null;

        internal CTextData textData = null;

        #endregion

        #region Properties

        /// <summary>
        /// Left and width of the background and of the text, as read from their own elements.
        /// </summary>
        internal int BackgroundLeft { get { return this.bgIconData.myLeft; } }

        internal int BackgroundWidth { get { return this.bgIconData.myWidth; } }

        internal int TextLeft { get { return this.textData.myLeft; } }

        internal int TextWidth { get { return this.textData.myWidth; } }

        #endregion

        #region Constructors

        public CQuadSubControlData(XmlReader _xml)
        {
            this.loadXmlData(_xml);
        }

        #endregion

        #region Methods

        // XML (the reader ends on </quad_sub_control>):
        //   <quad_sub_control left="0" top="400" width="600" height="50">     place of the control in its parent
        //     <ico_bg left="50" top="0" width="500" height="50" ico="..."/>  background (CIconVectorData), placed between the navigation buttons
        //     <btn_left .../> <btn_right .../>                                navigation buttons (CButtonData)
        //     <btn_action1 .../> <btn_action2 .../>                           optional action buttons (CButtonData)
        //     <txt left="60" top="0" width="480" height="50" .../>           text (CTextData), its place without action buttons
        //   </quad_sub_control>
        private void loadXmlData(XmlReader _xml)
        {
            // A missing or non-numeric attribute leaves the value 0.
            int.TryParse(_xml.GetAttribute("left"), out this.myLeft);
            int.TryParse(_xml.GetAttribute("top"), out this.myTop);
            int.TryParse(_xml.GetAttribute("width"), out this.myWidth);
            int.TryParse(_xml.GetAttribute("height"), out this.myHeight);

            // An empty element has no end element, so reading on would run into the elements that
            // follow it.
            if (!_xml.IsEmptyElement)
            {
                // The name is kept so that the loop finds this element's own end element.
                string myName = _xml.Name;

                while (_xml.Read())
                {
                    // Returns with the reader on the end element; without one, the loop stops at
                    // the end of the input.
                    if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == myName)
                        return;

                    // Text, comments and unknown elements are passed over.
                    if (_xml.NodeType == XmlNodeType.Element)
                    {
                        switch (_xml.Name)
                        {
                            case "ico_bg":
                                // CIconVectorData reads only the attributes and leaves the reader
                                // where it is.
                                this.bgIconData = new CIconVectorData(_xml);
                                break;
                            case "btn_left":
                                this.btnLeftData = new CButtonData(_xml);
                                break;
                            case "btn_right":
                                this.btnRightData = new CButtonData(_xml);
                                break;
                            case "btn_action1":
                                this.ActionButton1Data = new CButtonData(_xml);
                                break;
                            case "btn_action2":
                                this.ActionButton2Data = new CButtonData(_xml);
                                break;
                            case "txt":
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
