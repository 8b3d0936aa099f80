namespace ClusterAwareProperties
{
    /// <summary>
    /// Enumeration that describes the characteristics of the resource
    /// </summary>
    /// <remarks>Search MSDN: msdn.microsoft.com/en-us/library/aa369682(VS.85).aspx</remarks>
    public enum CharacteristicsGroup
    {
        /// <remarks>Search MSDN: msdn.microsoft.com/en-us/library/aa372757(VS.85).aspx</remarks>
        Unknown = 0,

        /// <remarks>Search MSDN: msdn.microsoft.com/en-us/library/aa372757(VS.85).aspx</remarks>
        RequiresAllNodes = 2,

        /// <summary>
        /// Identifies a control operation that requires a state change reason to be supplied.
        /// For more information, see CLUSCTL_GROUP_REQUIRES_STATE_CHANGE_REASON
        /// </summary>
        /// <remarks>
        /// Search MSDN: msdn.microsoft.com/en-us/library/aa372855(v=vs.85).aspx
        /// </remarks>
        RequiresStateChangeReason = 16,

        /// <summary>
        /// Resource DLL cannot be loaded on more than one cluster instance by a resource monitor with an arbitration interface.
        /// </summary>
        /// <remarks>
        /// Search MSDN: msdn.microsoft.com/en-us/library/aa372855(v=vs.85).aspx
        /// </remarks>
        SingleClusterInstance = 64,

        /// <summary>
        /// Resource DLL cannot be loaded multiple times on one cluster instance by a resource monitor with an arbitration interface.
        /// </summary>
        /// <remarks>
        /// Search MSDN: msdn.microsoft.com/en-us/library/aa372855(v=vs.85).aspx
        /// </remarks>
        SingleGroupInstance = 128
    }

    // CharacteristicsGroup
}
