using System;
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Class that represents the MSCLUSTER_NetworkInterface CIM Class
    /// </summary>
    public class NetworkInterfaceProperty : IDisposable
    {
        /// <summary>
        /// The wrapped MSCluster_NetworkInterface instance, owned by this object and disposed with
        /// it.
        /// </summary>
        private readonly ManagementObject _classInstance;

        private NetworkInterfaceProperty()
        {
        }

        /// <summary>
        /// Throws ClusterManagerException unless the object's path contains the
        /// MSCluster_NetworkInterface class path; the match is a substring test.
        /// </summary>
        public NetworkInterfaceProperty(ManagementObject queryobj)
            : this()
        {
            // Check the class of the ManagementObject
            string querystring = queryobj.ToString();
            // The full interface class name is checked here, which is stricter than the network
            // check that only matches the shorter class name.
            if (querystring.IndexOf(@"\root\MSCluster:MSCluster_NetworkInterface") == -1)
            {
                throw new ClusterManagerException(string.Format(
                    Properties.Resources.Error_TypeClassInvalid, querystring, @"\root\MSCluster:MSCluster_NetworkInterface"));
            }

            // Assign to Class Attribute
            _classInstance = queryobj;

            // Translate From WmiObject to Class
            NetworkInterfaceTranslate.Convert(this, queryobj);
        }

        /// <summary>
        ///  ManagementObject of Class Instance
        /// </summary>
        public ManagementObject Instance
        {
            // Returns the instance that was passed in; property setters here change only this
            // wrapper, not the WMI object.
            get
            {
                return _classInstance;
            }
        }

        /// <summary>
        /// Gets a short description of the object
        /// </summary>
        public string Caption { get; internal set; }

        /// <summary>
        /// Gets the availability and status of the network interface on the computer system.
        /// </summary>
        public StatusResource Status { get; internal set; }

        /// <summary>
        /// Gets the date and time the object was installed
        /// </summary>
        public DateTime? InstallDate { get; internal set; }

        /// <summary>
        /// Gets a string indicating the name of the scoping system
        /// </summary>
        public string SystemCreationClassName { get; internal set; }

        /// <summary>
        /// Gets the scoping system's name
        /// </summary>
        public string SystemName { get; internal set; }

        /// <summary>
        /// Indicates the network interface's super class name
        /// </summary>
        public string CreationClassName { get; internal set; }

        /// <summary>
        /// Implements a weak reference to an instance of a WMI network interface setting
        /// </summary>
        public string DeviceId { get; internal set; }

        /// <summary>
        /// If TRUE, the device can be power-managed (can be put to suspend mode, etc.).
        /// </summary>
        public bool PowerManagementSupported { get; internal set; }

        /// <summary>
        /// Indicates the power management features
        /// </summary>
        public PowerCapacity[] PowerManagementCapabilities { get; internal set; }

        /// <summary>
        /// The availability and status of the cluster network interface
        /// </summary>
        public AvailabilityNetwork Availability { get; internal set; }

        /// <summary>
        /// Gets or sets windows error code
        /// </summary>
        public ConfigManagerErrorCode ConfigManagerErrorCode { get; internal set; }

        /// <summary>
        /// Specifies whether the current configuration for the logical device is defined by the user.
        /// </summary>
        /// <remarks>
        /// TRUE = the user configured the logical device using the Device Manager
        /// FALSE = the device uses default settings
        /// </remarks>
        public bool ConfigManagerUserConfig { get; internal set; }

        /// <summary>
        ///  Windows Plug and Play device identifier of the logical device.
        ///  Example: "*PNP030b"
        /// </summary>
        public string PnpDeviceId { get; internal set; }

        /// <summary>
        /// Indicates the current status of the network interface.
        /// </summary>
        public StatusInfoNetwork StatusInfo { get; internal set; }

        /// <summary>
        /// Gets or sets last error code by network interface
        /// </summary>
        public uint LastErrorCode { get; internal set; }

        /// <summary>
        /// Gets or sets error description
        /// </summary>
        public string ErrorDescription { get; internal set; }

        /// <summary>
        /// Indicates whether the "Last Error Code" property corresponds to a current error with network interface
        /// </summary>
        public bool ErrorCleared { get; internal set; }

        /// <summary>
        /// Extra identifier information which pertains to the network interface
        /// </summary>
        public string[] OtherIdentifyingInfo { get; internal set; }

        /// <summary>
        /// Indicates the number of consecutive hours that the network interface has been running since last reset
        /// </summary>
        public ulong PowerOnHours { get; internal set; }

        /// <summary>
        /// Indicates the total number of hours that the network interface has been running since last reset
        /// </summary>
        public ulong TotalPowerOnHours { get; internal set; }

        /// <summary>
        /// Array of free-form strings providing explanations and details behind the entries in the "OtherIdentifyingInfo" property. Array entries are not required to
        /// align with entries of the "OtherIdentifyingInfo" property
        /// </summary>
        public string[] IdentifyingDescriptions { get; internal set; }

        /// <summary>
        /// The name of the object
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Readable text that describes the cluster network resource
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Indicates the name of the network adapter that provides network access
        /// </summary>
        public string Adapter { get; internal set; }

        /// <summary>
        /// Indicates the GUID of the adapter that provides network access
        /// </summary>
        public string AdapterId { get; internal set; }

        /// <summary>
        /// Gets or sets the name of the node
        /// </summary>
        public string Node { get; internal set; }

        /// <summary>
        /// Gets or sets the address of the network interface
        /// </summary>
        public string Address { get; internal set; }

        /// <summary>
        ///  Gets or sets the name of the network
        /// </summary>
        public string Network { get; internal set; }

        /// <summary>
        ///  Indicates the current status of the network that provides the interface
        /// </summary>
        public StateNetworkInterface State { get; internal set; }

        /// <summary>
        /// Internal flags of the object
        /// </summary>
        public uint Flags { get; set; }

        /// <summary>
        /// Gets or sets the characteristics
        /// </summary>
        public CharacteristisNetwork Characteristics { get; set; }

        /// <summary>
        /// Gets or sets the set of IPv6 addresses of the interface
        /// </summary>
        public string[] Ipv6Addresses { get; internal set; }

        /// <summary>
        /// Gets or sets the set of IPv4 addresses of the interface
        /// </summary>
        public string[] Ipv4Addresses { get; internal set; }

        /// <summary>
        /// Indicates whether DHCP is enabled on the network card that is associated with this network interface
        /// </summary>
        public bool? DhcpEnabled { get; internal set; }

        /// <summary>
        /// Private properties of the network resource
        /// </summary>
        public PrivatePropertiesData PrivateProperties { get; set; }

        /// <summary>
        /// Dispose Management Object
        /// </summary>
        public void Dispose()
        {
            // Releases the WMI object this class took ownership of in its constructor.
            if (Instance != null)
            {
                Instance.Dispose();
            }
        }

        // Dispose()
    }

    // NetworkInterfaceProperty
}
