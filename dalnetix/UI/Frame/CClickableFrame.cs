namespace dalnetix.UI.Frame
{
    // Keeps <frame_action ...> and <frame_basic ...> from the client design's <frames> (CQuadFrames),
    // as CDesignStore.load reads them.
    class CClickableFrame : CDesignData<CClickableFrame>
    {
    }
}
