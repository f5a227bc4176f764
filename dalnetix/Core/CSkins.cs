namespace dalnetix
{
    using System.Xml;

    /// <summary>
    /// Static stores for the whole program; a second load adds to the same entries instead of
    /// replacing them.
    /// </summary>
    static class CSkins
    {
        #region Fields

        // layout numbers of the menu, rooms and devices views (GPFramework.init)
        internal static int _layoutMenu;

        internal static int _layoutRooms;

        internal static int _layoutDevices;

        /// <summary>
        /// Filled by onDesignLayout; keyed by element name, then attribute name.
        /// </summary>
        internal static readonly CDesignStore myLayout = new CDesignStore();

        internal static readonly CDesignStore mySkins = new CDesignStore();

        #endregion

        #region Methods

        // Reads the client design's <layout ...> element with the elements inside it, as CDesignStore.load describes.
        public static void onDesignLayout(XmlReader _xml)
        {
            myLayout.load(_xml);
        }

        // Reads the client design's <skins ...> element with the elements inside it, as CDesignStore.load describes.
        public static void onDesignData(XmlReader _xml)
        {
            mySkins.load(_xml);
        }

        #endregion
    }
}
