namespace dalnetix.UI.Panel
{
    // Keeps <area_action ...> from the client design's <panels> (CQuadPanels), as CDesignStore.load reads it.
    class CBaseClickArea : CDesignData<CBaseClickArea>
    {
    }
}
