namespace ClusterAwareProperties
{
    /// <summary>
    /// Role of a network (MSCluster_Network.Role)
    /// </summary>
    public enum RolesNetwork
    {
        None = 0,
        InternalUse = 1,
        ClientAccess = 2,
        InternalAndClient = 3
    }
}
