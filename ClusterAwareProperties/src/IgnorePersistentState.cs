namespace ClusterAwareProperties
{
    /// <summary>
    /// Whether the state of the quorum resource take into account the persistent state of resources.
    /// The client requires read permission on the cluster instance to view this property.
    /// </summary>
    /// <remarks>Windows Server 2008 Only</remarks>
    public enum IgnorePersistentState
    {
        /// <summary>
        /// Fallback used when the server does not report this value; it exists only on Windows
        /// Server 2008.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Do not ignore persistent resource state while bringing the node that owns the quorum resource online after a quorum loss event or other cluster shutdown event.
        /// </summary>
        BroughtOnline = 0,

        /// <summary>
        /// Ignore persistent resource state while bringing the node that owns the quorum resource online after a quorum loss event or other cluster shutdown event.
        /// </summary>
        RemainOffline = 1
    }
}
