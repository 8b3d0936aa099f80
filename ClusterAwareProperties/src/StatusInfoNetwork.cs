namespace ClusterAwareProperties
{
    /// <summary>
    /// Status of a network interface (MSCluster_NetworkInterface.StatusInfo)
    /// </summary>
    public enum StatusInfoNetwork
    {
        Other = 1,
        Unknown = 2,
        Enabled = 3,
        Disabled = 4,
        NotApplicable = 5
    }
}
