namespace dalnetix.UI.Frame
{
    // Keeps <config_button ...> from the client design's <frames> (CQuadFrames), as CDesignStore.load reads it.
    class CConfigButton : CDesignData<CConfigButton>
    {
    }
}
