namespace dalnetix.UI.Panel
{
    // Keeps the <tiler ...> element of the client design's <panels> (CQuadPanels; T: the tiles' frame class),
    // as CDesignStore.load reads it.
    class Tiler<T> : CDesignData<Tiler<T>>
    {
    }
}
