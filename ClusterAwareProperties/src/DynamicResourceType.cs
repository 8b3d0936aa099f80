using System;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Enumeration of dynamic cluster resource types
    /// </summary>
    [Serializable]
    public enum DynamicResourceType
    {
        /// <summary>
        /// The only member is the fallback value; no real resource type is listed here.
        /// </summary>
        Unknown = -1,
    }
}
