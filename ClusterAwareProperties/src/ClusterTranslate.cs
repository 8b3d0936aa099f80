/*
 * Moves cluster settings between a WMI ManagementObject and a ClusterProperties instance in both
 * directions. Convert copies each property out of the object through the PropertyValue and
 * PropertyEnum helpers. When a property is missing or of another type, those helpers return a
 * default or a fallback enum member instead of throwing, so a read never stops part way.
 * SaveManagementObject goes the other way: it writes a writable subset onto clsClus.Instance,
 * picking properties by the WindowsOperationSystem value, and ends with a single Put that commits
 * them. The save sends whatever values the properties hold at that moment.
 */
using System;
using System.Management;

namespace ClusterAwareProperties
{
  /// <summary>
  /// Clase que administra los cambios de administración para el cluster de tal manera
  /// que se puedan soportar distintas versiones de software para windows.
  /// </summary>
  public static class ClusterTranslate
  {
    /// <summary>
    /// Traduce los datos recuperados del ManagementObject y los pasa a la clase ClusterProperties para la versión 6.x
    /// </summary>
    /// <param name="clsClus">Clase con los datos.</param>
    /// <param name="queryObj">ManagementObject que contiene los datos del tipo de recurso.</param>
    /// <returns></returns>
    public static ClusterProperties Convert(this ClusterProperties clsClus, ManagementObject queryObj)
    {
      // Nullable targets such as uint? come back null when the property holds null or is absent,
      // because PropertyValue catches the failed read or cast and returns default(T).
      clsClus.AddEvictDelay = queryObj.PropertyValue<uint?>("AddEvictDelay");
      // Arrays are cast straight from the WMI value, so a missing or null property gives a null
      // array, not an empty one.
      clsClus.AdminExtensions = queryObj.PropertyValue<string[]>("AdminExtensions");
      clsClus.BackupInProgress = queryObj.PropertyValue<uint?>("BackupInProgress");
      clsClus.Caption = queryObj.PropertyValue<string>("Caption");
      clsClus.ClusSvcHangTimeout = queryObj.PropertyValue<uint?>("ClusSvcHangTimeout");
      clsClus.ClusSvcRegroupOpeningTimeout = queryObj.PropertyValue<uint?>("ClusSvcRegroupOpeningTimeout");
      clsClus.ClusSvcRegroupPruningTimeout = queryObj.PropertyValue<uint?>("ClusSvcRegroupPruningTimeout");
      clsClus.ClusSvcRegroupStageTimeout = queryObj.PropertyValue<uint?>("ClusSvcRegroupStageTimeout");
      clsClus.ClusSvcRegroupTickInMilliseconds = queryObj.PropertyValue<uint?>("ClusSvcRegroupTickInMilliseconds");
      clsClus.ClusterGroupWaitDelay = queryObj.PropertyValue<uint?>("ClusterGroupWaitDelay");
      clsClus.ClusterLogLevel = queryObj.PropertyValue<uint?>("ClusterLogLevel");
      clsClus.ClusterLogSize = queryObj.PropertyValue<uint?>("ClusterLogSize");
      clsClus.CreationClassName = queryObj.PropertyValue<string>("CreationClassName");
      clsClus.CrossSubnetDelay = queryObj.PropertyValue<uint?>("CrossSubnetDelay");
      clsClus.CrossSubnetThreshold = queryObj.PropertyValue<uint?>("CrossSubnetThreshold");
      clsClus.Dedicated = queryObj.PropertyValue<UInt16[]>("Dedicated");
      // DefaultNetworkRole is read as a plain uint, so a null or missing value becomes 0 rather
      // than null: unboxing null to a value type throws, and PropertyValue returns default.
      clsClus.DefaultNetworkRole = queryObj.PropertyValue<uint>("DefaultNetworkRole");
      clsClus.Description = queryObj.PropertyValue<string>("Description");
      clsClus.EnableEventLogReplication = queryObj.PropertyValue<uint?>("EnableEventLogReplication");
      // The UInt32 read is compared with the numeric value of each SharedVolumes member; no match,
      // or a failed read, leaves SharedVolumes.Unknown.
      clsClus.EnableSharedVolumes = queryObj.PropertyEnum<UInt32, SharedVolumes>("EnableSharedVolumes", SharedVolumes.Unknown);
      clsClus.FixQuorum = queryObj.PropertyEnum<UInt32, FixQuorumState>("FixQuorum", FixQuorumState.Unknown);
      clsClus.GroupAdminExtensions = queryObj.PropertyValue<string[]>("GroupAdminExtensions");
      clsClus.HangRecoveryAction = queryObj.PropertyValue<uint?>("HangRecoveryAction");
      clsClus.IdentifyingDescriptions = queryObj.PropertyValue<string[]>("IdentifyingDescriptions");
      clsClus.IgnorePersistentStateOnStartup = queryObj.PropertyEnum<UInt32, IgnorePersistentState>("IgnorePersistentStateOnStartup", IgnorePersistentState.Unknown);
      clsClus.InstallDate = queryObj.PropertyValue<DateTime?>("InstallDate");
      clsClus.LogResourceControls = queryObj.PropertyValue<uint?>("LogResourceControls");
      clsClus.MaintenanceFile = queryObj.PropertyValue<string>("MaintenanceFile");
      // As a non-nullable uint, MaxNumberOfNodes reads as 0 when the property is absent or null.
      clsClus.MaxNumberOfNodes = queryObj.PropertyValue<uint>("MaxNumberOfNodes");
      clsClus.Name = queryObj.PropertyValue<string>("Name");
      clsClus.NameFormat = queryObj.PropertyValue<string>("NameFormat");
      clsClus.NetworkAdminExtensions = queryObj.PropertyValue<string[]>("NetworkAdminExtensions");
      clsClus.NetworkInterfaceAdminExtensions = queryObj.PropertyValue<string[]>("NetworkInterfaceAdminExtensions");
      clsClus.NetworkPriorities = queryObj.PropertyValue<string[]>("NetworkPriorities");
      clsClus.NodeAdminExtensions = queryObj.PropertyValue<string[]>("NodeAdminExtensions");
      clsClus.OtherIdentifyingInfo = queryObj.PropertyValue<string[]>("OtherIdentifyingInfo");
      clsClus.PlumbAllCrossSubnetRoutes = queryObj.PropertyValue<uint?>("PlumbAllCrossSubnetRoutes");
      clsClus.PrimaryOwnerContact = queryObj.PropertyValue<string>("PrimaryOwnerContact");
      clsClus.PrimaryOwnerName = queryObj.PropertyValue<string>("PrimaryOwnerName");
      // PrivateProperties is built from the whole object by the PrivatePropertiesData constructor
      // rather than from one named value; SaveManagementObject turns it back into a management
      // object on the 2008 family.
      clsClus.PrivateProperties = new PrivatePropertiesData(queryObj);
      // Both arbitration times are plain UInt32, so either one reads as 0 when missing.
      clsClus.QuorumArbitrationTimeMax = queryObj.PropertyValue<UInt32>("QuorumArbitrationTimeMax");
      clsClus.QuorumArbitrationTimeMin = queryObj.PropertyValue<UInt32>("QuorumArbitrationTimeMin");
      clsClus.QuorumLogFileSize = queryObj.PropertyValue<uint?>("QuorumLogFileSize");
      clsClus.QuorumPath = queryObj.PropertyValue<string>("QuorumPath");
      // A missing QuorumType makes PropertyValue return null, so ToUpper throws and the catch
      // records Unknown. The text is upper-cased and stripped of spaces before matching, so "No
      // Majority" becomes "NOMAJORITY" and maps to NoMajority. Any other text matches no case and
      // leaves QuorumType as it was.
      try
      {
        switch (queryObj.PropertyValue<string>("QuorumType").ToUpper().Replace(" ", ""))
        {
          case "MAJORITY":
            clsClus.QuorumType = QuorumTypeEnum.Majority;
            break;
          case "NOMAJORITY":
            clsClus.QuorumType = QuorumTypeEnum.NoMajority;
            break;
        }
      }
      catch { clsClus.QuorumType = QuorumTypeEnum.Unknown; }
      clsClus.RequestReplyTimeout = queryObj.PropertyValue<uint?>("RequestReplyTimeout");
      clsClus.ResourceAdminExtensions = queryObj.PropertyValue<string[]>("ResourceAdminExtensions");
      clsClus.ResourceDllDeadlockPeriod = queryObj.PropertyValue<uint?>("ResourceDllDeadlockPeriod");
      clsClus.ResourceTypeAdminExtensions = queryObj.PropertyValue<string[]>("ResourceTypeAdminExtensions");
      clsClus.Roles = queryObj.PropertyValue<string[]>("Roles");
      clsClus.RootMemoryReserved = queryObj.PropertyValue<uint?>("RootMemoryReserved");
      clsClus.SameSubnetDelay = queryObj.PropertyValue<uint?>("SameSubnetDelay");
      clsClus.SameSubnetThreshold = queryObj.PropertyValue<uint?>("SameSubnetThreshold");
      // The WMI name carries an underscore, Security_Descriptor, unlike the property it fills.
      clsClus.SecurityDescriptor = queryObj.PropertyValue<UInt16[]>("Security_Descriptor");
      clsClus.SecurityLevel = queryObj.PropertyEnum<UInt32, LevelSecurity>("SecurityLevel", LevelSecurity.Unknown);
      clsClus.SharedVolumeCompatibleFilters = queryObj.PropertyValue<string[]>("SharedVolumeCompatibleFilters");
      clsClus.SharedVolumeIncompatibleFilters = queryObj.PropertyValue<string[]>("SharedVolumeIncompatibleFilters");
      clsClus.SharedVolumesRoot = queryObj.PropertyValue<string>("SharedVolumesRoot");
      clsClus.ShutdownTimeoutInMinutes = queryObj.PropertyValue<uint?>("ShutdownTimeoutInMinutes");
      // Status is read as a string and compared with the ToString of each StatusResource member,
      // that is with the member names. Only text exactly equal to a name, case included, replaces
      // Unknown.
      clsClus.Status = queryObj.PropertyEnum<string, StatusResource>("Status", StatusResource.Unknown);
      clsClus.WitnessDatabaseWriteTimeout = queryObj.PropertyValue<uint?>("WitnessDatabaseWriteTimeout");
      clsClus.WitnessRestartInterval = queryObj.PropertyValue<uint?>("WitnessRestartInterval");
      // The same instance is filled in place and returned, so the call can be chained.
      return clsClus;
    }

    /// <summary>
    /// Salva los datos de ClusterProperties clase a ManagementObject para la versión 6.x
    /// </summary>
    /// <param name="clsClus">Clase con los datos.</param>
    /// <param name="opSystem">Sistema operativo.</param>
    public static void SaveManagementObject(this ClusterProperties clsClus, WindowsOperationSystem opSystem)
    {
      // Each guarded write sends a property only for the systems it lists. For a value that
      // matches none of the listed systems, only DefaultNetworkRole, Description and the quorum
      // arbitration pair are written.
      if(opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["AddEvictDelay"] = clsClus.AddEvictDelay;

      // The 2003 family gets the extension lists, EnableEventLogReplication, MaintenanceFile,
      // NetworkPriorities and QuorumLogFileSize. The 2008 family gets the timeouts and the subnet
      // and logging settings, and some settings go to Windows2008R2 alone.
      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["AdminExtensions"] = clsClus.AdminExtensions;

      if (opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["BackupInProgress"] = clsClus.BackupInProgress;

      if (opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["ClusterGroupWaitDelay"] = clsClus.ClusterGroupWaitDelay;

      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["ClusterLogLevel"] = clsClus.ClusterLogLevel;

      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["ClusterLogSize"] = clsClus.ClusterLogSize;

      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["CrossSubnetDelay"] = clsClus.CrossSubnetDelay;

      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["CrossSubnetThreshold"] = clsClus.CrossSubnetThreshold;

      // DefaultNetworkRole and Description are written for every system.
      clsClus.Instance["DefaultNetworkRole"] = clsClus.DefaultNetworkRole;
      clsClus.Instance["Description"] = clsClus.Description;

      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["EnableEventLogReplication"] = clsClus.EnableEventLogReplication;

      // The enum is cast back to UInt32 so the WMI property receives the number rather than the
      // enum type.
      if (opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["EnableSharedVolumes"] = (UInt32)clsClus.EnableSharedVolumes;

      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["GroupAdminExtensions"] = clsClus.GroupAdminExtensions;

      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["HangRecoveryAction"] = clsClus.HangRecoveryAction;
      if (opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["LogResourceControls"] = clsClus.LogResourceControls;
      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["MaintenanceFile"] = clsClus.MaintenanceFile;

      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["NetworkAdminExtensions"] = clsClus.NetworkAdminExtensions;

      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["NetworkInterfaceAdminExtensions"] = clsClus.NetworkInterfaceAdminExtensions;

      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["NetworkPriorities"] = clsClus.NetworkPriorities;

      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["NodeAdminExtensions"] = clsClus.NodeAdminExtensions;

      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["PlumbAllCrossSubnetRoutes"] = clsClus.PlumbAllCrossSubnetRoutes;
      
      // PrivateProperties is converted back through ConvertToManagemenBasetObject before being
      // stored, and only on the 2008 family.
      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["PrivateProperties"] = clsClus.PrivateProperties.ConvertToManagemenBasetObject();

      // Any exception from these two writes is discarded, so the remaining settings are still
      // written and committed. If the Max write throws, the Min write is skipped.
      try
      {
        clsClus.Instance["QuorumArbitrationTimeMax"] = clsClus.QuorumArbitrationTimeMax;
        clsClus.Instance["QuorumArbitrationTimeMin"] = clsClus.QuorumArbitrationTimeMin;
      }
      catch { }

      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["QuorumLogFileSize"] = clsClus.QuorumLogFileSize;

      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["RequestReplyTimeout"] = clsClus.RequestReplyTimeout;
      
      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["ResourceAdminExtensions"] = clsClus.ResourceAdminExtensions;

      if (opSystem == WindowsOperationSystem.Windows2003 || opSystem == WindowsOperationSystem.Windows2003R2)
        clsClus.Instance["ResourceTypeAdminExtensions"] = clsClus.ResourceTypeAdminExtensions;

      if (opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["RootMemoryReserved"] = clsClus.RootMemoryReserved;
      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["SameSubnetDelay"] = clsClus.SameSubnetDelay;
      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["SameSubnetThreshold"] = clsClus.SameSubnetThreshold;
      if (opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["SharedVolumeCompatibleFilters"] = clsClus.SharedVolumeCompatibleFilters;
      if (opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["SharedVolumeIncompatibleFilters"] = clsClus.SharedVolumeIncompatibleFilters;
      if (opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["ShutdownTimeoutInMinutes"] = clsClus.ShutdownTimeoutInMinutes;
      if (opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["WitnessDatabaseWriteTimeout"] = clsClus.WitnessDatabaseWriteTimeout;
      if (opSystem == WindowsOperationSystem.Windows2008 || opSystem == WindowsOperationSystem.Windows2008R2)
        clsClus.Instance["WitnessRestartInterval"] = clsClus.WitnessRestartInterval;

      // Put commits every value assigned above in one call; until it runs, only the local Instance
      // has changed. Values that Convert fills but this method never sends, such as Name, Caption
      // or Status, are not written back.
      clsClus.Instance.Put();
    }
  }
}
