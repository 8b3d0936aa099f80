/*
 * Administers a Windows failover cluster through the WMI class MSCluster_Cluster, on top of the
 * connection that ClusterManager provides. Connect loads the cluster object into ClusterInfo, and
 * when CacheInstances is set most operations reuse that object instead of querying WMI again. Each
 * cluster operation except Create first requires a live connection, may reject some
 * OperationSystem values or empty arguments, then fills the WMI method's in-parameters, invokes it
 * and, under caching, re-reads the cluster into ClusterInfo. Failures inside an operation's try
 * block reach the caller as ClusterManagerException with an operation label, while precondition
 * failures are thrown before the try and are not wrapped again.
 */
using ClusterAware;
using ClusterAwareProperties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using ClusterAwareWMI;

namespace ClusterAwareAdmin
{
    /// <summary>
    /// ClusterManagerAdmin Class
    /// </summary>
    public class ClusterManagerAdmin : ClusterManager
    {
        /// <summary>
        /// Helper for group operations, built once in the constructor with a reference back to this
        /// manager and handed out unchanged by the Groups property.
        /// </summary>
        private readonly GroupAdmin _groupsAdminMethods;

        /// <summary>
        /// Helper for resource operations, built once in the constructor and returned by the
        /// Resources property.
        /// </summary>
        private readonly ResourceAdmin _resourceAdminMethods;

        /// <summary>
        /// Helper for resource type operations, built once in the constructor and returned by the
        /// ResourceTypes property.
        /// </summary>
        private readonly ResourceTypeAdmin _resourceTypeAdminMethods;

        /// <summary>
        /// Helper for node operations, built once in the constructor and returned by the Nodes
        /// property.
        /// </summary>
        private readonly NodeAdmin _nodeAdminMethods;

        /// <summary>
        /// Helper for network operations, built once in the constructor and returned by the
        /// Networks property.
        /// </summary>
        private readonly NetworkAdmin _networkAdminMethods;

        /// <summary>
        /// Constructor Class
        /// </summary>
        public ClusterManagerAdmin()
        {
            // Each helper gets this instance, so they share its connection state and cache
            // settings rather than holding their own. They are created before any Connect call, so
            // they must read the connection state when used, not when built.
            _groupsAdminMethods = new GroupAdmin(this);
            _resourceAdminMethods = new ResourceAdmin(this);
            _resourceTypeAdminMethods = new ResourceTypeAdmin(this);
            _nodeAdminMethods = new NodeAdmin(this);
            _networkAdminMethods = new NetworkAdmin(this);
        }

        /// <summary>
        /// Connect to WINDOWS
        /// </summary>
        public new void Connect()
        {
            // The base call sets up the connection and decides IsConnected; ClusterInfo is loaded
            // only after that.
            base.Connect();

            // If the base connection fails without throwing, ClusterInfo keeps whatever value it
            // had before, which is null on a fresh instance.
            if (IsConnected)
            {
                // The cluster object is read once here and becomes the cached copy that the
                // CacheInstances branches of the methods below rely on.
                ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
            }
        }

        /// <summary>
        /// Disconnect connection
        /// </summary>
        public new void Disconnect()
        {
            // The base connection is closed first; the cached WMI object is released afterwards.
            base.Disconnect();

            // ClusterInfo is null when Connect never reached a live connection, so there is
            // nothing to release.
            if (ClusterInfo != null)
            {
                // Only the wrapped WMI object is disposed; the ClusterInfo reference stays set
                // until a later Connect, Save or cluster operation replaces it.
                ClusterInfo.Instance.Dispose();
            }
        }

        public override void Dispose()
        {
            // Dispose follows the same order as Disconnect. It overrides the base, so it also runs
            // through a using block or a ClusterManager or IDisposable reference; Connect and
            // Disconnect are declared with new, so such a caller runs only their base versions.
            base.Dispose();

            // Same guard as in Disconnect: there is nothing to release when no cluster object was
            // ever loaded.
            if (ClusterInfo != null)
            {
                ClusterInfo.Instance.Dispose();
            }
        }

        #region Properties

        /// <summary>
        /// Get Cluster Propeties.
        /// </summary>
        public ClusterProperties ClusterInfo { get; internal set; }

        /// <summary>
        /// Gets Groups Methods
        /// </summary>
        public GroupAdmin Groups
        {
            // Each getter returns the same helper instance on every call, never a new one.
            get
            {
                return this._groupsAdminMethods;
            }
        }

        /// <summary>
        /// Gets Resources Methods
        /// </summary>
        public ResourceAdmin Resources
        {
            get
            {
                return this._resourceAdminMethods;
            }
        }

        /// <summary>
        /// Gets Resource Types Methods
        /// </summary>
        public ResourceTypeAdmin ResourceTypes
        {
            get
            {
                return this._resourceTypeAdminMethods;
            }
        }

        /// <summary>
        /// Gets Nodes Methods
        /// </summary>
        public NodeAdmin Nodes
        {
            get
            {
                return this._nodeAdminMethods;
            }
        }

        /// <summary>
        /// Gets Networks Methods
        /// </summary>
        public NetworkAdmin Networks
        {
            get
            {
                return this._networkAdminMethods;
            }
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Gets cluster object MSCluster_Cluster.
        /// </summary>
        /// <returns>Returns object type ClusterProperties.</returns>
        public ClusterProperties GetCluster()
        {
            // Checked before the try, so the not-connected exception reaches the caller directly
            // instead of being wrapped as a method failure.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            try
            {
                // With caching on, the object loaded by Connect or by the last refreshing
                // operation is returned as is, without a WMI query; with caching off, each call
                // reads a new copy through ScopeManager.
                return CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
            }
            catch (ManagementException me)
            {
                // WMI failures are wrapped with the label Cluster.GetCluster and the original
                // message, and the WMI exception is kept as the inner exception.
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.GetCluster", me.Message), me);
            }
            catch (Exception ex)
            {
                // Any other failure, for example from the helper query, is wrapped the same way,
                // so callers only need to catch ClusterManagerException.
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.GetCluster", ex.Message), ex);
            }
        }

        /// <summary>
        /// Save cluster propeties
        /// </summary>
        /// <param name="clsclus">Object Class ClusterProperties</param>
        /// <returns>Object form type ClusterProperties</returns>
        public ClusterProperties Save(ClusterProperties clsclus)
        {
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            try
            {
                // Writes the given properties to WMI first; OperationSystem is passed along with
                // them.
                ClusterTranslate.SaveManagementObject(clsclus, OperationSystem);

                // The cluster is then re-read from WMI, so the returned object shows the values as
                // stored, not the object the caller passed in.
                var clsclusResult = new ClusterWmiHelpper().GetCluster(ScopeManager);

                // With caching off the fresh object is only returned; with caching on it also
                // replaces ClusterInfo for later calls.
                if (CacheInstances)
                {
                    ClusterInfo = clsclusResult;
                }

                return clsclusResult;
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.Save", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.Save", ex.Message), ex);
            }
        }

        /// <summary>
        /// An indication of whether the node is up and a member of a cluster.
        /// </summary>
        /// <returns></returns>
        public NodeClusterState GetClusterState()
        {
            // Connection is checked before the try, so this error is not wrapped.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            // Unknown is only a placeholder; every failure path throws, so it is never returned.
            var returnValue = NodeClusterState.Unknown;
            try
            {
                // Same source choice as GetCluster: the cached object when CacheInstances is set,
                // otherwise a new WMI query.
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                // GetNodeClusterState takes no input, so both the parameter object and the options
                // are null.
                var outParams = cluster.Instance.InvokeMethod("GetNodeClusterState", null, null);
                // The ClusterState output value is turned into text and parsed by NodeClusterState
                // member name or number. A missing output value makes ToString throw, and text
                // that is neither a name nor a number makes Enum.Parse throw; both end in the
                // general catch below.
                returnValue = (NodeClusterState)Enum.Parse(typeof(NodeClusterState), outParams["ClusterState"].ToString());
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.GetNodeClusterState", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.GetNodeClusterState", ex.Message), ex);
            }

            // Reached only when the try block finished, so the value here always comes from the
            // parsed WMI output.
            return returnValue;
        }

        /// <summary>
        /// Creates a cluster on the local machine.
        /// </summary>
        /// <param name="clusterName">Fqdn and directory services entry point for the new cluster to be created.</param>
        /// <param name="nodeNames">A property indicating the name of the new node to add.</param>
        /// <param name="ipAdresses">An array of strings, with each string being an IP address to use for the address of the cluster.</param>
        /// <param name="subnetMasks">An array of strings, with each string being a subnet mask to use for each address in ipAddresses.</param>
        public void Create(string clusterName, string[] nodeNames, string[] ipAdresses, string[] subnetMasks)
        {
            // Create works the other way round from the other operations: it needs no live
            // connection and refuses to run on a connected instance.
            if (IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_AlreadyConnect);
            }

            // ServerCore and CorePlus are rejected before any WMI call.
            if (OperationSystem == WindowsOperationSystem.CorePlus || OperationSystem == WindowsOperationSystem.ServerCore)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "Create"));
            }

            // Only the cluster name is validated; the node, address and mask arrays are passed to
            // WMI as given, null included.
            if (string.IsNullOrEmpty(clusterName))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "clusterName"));
            }

            try
            {
                // CreateCluster is called on the WMI class, not on an instance, since no cluster
                // object exists yet.
                var mp = new ManagementPath("MSCluster_Cluster");
                // The scope is built straight from the connection settings (Scope, Domain,
                // Machine, Username, Password, Authentication) instead of ScopeManager, and the
                // class object is disposed when the block ends.
                using (var iCluster = new ManagementClass(new ClusterWmiHelpper().GetScope(Scope, Domain, Machine, Username, Password, Authentication), mp, new ObjectGetOptions()))
                {
                    // The in-parameters come from the class definition of CreateCluster, so the
                    // property names set below must match that definition.
                    using (var methodParams = iCluster.GetMethodParameters("CreateCluster"))
                    {
                        methodParams["ClusterName"] = clusterName;
                        // IP addresses and subnet masks are sent as separate arrays; the parameter
                        // docs above pair each mask with the address at the same position.
                        methodParams["NodeNames"] = nodeNames;
                        methodParams["IPAddresses"] = ipAdresses;
                        methodParams["SubnetMasks"] = subnetMasks;
                        // Nothing is cached afterwards and no connection is opened; a caller must
                        // call Connect to work with the new cluster.
                        iCluster.InvokeMethod("CreateCluster", methodParams, null);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.Create", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.Create", ex.Message), ex);
            }
        }

        /// <summary>
        /// Rename a cluster
        /// </summary>
        /// <param name="newName">Cluster New Name</param>
        /// <param name="timeoutSecondsRestart">Time to timeout above restart the service.</param>
        public void Rename(string newName, int timeoutSecondsRestart)
        {
            // Rename needs a live connection and a non-empty new name, both checked before the try
            // so their exceptions are not wrapped.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(newName))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "newName"));
            }

            try
            {
                // The Rename method is invoked on whichever cluster object this returns, cached or
                // freshly queried.
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                // The parameter object comes from the instance's method definition and is disposed
                // when the block ends.
                using (var inParams = cluster.Instance.GetMethodParameters("Rename"))
                {
                    inParams["newName"] = newName;                    

                    // No output parameters are read; success is only the absence of an exception.
                    cluster.Instance.InvokeMethod("Rename", inParams, null);

                    // With caching on, the cluster is re-read so that ClusterInfo shows the new
                    // name; with caching off nothing is stored.
                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.Rename", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.Rename", ex.Message), ex);
            }
        }

        /// <summary>
        /// Sets the quorum resource of the cluster.
        /// </summary>        
        /// <param name="instanceMsClusterResource">Resource Object</param>
        public void SetQuorumResource(ResourceProperty instanceMsClusterResource)
        {
            // Passes on the WMI object inside the wrapper, so all checks happen in the overload
            // below. A null wrapper fails here on the property access, outside any try, and so is
            // not wrapped.
            this.SetQuorumResource(instanceMsClusterResource.Instance);
        }

        /// <summary>
        /// Sets the quorum resource of the cluster.
        /// </summary>
        /// <param name="instanceMsClusterResource">Resource WMI Object</param>
        public void SetQuorumResource(ManagementBaseObject instanceMsClusterResource)
        {
            // Connection, edition and class checks run in this order, all before the try.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            // ServerCore and CorePlus are rejected, as in Create.
            if (OperationSystem == WindowsOperationSystem.CorePlus || OperationSystem == WindowsOperationSystem.ServerCore)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "SetQuorumResource"));
            }

            // The object's class path must contain this namespace and class text; IndexOf returns
            // -1 when it does not. The search is case-sensitive, so a path written with different
            // casing is rejected too.
            if (instanceMsClusterResource.ClassPath.Path.IndexOf(@"\root\MSCluster:MSCluster_Resource") == -1)
            {
                // The message shows both the expected class text and the path that was actually
                // received.
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamInvalidObject, @"\root\MSCluster:MSCluster_Resource", instanceMsClusterResource.ClassPath.Path));
            }

            try
            {
                // The cluster object that receives the call is picked the same way as in the other
                // operations.
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                using (var inParams = cluster.Instance.GetMethodParameters("SetQuorumResource"))
                {
                    // The resource is passed as a whole WMI object, while SetMajorityQuorum and
                    // SetDiskQuorum below take the resource by name.
                    inParams["Resource"] = instanceMsClusterResource;                    

                    cluster.Instance.InvokeMethod("SetQuorumResource", inParams, null);

                    // The quorum setting belongs to the cluster object, so under caching it is
                    // re-read to keep ClusterInfo current.
                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.SetQuorumResource", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.SetQuorumResource", ex.Message), ex);
            }
        }

        /// <summary>
        /// Transition quorum options to MajorityNodeSet quorum
        /// </summary>
        /// <param name="resourceName">Cluster Resource Name</param>
        /// <param name="quorumPath">Name of remote fileshare</param>
        public void SetMajorityQuorum(string resourceName, string quorumPath)
        {
            // Same order as the other quorum setters: connection, edition, then each argument, all
            // before the try.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            if (OperationSystem == WindowsOperationSystem.CorePlus || OperationSystem == WindowsOperationSystem.ServerCore)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "SetMajorityQuorum"));
            }

            // Both names must be non-empty; a null or an empty string gives the same error.
            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "resourceName"));
            }

            if (string.IsNullOrEmpty(quorumPath))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "quorumPath"));
            }

            try
            {
                // Cluster object picked from the cache or a new query, as elsewhere.
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                using (var inParams = cluster.Instance.GetMethodParameters("SetMajorityQuorum"))
                {
                    // The resource is sent by name in Resource, and QuorumPath carries the file
                    // share named in the parameter docs above.
                    inParams["Resource"] = resourceName;
                    inParams["QuorumPath"] = quorumPath;

                    cluster.Instance.InvokeMethod("SetMajorityQuorum", inParams, null);

                    // ClusterInfo is re-read only when caching; otherwise callers get current
                    // values through GetCluster.
                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.SetMajorityQuorum", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.SetMajorityQuorum", ex.Message), ex);
            }
        }

        /// <summary>
        /// Change cluster quorum config to DiskOnly Quorum
        /// </summary>
        /// <param name="resourceName">Cluster Resource Name</param>
        /// <param name="quorumPath">Name of remote fileshare</param>
        public void SetDiskQuorum(string resourceName, string quorumPath)
        {
            // Checks run in the same order as in SetMajorityQuorum: connection, edition,
            // resourceName, quorumPath.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            if (OperationSystem == WindowsOperationSystem.CorePlus || OperationSystem == WindowsOperationSystem.ServerCore)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "SetDiskQuorum"));
            }

            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "resourceName"));
            }

            if (string.IsNullOrEmpty(quorumPath))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "quorumPath"));
            }

            try
            {
                // Cluster object picked from the cache or a new query.
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                using (var inParams = cluster.Instance.GetMethodParameters("SetDiskQuorum"))
                {
                    // Same parameter pair as SetMajorityQuorum, sent to the SetDiskQuorum method
                    // instead.
                    inParams["Resource"] = resourceName;
                    inParams["QuorumPath"] = quorumPath;

                    cluster.Instance.InvokeMethod("SetDiskQuorum", inParams, null);

                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.SetDiskQuorum", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.SetDiskQuorum", ex.Message), ex);
            }
        }

        /// <summary>
        /// Change cluster quorum config to NodeMajorityQuorum
        /// </summary>
        public void SetNodeMajorityQuorum()
        {
            // Takes no arguments, so only connection and edition are checked.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            if (OperationSystem == WindowsOperationSystem.CorePlus || OperationSystem == WindowsOperationSystem.ServerCore)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "SetNodeMajorityQuorum"));
            }

            try
            {
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                // The parameter object is fetched even though no property is set on it, and it is
                // passed to the call as is.
                using (var inParams = cluster.Instance.GetMethodParameters("SetNodeMajorityQuorum"))
                {
                    // The WMI method gets its in-parameters exactly as the method definition
                    // provides them, with no value changed.
                    cluster.Instance.InvokeMethod("SetNodeMajorityQuorum", inParams, null);

                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.SetNodeMajorityQuorum", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.SetNodeMajorityQuorum", ex.Message), ex);
            }
        }

        /// <summary>
        /// Adds a new node to an existing cluster.
        /// All necessary configuration for the new cluster node is also changed.
        /// </summary>
        /// <param name="nodeName">Gets or sets the name of the node.</param>
        public void AddNode(string nodeName)
        {
            // Unlike EvictNode, AddNode checks no OperationSystem value; only connection and node
            // name are checked.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            if (string.IsNullOrEmpty(nodeName))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "nodeName"));
            }

            try
            {

                // Cluster object picked from the cache or a new query.
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                using (var inParams = cluster.Instance.GetMethodParameters("AddNode"))
                {
                    inParams["NodeName"] = nodeName;                    

                    cluster.Instance.InvokeMethod("AddNode", inParams, null);

                    // Under caching two stores are updated in turn: the cluster object first, then
                    // the node data.
                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);

                        // Asks the base to refresh node data for the added name only, so the
                        // cached node set also covers the new member.
                        this.Refresh(RefreshOption.Nodes, nodeName);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.AddNode", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.AddNode", ex.Message), ex);
            }
        }

        /// <summary>
        /// Removes a node from an existing cluster.
        /// All necessary configuration for the cluster node is also changed.
        /// </summary>
        /// <param name="nodeName">Gets or sets the name of the node.</param>
        public void EvictNode(string nodeName)
        {
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            // ServerCore and CorePlus are rejected before the node name is checked.
            if (OperationSystem == WindowsOperationSystem.CorePlus || OperationSystem == WindowsOperationSystem.ServerCore)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "EvictNode"));
            }

            if (string.IsNullOrEmpty(nodeName))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "nodeName"));
            }            

            try
            {
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                using (var inParams = cluster.Instance.GetMethodParameters("EvictNode"))
                {
                    inParams["NodeName"] = nodeName;                    

                    // The cluster-side eviction finishes before any cached data is touched, so a
                    // failed call leaves the cache unchanged.
                    cluster.Instance.InvokeMethod("EvictNode", inParams, null);

                    // Both cached stores are updated only when caching is on.
                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
                        // The evicted node's entry is dropped from NodeInstances by name, so
                        // cached lookups no longer return it.
                        NodeInstances.Remove(nodeName);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.EvictNode", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.EvictNode", ex.Message), ex);
            }
        }

        /// <summary>
        /// Removes a cluster from the local machine.
        /// </summary>
        /// <param name="cleanupAd"> A boolean that indicates whether to remove Active Directory information in addition to all local cluster configuration data.</param>
        public void DestroyCluster(bool cleanupAd)
        {
            // Connection and edition are checked; there is no argument to validate.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            if (OperationSystem == WindowsOperationSystem.CorePlus || OperationSystem == WindowsOperationSystem.ServerCore)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "DestroyCluster"));
            }

            try
            {
                // Cluster object picked from the cache or a new query.
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                using (var inParams = cluster.Instance.GetMethodParameters("DestroyCluster"))
                {
                    // CleanupAD is passed as the given boolean; per the parameter docs, true also
                    // removes Active Directory data.
                    inParams["CleanupAD"] = cleanupAd;

                    cluster.Instance.InvokeMethod("DestroyCluster", inParams, null);

                    // Disconnect runs whether or not caching is on. Since this class's Disconnect
                    // is the one called, it also disposes ClusterInfo's WMI object, which may be
                    // the same object the in-parameters came from; the parameter object is
                    // disposed after that, when the block ends.
                    this.Disconnect();
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.DestroyCluster", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.DestroyCluster", ex.Message), ex);
            }
        }

        /// <summary>
        /// Performs Clear all information related to the cluster.
        /// </summary>
        /// <param name="nodeName">Name of the node to perform the cluster cleanup operations on.</param>
        /// <param name="timeout">Timeout in milliseconds for this call.</param>
        public void ForceCleanup(string nodeName, uint timeout)
        {
            // Connection, edition and node name are checked before the try.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            if (OperationSystem == WindowsOperationSystem.CorePlus || OperationSystem == WindowsOperationSystem.ServerCore)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "ForceCleanup"));
            }

            if (string.IsNullOrEmpty(nodeName))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "nodeName"));
            }

            try
            {
                // Cluster object picked from the cache or a new query.
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                using (var inParams = cluster.Instance.GetMethodParameters("ForceCleanup"))
                {
                    inParams["NodeName"] = nodeName;
                    // The timeout is sent as an unsigned value, in milliseconds per the parameter
                    // docs; zero is passed through without a check.
                    inParams["Timeout"] = timeout;

                    cluster.Instance.InvokeMethod("ForceCleanup", inParams, null);

                    // Under caching the cluster is re-read first and node data second.
                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
                        // Unlike AddNode, the refresh is given no node name, so the node data is
                        // refreshed without naming the cleaned node.
                        this.Refresh(RefreshOption.Nodes);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.ForceCleanup", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.ForceCleanup", ex.Message), ex);
            }
        }

        /// <summary>
        /// Adds the specified cluster-managed resource to ClusterSharedVolumes.
        /// </summary>
        /// <param name="resourceName">Name of the cluster-managed volume resource.</param>
        public void AddResourceToClusterSharedVolumes(string resourceName)
        {
            // Connection, edition and resource name are checked before the try.
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            // Stricter than the quorum methods: only ServerAndClient is allowed, so ServerCore,
            // CorePlus and every other value are rejected.
            if (OperationSystem !=  WindowsOperationSystem.ServerAndClient)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "AddResourceToClusterSharedVolumes"));
            }

            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "resourceName"));
            }

            try
            {
                // Cluster object picked from the cache or a new query.
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                using (var inParams = cluster.Instance.GetMethodParameters("AddResourceToClusterSharedVolumes"))
                {
                    inParams["Resource"] = resourceName;

                    cluster.Instance.InvokeMethod("AddResourceToClusterSharedVolumes", inParams, null);

                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
                    }
                }
            }
            catch (ManagementException me)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.AddResourceToClusterSharedVolumes", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.AddResourceToClusterSharedVolumes", ex.Message), ex);
            }
        }

        /// <summary>
        /// Removes the specified cluster-managed resource from ClusterSharedVolumes.
        /// </summary>
        /// <param name="resourceName">Name of the cluster-managed volume resource.</param>
        public void RemoveResourceToClusterSharedVolumes(string resourceName)
        {
            if (!IsConnected)
            {
                throw new ClusterManagerException(Properties.Resources.Error_NotConnected);
            }

            // Same edition rule as AddResourceToClusterSharedVolumes: only ServerAndClient passes.
            if (OperationSystem !=  WindowsOperationSystem.ServerAndClient)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_SystemNotSuportMethod, OperationSystem, "RemoveResourceToClusterSharedVolumes"));
            }

            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_ParamEmpty, "resourceName"));
            }

            try
            {
                var cluster = CacheInstances ? ClusterInfo : new ClusterWmiHelpper().GetCluster(ScopeManager);
                // The WMI method invoked is RemoveResourceFromClusterSharedVolumes, which differs
                // from this method's own name; the edition error above uses the public name.
                using (var inParams = cluster.Instance.GetMethodParameters("RemoveResourceFromClusterSharedVolumes"))
                {
                    inParams["Resource"] = resourceName;

                    cluster.Instance.InvokeMethod("RemoveResourceFromClusterSharedVolumes", inParams, null);

                    if (CacheInstances)
                    {
                        ClusterInfo = new ClusterWmiHelpper().GetCluster(ScopeManager);
                    }
                }
            }
            catch (ManagementException me)
            {
                // Errors from the call itself are labelled with the WMI method name, not with the
                // public method name.
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.RemoveResourceFromClusterSharedVolumes", me.Message), me);
            }
            catch (Exception ex)
            {
                throw new ClusterManagerException(string.Format(Properties.Resources.Error_MethodExecute, "Cluster.RemoveResourceFromClusterSharedVolumes", ex.Message), ex);
            }
        }

        #endregion

        #endregion
    }
}
