namespace ClusterAwareProperties
{
    /// <summary>
    /// Quorum type of the cluster, read from its text
    /// </summary>
    public enum QuorumTypeEnum
    {
        Unknown = 0,
        Majority = 1,
        NoMajority = 2
    }
}
