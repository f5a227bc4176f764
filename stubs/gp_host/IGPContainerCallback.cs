// Stand-in for the native host's callback interface (C++, reached through the C++/CLI bridge).
// The container only keeps a pointer to it (GPContainerCallbackWrapper), so it has no members.
public struct IGPContainerCallback
{
}
