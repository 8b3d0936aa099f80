namespace ClusterAwareProperties
{
    /// <summary>
    /// Power state of a node (MSCluster_Node.PowerState)
    /// </summary>
    public enum PowerState
    {
        Unknown = 0,
        FullPower = 1,
        PowerSaveLowPowerMode = 2,
        PowerSaveStandby = 3,
        PowerSaveUnknown = 4,
        PowerCycle = 5,
        PowerOff = 6,
        PowerSaveWarning = 7
    }
}
