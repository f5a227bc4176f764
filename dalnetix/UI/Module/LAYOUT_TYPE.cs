namespace dalnetix.UI.Module
{
    // ChartDetail draws 0 as a single series, 1 as layer 1 and values >= 2 as two layers
    public enum LAYOUT_TYPE
    {
        LAYER_SINGLE = 0,
        LAYER_1 = 1,
        LAYER_2 = 2,
        /// <summary>
        /// Being &gt;= 2, ChartDetail draws it as two layers, like LAYER_2.
        /// </summary>
        LAYER_BOTH = 3
    }
}
