namespace ClusterAwareProperties
{
    /// <summary>
    /// Whether the cluster service was started with quorum
    /// intervention that is, an unsafe startup.
    /// </summary>
    public enum FixQuorumState
    {
        /// <summary>
        /// Unknown Values
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Cluster was started normally, not intervening in quorum.
        /// </summary>
        NotFixQuorumState = 0,

        /// <summary>
        /// Quorum was forced with quorum intervention.
        /// </summary>
        FixQuorumState = 1
    }
}
