namespace dalnetix.UI.Popup
{
    // Keeps <popup_colorpicker ...> from the client design's <popups> (CQuadPopups), as CDesignStore.load reads it.
    class CColorPickerPopup : CDesignData<CColorPickerPopup>
    {
    }
}
