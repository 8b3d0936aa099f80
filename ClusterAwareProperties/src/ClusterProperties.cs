using System;
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Class that represents the MSCLUSTER_Cluster CIM Class
    /// </summary>
    ///
    public class ClusterProperties : IDisposable
    {
        /// <summary>
        /// The wrapped MSCluster_Cluster instance, owned by this object and disposed with it.
        /// </summary>
        private readonly ManagementObject _classInstance;

        /// <summary>
        /// Enum properties start at their Unknown value so that properties the server does not
        /// return can be told apart from real values.
        /// </summary>
        private ClusterProperties()
        {
            Status = StatusResource.Unknown;
            QuorumType = QuorumTypeEnum.Unknown;
            FixQuorum = FixQuorumState.Unknown;
            EnableSharedVolumes = SharedVolumes.Unknown;
        }

        /// <summary>
        /// Throws ClusterManagerException unless the object's path contains the MSCluster_Cluster
        /// class path. The match is a substring test.
        /// </summary>
        public ClusterProperties(ManagementObject queryobj)
            : this()
        {
            // Check the class of the ManagementObject
            string querystring = queryobj.ToString();
            if (querystring.IndexOf(@"\root\MSCluster:MSCluster_Cluster") == -1)
            {
                throw new ClusterManagerException(string.Format(
                    Properties.Resources.Error_TypeClassInvalid,
                    querystring,
                    @"\root\MSCluster:MSCluster_Cluster"));
            }

            // Assign to Class Attribute
            _classInstance = queryobj;

            // Translate From WmiObject to Class
            ClusterTranslate.Convert(this, queryobj);
        }

        /// <summary>
        /// ManagementObject of Class Instance MSCLUSTER_Cluster
        /// </summary>
        public ManagementObject Instance
        {
            // Returns the wrapped WMI object as it is; changes to this class reach the server only
            // through a save step and Put.
            get
            {
                return _classInstance;
            }
        }

        /// <summary>
        /// The caption of the cluster service.
        /// </summary>
        public string Caption { get; internal set; }

        /// <summary>
        /// The date and time when the object's implementation is installed
        /// </summary>
        public DateTime? InstallDate { get; internal set; }

        /// <summary>
        /// The availability and status of the cluster service
        /// </summary>
        public StatusResource Status { get; internal set; }

        /// <summary>
        /// The property that contains the name of the cluster service that this cluster belongs to
        /// </summary>
        public string CreationClassName { get; internal set; }

        /// <summary>
        /// The primary contact of the cluster service
        /// </summary>
        public string PrimaryOwnerContact { get; internal set; }

        /// <summary>
        /// The name of the primary owner of the cluster service
        /// </summary>
        public string PrimaryOwnerName { get; internal set; }

        /// <summary>
        /// The roles of the cluster service
        /// </summary>
        public string[] Roles { get; internal set; }

        /// <summary>
        /// The naming scheme to be used when building the cluster service
        /// </summary>
        public string NameFormat { get; internal set; }

        /// <summary>
        /// Additional properties or characteristics of the managed cluster service that is present on the system
        /// </summary>
        /// <remarks>URL : http://msdn.microsoft.com/esd/cim/cim0216.aspx</remarks>
        public string[] OtherIdentifyingInfo { get; internal set; }

        /// <summary>
        /// Free-form strings providing explanations and details behind the entries in the OtherIdentifyingInfo property
        /// </summary>
        /// <remarks>URL: http://msdn.microsoft.com/esd/cim/cim0229.aspx</remarks>
        public string[] IdentifyingDescriptions { get; internal set; }

        /// <summary>
        /// Enumeration indicating the primary function, purpose, or role of the system
        /// </summary>
        public ushort[] Dedicated { get; internal set; }

        /// <summary>
        /// The maximum number of nodes supported in a cluster
        /// </summary>
        public uint MaxNumberOfNodes { get; internal set; }

        /// <summary>
        /// The name of the object
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Readable text that describes the cluster
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The maintenance file of cluster
        /// </summary>
        /// <remarks>Write permissions on the MSCluster_Cluster class in Windows Server 2003 only</remarks>
        public string MaintenanceFile { get; set; }

        /// <summary>
        /// The list of the administrative extensions that support this cluster
        /// </summary>
        /// <remarks>Write permissions on the MSCluster_Cluster class in Windows Server 2003 only</remarks>
        public string[] AdminExtensions { get; set; }

        /// <summary>
        /// The administrative extensions for the group resources that pertain to this cluster service
        /// </summary>
        public string[] GroupAdminExtensions { get; set; }

        /// <summary>
        /// The administrative extensions for the node resources that pertain to this cluster service
        /// </summary>
        public string[] NodeAdminExtensions { get; set; }

        /// <summary>
        /// The administrative extensions for the resources that pertain to this cluster service
        /// </summary>
        public string[] ResourceAdminExtensions { get; set; }

        /// <summary>
        /// The administrative extensions for the resource type resources that pertain to this cluster service
        /// </summary>
        public string[] ResourceTypeAdminExtensions { get; set; }

        /// <summary>
        /// Gets the administrative extensions for the network resources that pertain to this cluster service
        /// </summary>
        public string[] NetworkAdminExtensions { get; set; }

        /// <summary>
        /// Gets the administrative extensions for the network interface resources that pertain to this cluster service
        /// </summary>
        public string[] NetworkInterfaceAdminExtensions { get; set; }

        /// <summary>
        /// Gets or sets the cluster log file size that is specified in megabytes. This property can be written by a client that has Change Permissions granted on the class.
        /// </summary>
        public uint? QuorumLogFileSize { get; set; }

        /// <summary>
        /// Gets or sets the quorum type for the cluster service
        /// </summary>
        public QuorumTypeEnum QuorumType { get; internal set; }

        /// <summary>
        /// Gets the quorum path to the quorum log
        /// </summary>
        public string QuorumPath { get; internal set; }

        /// <summary>
        /// Gets or sets network priorities
        /// </summary>
        public string[] NetworkPriorities { get; set; }

        /// <summary>
        /// Gets or sets default network role
        /// </summary>
        public uint DefaultNetworkRole { get; set; }

        /// <summary>
        /// Gets or sets whether the Cluster service has propagated all its non-diagnostic event logs to the other nodes in the cluster
        /// </summary>
        public uint? EnableEventLogReplication { get; set; }

        /// <summary>
        /// Gets the security descriptor of the cluster
        /// </summary>
        public ushort[] SecurityDescriptor { get; internal set; }

        /// <summary>
        /// Gets or sets the quorum arbitration time out
        /// </summary>
        public uint QuorumArbitrationTimeMax { get; set; }

        /// <summary>
        /// Gets or sets the quorum arbitration time min
        /// </summary>
        public uint QuorumArbitrationTimeMin { get; set; }

        /// <summary>
        /// Gets or sets the resource dll timeout
        /// </summary>
        /// <remarks>Windows Server 2008 Only</remarks>
        public uint? ResourceDllDeadlockPeriod { get; internal set; }

        /// <summary>
        /// Gets or sets the cluster service hang time out
        /// </summary>
        public uint? ClusSvcHangTimeout { get; internal set; }

        /// <summary>
        /// Gets or sets the cluster service regroup time out for opening
        /// </summary>
        /// <remarks>Windows Server 2003 Only</remarks>
        public uint? ClusSvcRegroupOpeningTimeout { get; internal set; }

        /// <summary>
        /// Gets or sets that whether to add IP routes for all cross-subnetted routes
        /// </summary>
        public uint? PlumbAllCrossSubnetRoutes { get; set; }

        /// <summary>
        /// Gets or sets the cluster service regroup time out for stage
        /// </summary>
        /// <remarks>Windows Server 2003 Only</remarks>
        public uint? ClusSvcRegroupStageTimeout { get; internal set; }

        /// <summary>
        /// Gets or sets the cluster service regroup time out for pruning
        /// </summary>
        /// <remarks>Windows Server 2003 Only</remarks>
        public uint? ClusSvcRegroupPruningTimeout { get; internal set; }

        /// <summary>
        /// Gets or sets the cluster service tick number in milliseconds
        /// </summary>
        /// <remarks>Windows Server 2003 Only</remarks>
        public uint? ClusSvcRegroupTickInMilliseconds { get; internal set; }

        /// <summary>
        /// Gets or sets the cluster log size
        /// </summary>
        /// <remarks>Windows Server 2008 Only</remarks>
        public uint? ClusterLogSize { get; set; }

        /// <summary>
        /// Gets or sets the cluster log level
        /// </summary>
        /// <remarks>Windows Server 2008 Only</remarks>
        public uint? ClusterLogLevel { get; set; }

        /// <summary>
        /// Gets or sets the cluster service registry for log resource controls
        /// </summary>
        public uint? LogResourceControls { get; set; }

        /// <summary>
        /// Gets or sets the cluster service registry for recovery action
        /// </summary>
        /// <remarks>Windows Server 2003 Only</remarks>
        public uint? HangRecoveryAction { get; set; }

        /// <summary>
        /// Gets or sets the time delay in milliseconds between resource checks of the same subnet
        /// </summary>
        public uint? SameSubnetDelay { get; set; }

        /// <summary>
        /// Gets or sets the time delay in milliseconds between resource checks of different subnets
        /// </summary>
        public uint? CrossSubnetDelay { get; set; }

        /// <summary>
        /// Gets or sets the heartbeat threshold on the same subnet
        /// </summary>
        public uint? SameSubnetThreshold { get; set; }

        /// <summary>
        /// Gets or sets the heartbeat threshold between cross subnets
        /// </summary>
        public uint? CrossSubnetThreshold { get; set; }

        /// <summary>
        /// Gets or sets the flag for backup in progress flag
        /// </summary>
        public uint? BackupInProgress { get; set; }

        /// <summary>
        /// Gets or sets the cluster service registry for the request reply time out
        /// </summary>
        /// <remarks>Windows Server 2003 Only</remarks>
        public uint? RequestReplyTimeout { get; set; }

        /// <summary>
        /// Gets or sets private properties
        /// </summary>
        public PrivatePropertiesData PrivateProperties { get; set; }

        /// <summary>
        /// Gets or sets the restart interval for witness resources
        /// </summary>
        /// <remarks>Windows Server 2008 Only</remarks>
        public uint? WitnessRestartInterval { get; set; }

        /// <summary>
        /// Gets or sets the cluster security level
        /// </summary>
        public LevelSecurity SecurityLevel { get; internal set; }

        /// <summary>
        /// Gets or sets the witness database write timeout
        /// </summary>
        /// <remarks>Windows Server 2008 Only</remarks>
        public uint? WitnessDatabaseWriteTimeout { get; set; }

        /// <summary>
        /// Gets or sets the cluster service registry for EvictDelay
        /// </summary>
        public uint? AddEvictDelay { get; set; }

        /// <summary>
        /// Gets or sets whether the cluster service was started with quorum intervention
        /// </summary>
        public FixQuorumState FixQuorum { get; internal set; }

        /// <summary>
        /// Gets or sets whether the state of the quorum resource take into account the persistent state of resources
        /// </summary>
        /// <remarks>Windows Server 2008 Only</remarks>
        public IgnorePersistentState IgnorePersistentStateOnStartup { get; internal set; }

        /// <summary>
        /// Gets or sets the root of the cluster shared volumes file system
        /// </summary>
        public string SharedVolumesRoot { get; internal set; }

        /// <summary>
        /// Gets or sets whether the cluster service enables the cluster shared volumes feature
        /// </summary>
        public SharedVolumes EnableSharedVolumes { get; set; }

        /// <summary>
        /// Gets or sets the file systems allowed to be used with Multi-Initiator Shared Bus systems
        /// </summary>
        public string[] SharedVolumeCompatibleFilters { get; set; }

        /// <summary>
        /// Gets or sets file systems not allowed to be used with Multi-Initiator Shared Bus systems
        /// </summary>
        public string[] SharedVolumeIncompatibleFilters { get; set; }

        /// <summary>
        /// Gets or sets a delay to bring online services that are configured for delayed automatic startup
        /// </summary>
        /// <remarks>Windows Server 2008 Only</remarks>
        public uint? ClusterGroupWaitDelay { get; set; }

        /// <summary>
        /// Gets or sets the time that the resource monitor waits before it forcefully terminates a process during a shutdown
        /// </summary>
        public uint? ShutdownTimeoutInMinutes { get; set; }

        /// <summary>
        /// Cluster service requests this amount of memory reserved for kernel-mode at boot time
        /// </summary>
        public uint? RootMemoryReserved { get; set; }

        /// <summary>
        /// Dispose Management Object
        /// </summary>
        public void Dispose()
        {
            // Disposes the WMI object passed to the constructor; do not use Instance after this
            // call.
            if (Instance != null)
            {
                Instance.Dispose();
            }
        }

        // Dispose()
    }

    // ClusterProperties
}
