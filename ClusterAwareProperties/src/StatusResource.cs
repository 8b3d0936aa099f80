namespace ClusterAwareProperties
{
    /// <summary>
    /// Status of a cluster object, read as the WMI text (the member names are that text)
    /// </summary>
    public enum StatusResource
    {
        Unknown = 0,
        OK = 1,
        Error = 2,
        Degraded = 3,
        Starting = 4,
        Stopping = 5,
        Service = 6,
        Stressed = 7,
        NonRecover = 8
    }
}
