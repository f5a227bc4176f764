namespace dalnetix
{
    using System.Xml;

    static class CFonts
    {
        #region Fields

        internal static readonly CDesignStore myFonts = new CDesignStore();

        #endregion

        #region Methods

        // Reads the framework design's <fonts base="font family" ...> element with the elements inside it
        // (e.g. <font ... />), as CDesignStore.load describes; GPFramework.readDesign gives "base" to CText.
        public static void onDesignData(XmlReader _xml)
        {
            myFonts.load(_xml);
        }

        #endregion
    }
}
