namespace ClusterAwareProperties
{
    /// <summary>
    /// Power management capability of a node or interface
    /// </summary>
    public enum PowerCapacity
    {
        Unknown = 0,
        NotSupported = 1,
        Disabled = 2,
        Enabled = 3,
        PowerSavingModesEnteredAutomatically = 4,
        PowerStateSettable = 5,
        PowerCyclingSupported = 6,
        TimedPowerOnSupported = 7
    }
}
