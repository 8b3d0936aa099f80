using System;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Cluster service state of the node
    /// </summary>
    [Serializable]
    public enum NodeClusterState
    {
        /// <summary>
        /// Unknown Value
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The cluster service is not installed
        /// </summary>
        NotInstalled = 0,

        /// <summary>
        /// The cluster service is installed but not configured
        /// </summary>
        NotConfigured = 1,

        /// <summary>
        /// The cluster service is installed and configured but not running
        /// </summary>
        InstalledNotConfigured = 3,

        /// <summary>
        /// The cluster service is running
        /// </summary>
        Running = 19
    }

    // NodeClusterState
}
