namespace ClusterAwareProperties
{
    /// <summary>
    /// Built-in resource types of a Windows cluster, and Other for any other type
    /// </summary>
    public enum WindowsResourcetype
    {
        Other = 0,
        PhysicalDisk = 1,
        IpAddress = 2,
        NetworkName = 3,
        GenericService = 4,
        GenericApplication = 5,
        FileServer = 6,
        FileShare = 7
    }
}
