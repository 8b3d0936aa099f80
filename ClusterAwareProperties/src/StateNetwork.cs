namespace ClusterAwareProperties
{
    /// <summary>
    /// State of a network (MSCluster_Network.State)
    /// </summary>
    public enum StateNetwork
    {
        Unknown = -1,
        Unavailable = 0,
        Down = 1,
        Partitioned = 2,
        Up = 3
    }
}
