namespace ClusterAwareProperties
{
    /// <summary>
    /// Kind of cluster object an event is about (EventObjectType)
    /// </summary>
    public enum ObjectTypeEvent
    {
        Unknown = 0,
        Cluster = 1,
        Node = 2,
        Group = 3,
        Resources = 4,
        ResourceType = 5,
        Network = 6,
        NetworkInterface = 7
    }
}
