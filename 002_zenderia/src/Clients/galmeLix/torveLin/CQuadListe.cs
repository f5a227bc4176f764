namespace dalnetix
{
    using System.Xml;

    static class CQuadListe
    {
        #region Fields

        internal static readonly CDesignStore defaultData = new CDesignStore();

        #endregion

        #region Methods

        // Reads the client design's <quad_liste_full ...> element with the elements inside it,
        // as CDesignStore.load describes.
        public static void loadListeDataDefault(XmlReader _xml)
        {
            defaultData.load(_xml);
        }

        #endregion
    }
}
