namespace ClusterAwareProperties
{
    /// <summary>
    /// Characteristics of the node
    /// </summary>
    /// <remarks>http://msdn.microsoft.com/en-us/library/aa369649(VS.85).aspx</remarks>
    public enum CharacteristicsNode
    {
        /// <summary>
        /// Unknown Value
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Resource must be deleted on all nodes for successful deletion
        /// </summary>
        /// <remarks>http://msdn.microsoft.com/en-us/library/aa372652.aspx</remarks>
        DeleteRequiresAllNodes = 2,

        /// <summary>
        /// Operation requires a state change reason to be supplied
        /// </summary>
        /// <remarks>http://msdn.microsoft.com/en-us/library/aa369217.aspx</remarks>
        RequiresStateChangeReason = 16,

        /// <summary>
        /// Resource DLL is only allowed to be available to the cluster through a single valid instance of a cluster (an instance of the cluster both created and
        /// managed by the same monitor instance)
        /// </summary>
        /// <remarks>Search MSDN: http://msdn.microsoft.com/en-us/library/aa369217(v=vs.85).aspx</remarks>
        SingleClusterInstance = 64,

        /// <summary>
        /// Resource DLL is only allowed to be used by one group in the cluster
        /// </summary>
        /// <remarks>http://msdn.microsoft.com/en-us/library/aa369217.aspx</remarks>
        SingleGroupInstance = 128
    }

    // CharacteristicsNode
}
