namespace dalnetix.UI.Frame
{
    // Keeps <frame_text ...> from the client design's <frames> (CQuadFrames), as CDesignStore.load reads it.
    class CTextFrame : CDesignData<CTextFrame>
    {
    }
}
