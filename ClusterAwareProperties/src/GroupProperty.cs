using System;
using System.Management;

namespace ClusterAwareProperties
{
    /// <summary>
    /// Class that represents the MSCluster_ResourceGroup CIM Class
    /// </summary>
    public class GroupProperty : IDisposable
    {
        private readonly ManagementObject _classInstance;

        private GroupProperty()
        {
            Characteristics = CharacteristicsGroup.Unknown;
            State = StateGroupResources.Unknown;
            Status = StatusResource.Unknown;
        }

        /// <summary>
        /// Throws ClusterManagerException when the object's path does not name
        /// MSCluster_ResourceGroup.
        /// </summary>
        public GroupProperty(ManagementObject queryobj)
            : this()
        {
            string querystring = queryobj.ToString();
            if (querystring.IndexOf(@"\root\MSCluster:MSCluster_ResourceGroup") == -1)
            {
                throw new ClusterManagerException(string.Format(
                    Properties.Resources.Error_TypeClassInvalid,
                    querystring,
                    @"\root\MSCluster:MSCluster_ResourceGroup"));
            }

            _classInstance = queryobj;

            GroupTranslate.Convert(this, queryobj);
        }

        /// <summary>
        ///  ManagementObject of Class Instance
        /// </summary>
        public ManagementObject Instance
        {
            get { return _classInstance; }
        }

        /// <summary>
        /// The name of the group
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// The caption of the group
        /// </summary>
        public string Caption { get; internal set; }

        /// <summary>
        /// Readable text that describes the group
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The date and time when the object's implementation is installed
        /// </summary>
        public DateTime? InstallDate { get; internal set; }

        /// <summary>
        /// The availability and status of the group
        /// </summary>
        public StatusResource Status { get; internal set; }

        /// <summary>
        /// State of the group
        /// </summary>
        public StateGroupResources State { get; internal set; }

        /// <summary>
        /// The characteristics of the group
        /// </summary>
        public CharacteristicsGroup Characteristics { get; internal set; }

        /// <summary>
        /// The cluster service internal flags
        /// </summary>
        public uint Flags { get; set; }

        /// <summary>
        /// Whether the group is brought back online when the cluster starts
        /// </summary>
        public bool PersistentState { get; set; }

        /// <summary>
        /// Number of failovers allowed within FailoverPeriod
        /// </summary>
        public uint FailoverThreshold { get; set; }

        /// <summary>
        /// Interval, in hours, over which FailoverThreshold counts
        /// </summary>
        public uint FailoverPeriod { get; set; }

        /// <summary>
        /// Whether the group fails back to its preferred owner
        /// </summary>
        public uint AutoFailbackType { get; set; }

        /// <summary>
        /// Earliest hour of the day at which the group may fail back
        /// </summary>
        public uint FailbackWindowStart { get; set; }

        /// <summary>
        /// Latest hour of the day at which the group may fail back
        /// </summary>
        public uint FailbackWindowEnd { get; set; }

        /// <summary>
        /// Private properties of the group
        /// </summary>
        public PrivatePropertiesData PrivateProperties { get; set; }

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
