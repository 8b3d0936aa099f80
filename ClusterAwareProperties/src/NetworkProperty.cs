using System;
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Class that represents the MSCLUSTER_Network CIM Class
    /// </summary>
    ///
    public class NetworkProperty : IDisposable
    {
        /// <summary>
        /// The wrapped MSCluster_Network instance. It is owned by this object and released in
        /// Dispose.
        /// </summary>
        private readonly ManagementObject _classInstance;

        private NetworkProperty()
        {
        }

        /// <summary>
        /// Throws ClusterManagerException unless the object's path contains the MSCluster_Network
        /// class path. That class path is a prefix of MSCluster_NetworkInterface, so an interface
        /// object would also pass this check.
        /// </summary>
        public NetworkProperty(ManagementObject queryobj)
            : this()
        {
            // Check the class of the ManagementObject
            string querystring = queryobj.ToString();
            if (querystring.IndexOf(@"\root\MSCluster:MSCluster_Network") == -1)
            {
                throw new ClusterManagerException(string.Format(
                    Properties.Resources.Error_TypeClassInvalid,
                    querystring,
                    @"\root\MSCluster:MSCluster_Network"));
            }

            // Assign to Class Attribute
            _classInstance = queryobj;

            // Translate From WmiObject to Class
            NetworkTranslate.Convert(this, queryobj);
        }

        /// <summary>
        /// ManagementObject of Class Instance MSCluster_Network
        /// </summary>
        public ManagementObject Instance
        {
            // Returns the same WMI object that was passed to the constructor, not a copy of it.
            get
            {
                return _classInstance;
            }
        }

        /// <summary>
        /// The caption of the cluster resource network
        /// </summary>
        public string Caption { get; internal set; }

        /// <summary>
        /// The date and time when the object's implementation is installed
        /// </summary>
        public DateTime? InstallDate { get; internal set; }

        /// <summary>
        /// The availability and status of the cluster network resource
        /// </summary>
        public StatusResource Status { get; internal set; }

        /// <summary>
        /// The property that contains the cluster service internal flags
        /// </summary>
        public uint Flags { get; set; }

        /// <summary>
        /// Indicates whether the network is cluster-enabled
        /// </summary>
        public CharacteristisNetwork Characteristics { get; set; }

        /// <summary>
        /// The name of the object
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Readable text that describes the cluster network resource
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The IP address of the cluster network
        /// </summary>
        public string Address { get; internal set; }

        /// <summary>
        /// The subnet of the network
        /// </summary>
        public string AddressMask { get; internal set; }

        /// <summary>
        /// Role of the network
        /// </summary>
        public RolesNetwork Role { get; set; }

        /// <summary>
        /// The state of the network
        /// </summary>
        public StateNetwork State { get; internal set; }

        /// <summary>
        /// The IPv6 address of the cluster network
        /// </summary>
        public string[] Ipv6Addresses { get; internal set; }

        /// <summary>
        /// The network prefix lengths of the IPv6 address
        /// </summary>
        public string[] Ipv6PrefixLengths { get; internal set; }

        /// <summary>
        /// The IPv4 address of the  cluster network
        /// </summary>
        public string[] Ipv4Addresses { get; internal set; }

        /// <summary>
        /// The network prefix lengths of the IPv4 address
        /// </summary>
        public string[] Ipv4PrefixLengths { get; internal set; }

        /// <summary>
        /// Private properties of the network
        /// </summary>
        public PrivatePropertiesData PrivateProperties { get; set; }

        /// <summary>
        /// Dispose Management Object
        /// </summary>
        public void Dispose()
        {
            // Disposes the shared WMI object; anyone still holding Instance afterwards has a
            // disposed object.
            if (Instance != null)
            {
                Instance.Dispose();
            }
        }

        // Dispose()
    }

    // NetworkProperty
}
