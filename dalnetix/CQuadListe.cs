namespace dalnetix
{
    using System.Xml;

    // Keeps the client design's <quad_liste_full ...> element with the elements inside it (see CDesignStore.load).
    class CQuadListe : CDesignData<CQuadListe>
    {
        /// <summary>
        /// The entry point for the design loader. The reading itself is done by the base class's
        /// LoadDesignData.
        /// </summary>
        public static void loadListeDataDefault(XmlReader _xml)
        {
            LoadDesignData(_xml);
        }
    }
}
