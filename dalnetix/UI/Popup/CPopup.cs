namespace dalnetix.UI.Popup
{
    // Keeps <popup ...> from the client design's <popups> (CQuadPopups), as CDesignStore.load reads it.
    class CPopup : CDesignData<CPopup>
    {
    }
}
