/// <summary>
/// Keeps the raw IGPContainerCallback pointer passed to its constructor, stored as given with no
/// null check.
/// </summary>
internal class GPContainerCallbackWrapper
{
public unsafe GPContainerCallbackWrapper(IGPContainerCallback* pCallback)
{
_pCallback = pCallback;
}
private unsafe IGPContainerCallback* _pCallback;
}
