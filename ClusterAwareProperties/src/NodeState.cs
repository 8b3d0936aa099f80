namespace ClusterAwareProperties
{
    /// <summary>
    /// State of a node (MSCluster_Node.State)
    /// </summary>
    public enum NodeState
    {
        Unknown = -1,
        Up = 0,
        Down = 1,
        Paused = 2,
        Joining = 3
    }
}
