namespace ClusterAwareProperties
{
    /// <summary>
    /// Whether cluster shared volumes are enabled (MSCluster_Cluster.EnableSharedVolumes)
    /// </summary>
    public enum SharedVolumes
    {
        Unknown = -1,
        Disabled = 0,
        Enabled = 1
    }
}
