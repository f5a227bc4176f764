namespace dalnetix.UI.Popup
{
    // Keeps <popup_numeric ...> from the client design's <popups> (CQuadPopups), as CDesignStore.load reads it.
    class CNumericPopup : CDesignData<CNumericPopup>
    {
    }
}
