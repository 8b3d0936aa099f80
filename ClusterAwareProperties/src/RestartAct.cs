namespace ClusterAwareProperties
{
    /// <summary>
    /// Action a resource takes when it fails (MSCluster_Resource.RestartAction)
    /// </summary>
    public enum RestartAct
    {
        StateUnknown = -1,
        DoNotRestart = 0,
        RestartNoNotify = 1,
        RestartNotify = 2
    }
}
