namespace ClusterAwareProperties
{
    /// <summary>
    /// State of a group (MSCluster_ResourceGroup.State)
    /// </summary>
    public enum StateGroupResources
    {
        Unknown = -1,
        Online = 0,
        Offline = 1,
        Failed = 2,
        PartialOnline = 3,
        Pending = 4
    }
}
