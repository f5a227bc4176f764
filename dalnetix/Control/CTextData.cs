namespace dalnetix
{
    using System.Windows;
    using System.Windows.Media;
    using System.Xml;

    /// <summary>
    /// Design of one text item, filled from the attributes of its XML element; CText is built from
    /// it.
    /// </summary>
    public class CTextData : CDrawItemData
    {
        #region Fields

        internal string myText = "";

        internal int mySize = 0;

        internal Color myColor = Color.FromRgb(255, 255, 255);

        internal TextAlignment myAlign = TextAlignment.Left;

        #endregion

        #region Constructors

        // XML: attributes of the current element only (the reader is not moved):
        //   <any_name left="10" top="20" width="100" height="30" size="14" color="#FFFFFF" align="center" text="OK" />
        //   size = font size (missing: the default size), color as CTools.String2Color (missing: white),
        //   align = left (default) | center | right, text = the text shown until the program sets one;
        //   the text is centred vertically in the area; the rest as CDrawItemData.
        public CTextData(XmlReader _xml)
            : base(_xml)
        {
            string temp = _xml.GetAttribute("text");
            if (temp != null)
            {
                this.myText = temp;
            }

            // TryParse writes 0 for a missing or non-numeric size, and 0 stands for the default
            // size.
            int.TryParse(_xml.GetAttribute("size"), out this.mySize);

            temp = _xml.GetAttribute("color");
            if (temp != null)
            {
                // An unreadable colour string throws here and fails the whole constructor.
                this.myColor = CTools.String2Color(temp);
            }

            // The match is case-sensitive, so "Center" and a missing value both keep Left.
            switch (_xml.GetAttribute("align"))
            {
                case "center":
                    this.myAlign = TextAlignment.Center;
                    break;
                case "right":
                    this.myAlign = TextAlignment.Right;
                    break;
            }
        }

        #endregion
    }
}
