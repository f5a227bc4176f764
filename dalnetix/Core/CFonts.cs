namespace dalnetix
{
    using System.Xml;

    // Keeps the framework design's <fonts base="font family" ...> element with the elements inside it
    // (see CDesignStore.load); GPFramework.readDesign gives "base" to CText.
    class CFonts : CDesignData<CFonts>
    {
        /// <summary>
        /// Called with the reader on the &lt;fonts&gt; element; fills CFonts.myDesign.
        /// </summary>
        public static void onDesignData(XmlReader _xml)
        {
            LoadDesignData(_xml);
        }
    }
}
