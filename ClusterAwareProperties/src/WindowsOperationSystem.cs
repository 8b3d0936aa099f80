namespace ClusterAwareProperties
{
    /// <summary>
    /// Windows release of the cluster's servers. Names that mean the same release share one value, and Windows2008R2 is 0 so that a release newer than the detector knows counts as the newest it knows.
    /// </summary>
    public enum WindowsOperationSystem
    {
        Windows2008R2 = 0,
        Windows2008r2 = Windows2008R2,
        ServerAndClient = Windows2008R2,
        Windows2008 = 1,
        Win2008R1 = Windows2008,
        Longhorn = Windows2008,
        Windows2003SP1 = 2,
        Windows2003 = Windows2003SP1,
        Win2003 = Windows2003SP1,
        WindowsServer2003 = Windows2003SP1,
        Windows2003SP2 = 3,
        Windows2003R2 = Windows2003SP2,
        WindowsServer2003R2 = Windows2003SP2,
        Windows2000 = 4,
        WinNt = 5,
        ServerCore = 6,
        CorePlus = 7
    }
}
