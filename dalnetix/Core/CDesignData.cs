namespace dalnetix
{
    using System.Xml;

    // Base of the classes that only keep their design element: each class T has its own store.
    internal class CDesignData<T>
    {
        #region Fields

        /// <summary>
        /// A static field in a generic class gives each T its own store, so CFrame and CTextFrame
        /// never share entries.
        /// </summary>
        internal static readonly CDesignStore myDesign = new CDesignStore();

        #endregion

        #region Methods

        // Reads the class's design element as CDesignStore.load describes.
        public static void LoadDesignData(XmlReader _xml)
        {
            myDesign.load(_xml);
        }

        #endregion
    }
}
