namespace dalnetix.UI.Frame
{
    // Keeps <frame ...> from the client design's <frames> (CQuadFrames), as CDesignStore.load reads it.
    class CFrame : CDesignData<CFrame>
    {
    }
}
