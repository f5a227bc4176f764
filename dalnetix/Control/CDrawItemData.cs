namespace dalnetix
{
    using System.Xml;

    // Position and size of a CDrawItem (CIconVector, CText), in pixels of the canvas it runs in.
    public abstract class CDrawItemData
    {
        #region Fields

        internal int myLeft = 0;

        internal int myTop = 0;

        internal int myWidth = 0;

        internal int myHeight = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// For data built in code: CIconVector.create sets the fields directly.
        /// </summary>
        protected CDrawItemData()
        {
        }

        // XML: attributes of the current element only (the reader is not moved):
        //   <any_name left="10" top="20" width="100" height="30" ... />
        protected CDrawItemData(XmlReader _xml)
        {
            // TryParse writes 0 on failure, so a missing or non-numeric attribute gives 0.
            int.TryParse(_xml.GetAttribute("left"), out this.myLeft);
            int.TryParse(_xml.GetAttribute("top"), out this.myTop);
            int.TryParse(_xml.GetAttribute("width"), out this.myWidth);
            int.TryParse(_xml.GetAttribute("height"), out this.myHeight);
        }

        #endregion
    }
}
