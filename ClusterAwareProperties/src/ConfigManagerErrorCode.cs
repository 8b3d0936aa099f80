namespace ClusterAwareProperties
{
    /// <summary>
    /// Specifies a Microsoft Windows error code that is set on the network resource
    /// </summary>
    /// <remarks>http://msdn.microsoft.com/en-us/library/hh830517(v=vs.85).aspx</remarks>
    public enum ConfigManagerErrorCode
    {
        /// <summary>
        /// For internal use only
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// This device is working properly.
        /// </summary>
        WorkingProperly = 0,

        /// <summary>
        /// Windows cannot identify all the resources this device uses.
        /// </summary>
        NotConfiguredCorrectly = 1,

        /// <summary>
        /// Windows cannot load the driver for this device.
        /// </summary>
        CannotLoadDriver = 2,

        /// <summary>
        /// The driver for this device might be corrupted, or Windows 2000 might be running low on memory or other resources.
        /// </summary>
        DriveCorrupedOrLowMemory = 3,

        /// <summary>
        /// Windows detected a hardware failure with this device.
        /// </summary>
        NoWorkingProperltOrRegisterCorruped = 4,

        /// <summary>
        /// Another driver that Windows manages is using an IRQ resource that this device requires.
        /// To use this device, you must configure the resources it uses so that no conflict occurs.
        /// You need to reconfigure the hardware or change resource settings in Device Manager.
        /// If the computer is using the Advanced Configuration and Power Interface (ACPI) to manage
        /// hardware resources, it automatically configures non-conflicting interrupts. Non-ACPI
        /// machines do not newly configure non-conflicting interrupts.
        /// </summary>
        WindowsNotManagerResource = 5,

        /// <summary>
        /// Resource requirements for this device cannot correctly determined and conflict with the
        /// boot configuration for another device.
        /// </summary>
        BootConfigurationWithOtherDevice = 6,

        /// <summary>
        /// Cannot filter
        /// </summary>
        CannotFilter = 7,

        /// <summary>
        /// Windows cannot find the driver that this device requires, or that driver is corrupted.
        /// </summary>
        DriveLoaderMissing = 8,

        /// <summary>
        /// Windows cannot determine which resources are required for this device.
        /// </summary>
        FirmwareIncorrectlyResource = 9,

        /// <summary>
        /// Windows cannot start this hardware device because its configuration information
        /// (in the registry) is incomplete or damaged. You can attempt to fix the problem by using
        /// the Hardware Troubleshooter or by reinstalling the device driver.
        /// </summary>
        CannotStart = 10,

        /// <summary>
        /// Windows cannot start this hardware device. Contact your hardware vendor for further assistance.
        /// </summary>
        Failed = 11,

        /// <summary>
        /// The drivers that this device requires cannot be started because the computer does not have
        /// enough free memory or other system resources. Performing basic tasks, such as switching
        /// between open programs, might restore enough resources for Windows to start this device.
        /// To resolve the resource issue, consider closing tasks you have open or perform an action
        /// to free more system memory, and then use the Hardware Troubleshooter to start this device.
        /// </summary>
        NotEnoughFreeResources = 12,

        /// <summary>
        /// No migrated PNP BIOS information was provided and Windows was unable to verify
        /// the network resources used by this device. Before using this device, you must
        /// restart your computer.
        /// </summary>
        CannoVerifyNetworkResources = 13,

        /// <summary>
        /// This device is not working properly because Windows cannot load the drivers
        /// that are required for it. You can need to configure the device, remove it from
        /// the system, check the hardware vendor's web site, or contact the hardware vendor
        /// for an updated driver. (Code 14)
        /// </summary>
        WaintingComputerRestarted = 14,

        /// <summary>
        /// Windows cannot be finished setting up this device.
        /// To finish setting up this device, shut down the computer,
        /// install the new hardware, and then restart the computer.
        /// </summary>
        PossibleReenumerationProblem = 15,

        /// <summary>
        /// Windows cannot identify all the resources this device uses.
        /// </summary>
        CannotIdentifyAllResources = 16,

        /// <summary>
        /// This device is requesting a reserved memory resource.
        /// </summary>
        RequestingUnknownResource = 17,

        /// <summary>
        /// Device drivers must be reinstalled.
        /// </summary>
        DriversMustbeReinstalled = 18,

        /// <summary>
        /// Failure using the VxD loader.
        /// </summary>
        FailureVxDLoader = 19,

        /// <summary>
        /// Your registry might be corrupted.
        /// </summary>
        RegisterCorrupeted = 20,

        /// <summary>
        /// System failure: Try changing the driver for this device.
        /// If that does not work, see your hardware documentation.
        /// Windows is removing this device.
        /// </summary>
        SystemFailuredRemovingNetowrk = 21,

        /// <summary>
        /// a disabled service
        /// </summary>
        NetowrkDisabled = 22,

        /// <summary>
        /// System failure: Try changing the driver for this device.
        /// If that doesn't work, see your hardware documentation.
        /// </summary>
        SystemFailuredDirveIneffective = 23,

        /// <summary>
        /// This hardware device is not available because it is not physically connected to the computer.
        /// </summary>
        NetworkNotPresent = 24,

        /// <summary>
        /// Windows is still setting up this device.
        /// </summary>
        StillSettingUpNetwork1 = 25,

        /// <summary>
        /// Windows is still setting up this device.
        /// </summary>
        StillSettingUpNetwork2 = 26,

        /// <summary>
        /// This device does not have valid log configuration.
        /// </summary>
        NotValidConfiguration = 27,

        /// <summary>
        /// The drivers for this device are not installed.
        /// </summary>
        DriveNotInstalled = 28,

        /// <summary>
        /// This device is disabled because the firmware of the device did not
        /// provide the required resources.
        /// </summary>
        NetworkDisabledAndFirmwareNotProvideResoruce = 29,

        /// <summary>
        /// IRQ translation failed
        /// </summary>
        IrqResourceUsedAnotherDevive = 30,

        /// <summary>
        /// Driver loader not found
        /// </summary>
        WindowsCannotLoadDeive = 31
    }

    // ConfigManagerErrorCode
}
