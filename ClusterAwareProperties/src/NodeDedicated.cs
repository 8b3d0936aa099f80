namespace ClusterAwareProperties
{
    /// <summary>
    /// Enumeration indicating the primary function, purpose, or role of the system
    /// </summary>
    /// <remarks>http://msdn.microsoft.com/en-us/library/aa369147(VS.85).aspx</remarks>
    public enum NodeDedicated
    {
        /// <summary>
        /// Members are numbered from 0 in order and are mapped from the ushort values read from
        /// WMI, so inserting or reordering members shifts every value after the change.
        /// </summary>
        NotDedicated = 0,
        Unknown,
        Other,
        Storage,
        Router,
        Switch,
        Layer3Switch,
        CentralOfficeSwitch,
        Hub,
        AccessServer,
        Firewall,
        Print,
        InputOutput,
        WebCaching
    }

    // NodeDedicated
}
