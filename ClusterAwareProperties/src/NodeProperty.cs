using System;
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Class that represents the MSCluster_Node CIM Class
    /// </summary>
    public class NodeProperty : IDisposable
    {
        private readonly ManagementObject _classInstance;

        private NodeProperty()
        {
            Characteristics = CharacteristicsNode.Unknown;
            PowerState = ClusterAwareProperties.PowerState.Unknown;
            ResetCapability = NodeResetCapability.Unknown;
            State = NodeState.Unknown;
            Status = StatusResource.Unknown;
        }

        /// <summary>
        /// Throws ClusterManagerException when the object's path does not name MSCluster_Node.
        /// </summary>
        public NodeProperty(ManagementObject queryobj)
            : this()
        {
            string querystring = queryobj.ToString();
            if (querystring.IndexOf(@"\root\MSCluster:MSCluster_Node") == -1)
            {
                throw new ClusterManagerException(string.Format(
                    Properties.Resources.Error_TypeClassInvalid,
                    querystring,
                    @"\root\MSCluster:MSCluster_Node"));
            }

            _classInstance = queryobj;

            NodeTranslate.Convert(this, queryobj);
        }

        /// <summary>
        ///  ManagementObject of Class Instance
        /// </summary>
        public ManagementObject Instance
        {
            get { return _classInstance; }
        }

        /// <summary>
        /// Build number of the operating system
        /// </summary>
        public uint BuildNumber { get; internal set; }

        /// <summary>
        /// The caption of the node
        /// </summary>
        public string Caption { get; internal set; }

        /// <summary>
        /// Characteristics of the node
        /// </summary>
        public CharacteristicsNode Characteristics { get; set; }

        /// <summary>
        /// Name of the class of this instance
        /// </summary>
        public string CreationClassName { get; internal set; }

        /// <summary>
        /// Service pack of the operating system
        /// </summary>
        public uint CsdVersion { get; internal set; }

        /// <summary>
        /// Primary roles of the node
        /// </summary>
        public NodeDedicated[] Dedicated { get; internal set; }

        /// <summary>
        /// Readable text that describes the node
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Whether event logs are replicated (Windows Server 2003 only)
        /// </summary>
        public uint? EnableEventLogReplication { get; set; }

        /// <summary>
        /// The cluster service internal flags
        /// </summary>
        public uint Flags { get; set; }

        /// <summary>
        /// Descriptions of the entries of OtherIdentifyingInfo
        /// </summary>
        public string[] IdentifyingDescriptions { get; internal set; }

        /// <summary>
        /// Data needed to find the initial load device
        /// </summary>
        public string[] InitialLoadInfo { get; internal set; }

        /// <summary>
        /// The date and time when the object's implementation is installed
        /// </summary>
        public DateTime? InstallDate { get; internal set; }

        /// <summary>
        /// Data of the last load device
        /// </summary>
        public string LastLoadInfo { get; internal set; }

        /// <summary>
        /// Major version of the operating system
        /// </summary>
        public uint MajorVersion { get; internal set; }

        /// <summary>
        /// Minor version of the operating system
        /// </summary>
        public uint MinorVersion { get; internal set; }

        /// <summary>
        /// The name of the node
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Naming scheme of the node's name
        /// </summary>
        public NameFormat NameFormat { get; internal set; }

        /// <summary>
        /// Highest cluster version the node can join
        /// </summary>
        public uint NodeHighestVersion { get; internal set; }

        /// <summary>
        /// Identifier of the node
        /// </summary>
        public string NodeInstanceId { get; internal set; }

        /// <summary>
        /// Lowest cluster version the node can join
        /// </summary>
        public uint NodeLowestVersion { get; internal set; }

        /// <summary>
        /// Other identifying information of the node
        /// </summary>
        public string[] OtherIdentifyingInfo { get; internal set; }

        /// <summary>
        /// Power management features of the node
        /// </summary>
        public PowerCapacity[] PowerManagementCapabilities { get; internal set; }

        /// <summary>
        /// Whether the node can be power-managed
        /// </summary>
        public bool? PowerManagementSupported { get; internal set; }

        /// <summary>
        /// Power state of the node
        /// </summary>
        public PowerState PowerState { get; internal set; }

        /// <summary>
        /// How to reach the primary owner of the node
        /// </summary>
        public string PrimaryOwnerContact { get; internal set; }

        /// <summary>
        /// Name of the primary owner of the node
        /// </summary>
        public string PrimaryOwnerName { get; internal set; }

        /// <summary>
        /// Private properties of the node
        /// </summary>
        public PrivatePropertiesData PrivateProperties { get; set; }

        /// <summary>
        /// Reset capability of the node
        /// </summary>
        public NodeResetCapability ResetCapability { get; internal set; }

        /// <summary>
        /// Roles of the node
        /// </summary>
        public string[] Roles { get; set; }

        /// <summary>
        /// State of the node
        /// </summary>
        public NodeState State { get; internal set; }

        /// <summary>
        /// The availability and status of the node
        /// </summary>
        public StatusResource Status { get; internal set; }

        /// <summary>
        /// Dispose Management Object
        /// </summary>
        public void Dispose()
        {
            if (Instance != null)
            {
                Instance.Dispose();
            }
        }
    }
}
