namespace dalnetix.UI.Popup
{
    // Keeps, per cell type, <popup_list ...> (CListCell) or <popup_selection ...> (CSelectableListCell)
    // from the client design's <popups> (CQuadPopups), as CDesignStore.load reads it.
    class CBaseListPopup<TCell, TData, TItem> : CDesignData<CBaseListPopup<TCell, TData, TItem>>
    {
    }
}
