namespace dalnetix.UI.Panel
{
    // Keeps <area ...> from the client design's <panels> (CQuadPanels), as CDesignStore.load reads it.
    class CArea : CDesignData<CArea>
    {
    }
}
