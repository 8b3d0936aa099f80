namespace ClusterAwareProperties
{
    /// <summary>
    /// Enumerator that describes the characteristics of the network resource
    /// </summary>
    /// <remarks>Search MSDN: http://msdn.microsoft.com/en-us/library/aa374102(v=vs.85).aspx</remarks>
    public enum CharacteristisNetwork
    {
        /// <summary>
        /// Unknown Value
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Resource must be deleted on all nodes for successful deletion
        /// </summary>
        /// <remarks>Search MSDN: http://msdn.microsoft.com/en-us/library/aa372652(v=vs.85).aspx</remarks>
        DeleteRequiresAllNodes = 2,

        /// <summary>
        /// Operation requires a state change reason to be supplied
        /// </summary>
        /// <remarks>Search MSDN: http://msdn.microsoft.com/en-us/library/aa369217(v=vs.85).aspx</remarks>
        RequiresStateChangeReason = 16,

        /// <summary>
        /// Resource DLL is only allowed to be available to the cluster through a single valid instance of a cluster (an instance of the cluster both created and managed by the same monitor instance).
        /// </summary>
        /// <remarks>Search MSDN: http://msdn.microsoft.com/en-us/library/aa369217(v=vs.85).aspx</remarks>
        SingleClusterInstance = 64,

        /// <summary>
        /// Resource DLL is only allowed to be used by one group in the cluster.
        /// Resources combined into a single group are added to the single allowed instance of the cluster.
        /// </summary>
        /// <remarks>Search MSDN: http://msdn.microsoft.com/en-us/library/aa369682(v=VS.85)</remarks>
        SingleGroupInstance = 128
    }

    // CharacteristisNetwork
}
