namespace dalnetix.UI.Frame
{
    // Keeps <frame_item ...> from the client design's <frames> (CQuadFrames), as CDesignStore.load reads it.
    class CListItemFrame : CDesignData<CListItemFrame>
    {
    }
}
