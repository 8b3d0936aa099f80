namespace ClusterAwareProperties
{
    /// <summary>
    /// Level of security required by the RPC servers in the cluster
    /// </summary>
    public enum LevelSecurity
    {
        /// <summary>
        /// Unknown value
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Unauthenticated communication
        /// </summary>
        ClearText = 0,

        /// <summary>
        /// Authenticated RPC communication
        /// </summary>
        Sign = 1,

        /// <summary>
        /// Authenticated and encrypted RPC communication
        /// </summary>
        Encrypt = 2
    }
}
