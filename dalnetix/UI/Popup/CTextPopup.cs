namespace dalnetix.UI.Popup
{
    // Keeps <popup_text ...> from the client design's <popups> (CQuadPopups), as CDesignStore.load reads it.
    class CTextPopup : CDesignData<CTextPopup>
    {
    }
}
