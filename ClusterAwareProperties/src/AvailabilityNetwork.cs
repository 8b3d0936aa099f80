namespace ClusterAwareProperties
{
    /// <summary>
    /// Availability of the network
    /// </summary>
    /// <remarks>http://msdn.microsoft.com/en-us/library/hh830502(v=VS.85).aspx</remarks>
    public enum AvailabilityNetwork
    {
        /// <summary>
        /// The availability property has a value other than one of the enumerated values
        /// </summary>
        Other = 1,

        /// <summary>
        /// The availability property is unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// The logical device is running and at full power
        /// </summary>
        RunningFullPower,

        /// <summary>
        /// The logical device is in warning state
        /// </summary>
        Warning,

        /// <summary>
        /// The logical device is in test state
        /// </summary>
        InTest,

        /// <summary>
        /// The logical device is not applicable
        /// </summary>
        NotApplicable,

        /// <summary>
        /// The logical device is powered off
        /// </summary>
        PowerOff,

        /// <summary>
        /// The logical device is off line
        /// </summary>
        OffLine,

        /// <summary>
        /// The logical device is off duty
        /// </summary>
        OffDuty,

        /// <summary>
        /// The logical device is degraded
        /// </summary>
        Degraded,

        /// <summary>
        /// The logical device is not installed
        /// </summary>
        NotInstalled,

        /// <summary>
        /// The logical device has an install error
        /// </summary>
        InstallError,

        /// <summary>
        /// The logical device is in an unknown power save state
        /// </summary>
        PowerSaveUnknown,

        /// <summary>
        /// The logical device is in power save low power mode
        /// </summary>
        PowerSaveLowPowerMode,

        /// <summary>
        /// The logical device is in power save, standby state
        /// </summary>
        PowerSaveStandby,

        /// <summary>
        /// The logical device is currently in a power cycle
        /// </summary>
        PowerCycle,

        /// <summary>
        /// The logical device is in power save, warning state
        /// </summary>
        PowerSaveWarning,

        /// <summary>
        /// The logical device is paused
        /// </summary>
        Paused,

        /// <summary>
        /// The logical device is not ready
        /// </summary>
        NotReady,

        /// <summary>
        /// The logical device is not configured
        /// </summary>
        NotConfigured,

        /// <summary>
        /// The logical device is quiesced
        /// </summary>
        Quiesced
    }
}
