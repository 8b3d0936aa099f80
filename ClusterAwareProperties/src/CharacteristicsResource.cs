namespace ClusterAwareProperties
{
    /// <summary>
    /// Characteristics of the resource
    /// </summary>
    /// <remarks>http://msdn.microsoft.com/en-us/library/aa369786(VS.85).aspx</remarks>
    public enum CharacteristicsResource
    {
        /// <summary>
        /// Unknown value
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Resource is able to function as a quorum resource
        /// </summary>
        Quorum = 1,

        /// <summary>
        /// Resource must be deleted on all nodes for successful deletion
        /// </summary>
        DeleteRequiresAllNodes = 2,

        /// <summary>
        /// Resource makes a local determination of quorum status
        /// </summary>
        LocalQuorum = 4,

        /// <summary>
        /// Identifies a control operation that requires a state change reason to be supplied
        /// </summary>
        /// <remarks>URL: http://msdn.microsoft.com/en-us/library/aa369217.aspx</remarks>
        RequiresStateChangeReason = 16,

        /// <summary>
        /// Resource DLL is only allowed to be available to the cluster through a single valid instance of a cluster (an instance of the cluster both created and managed by the same monitor instance)
        /// </summary>
        SingleClusterInstance = 64,

        /// <summary>
        /// Resource DLL is only allowed to be used by one group in the cluster
        /// </summary>
        SingleGroupInstance = 128
    }

    // CharacteristicsResource
}
