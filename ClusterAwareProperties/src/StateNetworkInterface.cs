namespace ClusterAwareProperties
{
    /// <summary>
    /// State of a network interface (MSCluster_NetworkInterface.State)
    /// </summary>
    public enum StateNetworkInterface
    {
        Unknown = -1,
        Unavailable = 0,
        Failed = 1,
        Unreachable = 2,
        Up = 3
    }
}
