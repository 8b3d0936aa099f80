namespace ClusterAwareProperties
{
    /// <summary>
    /// Reset capability of the hardware element of the node
    /// </summary>
    public enum NodeResetCapability
    {
        /// <summary>
        /// Any other value
        /// </summary>
        Other = 1,

        /// <summary>
        /// Unknown Value
        /// </summary>
        Unknown,

        /// <summary>
        /// Disabled
        /// </summary>
        Disabled,

        /// <summary>
        /// Enabled
        /// </summary>
        Enabled,

        /// <summary>
        /// Not implemented
        /// </summary>
        NotImplemented
    }

    // NodeResetCapability
}
