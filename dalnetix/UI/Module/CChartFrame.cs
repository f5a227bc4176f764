namespace dalnetix.UI.Module
{
    // Keeps the client design's <frame_chart ...> element (see CDesignStore.load).
    class CChartFrame : CDesignData<CChartFrame>
    {
    }
}
