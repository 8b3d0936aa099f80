using System;
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Class that represents the MSCLUSTER_Resource CIM Class
    /// </summary>
    ///
    public class ResourceProperty : IDisposable
    {
        /// <summary>
        /// Kept so the wrapper can write changed values back and call Put on the same WMI instance;
        /// it is disposed with this object.
        /// </summary>
        private readonly ManagementObject _classInstance;
        private string _typeresource;

        /// <summary>
        /// Sets fallback values for the enum properties before any WMI data is read, so a property
        /// the server does not return stays at its unknown value instead of zero.
        /// </summary>
        private ResourceProperty()
        {
            Characteristics = CharacteristicsResource.Unknown;
            RestartAction = RestartAct.StateUnknown;
            State = StateResources.StateUnknown;
        }

        /// <summary>
        /// Takes ownership of queryobj: Dispose on this object disposes it. Throws
        /// ClusterManagerException when the object's path does not name MSCluster_Resource.
        /// </summary>
        public ResourceProperty(ManagementObject queryobj)
            : this()
        {
            // The path check uses IndexOf, a substring match, so a path naming a class whose name
            // starts with MSCluster_Resource also passes the check.
            string querystring = queryobj.ToString();
            if (querystring.IndexOf(@"\root\MSCluster:MSCluster_Resource") == -1)
            {
                throw new ClusterManagerException(string.Format(
                    Properties.Resources.Error_TypeClassInvalid,
                    querystring,
                    @"\root\MSCluster:MSCluster_Resource"));
            }

            // The instance is assigned before Convert runs, so Instance is already set while the
            // properties are being filled.
            _classInstance = queryobj;

            // Translate From ManagementObject To Class Attributes
            ResourceTranslate.Convert(this, queryobj);
        }

        /// <summary>
        ///  ManagementObject of Class Instance
        /// </summary>
        public ManagementObject Instance
        {
            get
            {
                return _classInstance;
            }
        }

        /// <summary>
        /// The caption of the cluster resource
        /// </summary>
        public string Caption { get; internal set; }

        /// <summary>
        /// The date and time when the object's implementation is installed
        /// </summary>
        public DateTime? InstallDate { get; internal set; }

        /// <summary>
        /// The availability and status of the cluster resource object
        /// </summary>
        public StatusResource Status { get; internal set; }

        /// <summary>
        /// The property that contains the cluster service internal flags
        /// </summary>
        public uint Flags { get; set; }

        /// <summary>
        /// The characteristics of the resources within the cluster service
        /// </summary>
        public CharacteristicsResource Characteristics { get; set; }

        /// <summary>
        /// The name of the object
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Readable text that describes the cluster resource
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Property that is used for debug purposes
        /// </summary>
        /// <remarks>Windows Server 2003 only</remarks>
        public string DebugPrefix { get; set; }

        /// <summary>
        /// Interval in time, in milliseconds, when the Resource Monitor calls the IsAlive function to determine whether the resource is active or inactive
        /// </summary>
        public uint IsAlivePollInterval { get; set; }

        /// <summary>
        /// Interval in time, in milliseconds, during which the cluster service waits for the resource monitor to notify the service that the resource is in the online state
        /// </summary>
        public uint LooksAlivePollInterval { get; set; }

        /// <summary>
        /// Interval of time in milliseconds during which the Resource Monitor waits between calls to the Online and Offline functions, while the resource is pending
        /// </summary>
        public uint? PendingTimeout { get; set; }

        /// <summary>
        /// Process ID of the monitor if a separate monitor (RESTART_SEPARATE_MONITOR) is specified, or 0 otherwise
        /// </summary>
        public uint? MonitorProcessId { get; set; }

        /// <summary>
        /// Persistent state if the resource state should be brought back online when the resource group is brought online
        /// </summary>
        public bool PersistentState { get; set; }

        /// <summary>
        /// The action for the resource to take on a not alive condition
        /// </summary>
        public RestartAct RestartAction { get; set; }

        /// <summary>
        /// Interval (in milliseconds) to wait between multiple local restart actions
        /// </summary>
        public uint RestartPeriod { get; set; }

        /// <summary>
        /// Maximum number of attempts per period that the service will try restarting the resource before performing the failure action (defined in RestartAction)
        /// </summary>
        public uint RestartThreshold { get; set; }

        /// <summary>
        /// Interval in milliseconds that the service waits before it attempts to fail back an online resource when the initial failback attempt fails
        /// </summary>
        public uint RetryPeriodOnFailure { get; set; }

        /// <summary>
        /// Determines whether the cluster service runs the Resource Monitor for the resource in a separate process
        /// </summary>
        public bool SeparateMonitor { get; set; }

        /// <summary>
        /// Type of this resource
        /// </summary>
        public string Type
        {
            // The type name is stored as it was read; WindowsType is derived from it and kept in
            // step on every assignment.
            get { return _typeresource; }
            set
            {
                _typeresource = value;
                // Setting Type always recomputes WindowsType, so these two values cannot drift
                // apart. Save later writes back a name built from WindowsType and Type.
                WindowsType = ResourceTypeNamesConstants.ConvertToWindowsResourceType(value);
            }
        }

        /// <summary>
        /// Defines the value used in the Resourcetype of the class Cluster Resource
        /// </summary>
        public WindowsResourcetype WindowsType { get; internal set; }

        /// <summary>
        /// State of resource
        /// </summary>
        public StateResources State { get; internal set; }

        /// <summary>
        /// Represents the state of each resource-type-specific component that is associated with the resource
        /// </summary>
        public string InternalState { get; internal set; }

        /// <summary>
        /// Class to which the cluster service belongs
        /// </summary>
        public uint ResourceClass { get; set; }

        /// <summary>
        /// Subclass number
        /// </summary>
        public uint Subclass { get; set; }

        /// <summary>
        /// Private properties of the resource
        /// </summary>
        public PrivatePropertiesData PrivateProperties { get; set; }

        /// <summary>
        /// List of cryptographic keys to be checkpointed for this resource
        /// </summary>
        public string[] CryptoCheckpoints { get; internal set; }

        /// <summary>
        /// List of registry path names to be checkpointed for this resource
        /// </summary>
        public string[] RegistryCheckpoints { get; internal set; }

        /// <summary>
        /// Indicates whether this resource can be used as the quorum resource or not
        /// </summary>
        public bool QuorumCapable { get; set; }

        /// <summary>
        /// Indicates whether the HasQuorum flag has to be set by the Cluster service
        /// </summary>
        public bool LocalQuorumCapable { get; set; }

        /// <summary>
        /// Indicates whether the resource must be deleted on all the nodes or not
        /// </summary>
        public bool DeleteRequiresAllNodes { get; set; }

        /// <summary>
        /// Core resource indicator
        /// </summary>
        public bool CoreResource { get; set; }

        /// <summary>
        /// The time, in milliseconds, that Resource Monitor waits for a deadlock in the resource DLL
        /// </summary>
        public uint? DeadlockTimeout { get; set; }

        /// <summary>
        /// Status that is contained within the DLL for a resource
        /// </summary>
        public string ResourceSpecificStatus { get; internal set; }

        /// <summary>
        /// Time delay between retries
        /// </summary>
        public uint? RestartDelay { get; internal set; }

        /// <summary>
        /// Cluster shared volume information
        /// </summary>
        public bool? IsClusterSharedVolume { get; internal set; }

        /// <summary>
        /// Dispose Management Object
        /// </summary>
        public void Dispose()
        {
            // Instance is null only if construction never finished; a second Dispose call disposes
            // the same object again.
            if (Instance != null)
            {
                Instance.Dispose();
            }
        }

        // Dispose()
    }

    // ResourceProperty
}

// namespace ClusterAwareProperties
